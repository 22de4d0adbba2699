/*
 * Builds the inventory prompt from the stock summary, the month's stock activities and the month's
 * sales. Two predicate helpers split activities by type into inbound and outbound groups, and four
 * helpers sum each group's net quantity or value. These figures feed opening, in, out and closing
 * totals for quantity and value, ratios of closing to inbound, and a speed percentage of sales
 * cost over outbound value. Each division is guarded, so a zero in any checked figure yields 0
 * instead of a decimal DivideByZeroException.
 */
namespace ValbeVan.Common.AIModels.Insights
{
    using System;
    using System.Linq;
    using ValbeVan.Common.Enums;
    using ValbeVan.Common.AIModels.Data;


    public class InventoryInsight : AbstractBusinessInsight
    {
        public InventoryInsight(
            int index, 
            DateTime date, 
            char currency,
            StockSummaryData stockSummary,
            StockActivitySummaryData monthStockActivities,
            SalesSummaryData monthSales,
            string title = "Inventory Insight", 
            string summary = "Analysis of inventory flow, stock activities, and stock-to-cash conversion") : base(index, date, currency, title, summary)
        {
            // The monthStockActivities argument is stored as StockActivities, which is what the
            // helpers read.
            StockActivities = monthStockActivities;
            StockSummary = stockSummary;
            MonthSales = monthSales;
        }

        public static InventoryInsight Create(
            int index, 
            DateTime date, 
            char currency,
            StockSummaryData stockSummary,
            StockActivitySummaryData monthStockActivities,
            SalesSummaryData monthSales)
        {
            return new InventoryInsight(index, date, currency, stockSummary, monthStockActivities, monthSales);
        }

        public StockActivitySummaryData StockActivities { get; }
        public StockSummaryData StockSummary { get; }
        public SalesSummaryData MonthSales { get; }

        public override string GenerateInputPrompt()
        {
            var stockOpening = StockSummary.Data.TotalQuantityAtStartOfThisMonth;
            // Inbound quantity nets stock in against stock out on each matching activity, so a
            // transfer row with 50 in and 20 out adds 30.
            var stockIn = GetStockInQuantity();
            // Closing counts inbound activity on top of opening, less net outbound stock.
            var stockClosing = stockOpening + stockIn - GetStockOutQuantity();

            // This recomputes the outbound total already used for closing, and each helper call
            // enumerates the activities again.
            var stockOut = GetStockOutQuantity();

            var valueOpening = StockSummary.Data.TotalValueAtStartOfThisMonth;
            var valueIn = GetStockInValue();
            // Closing value follows the same rule as closing quantity: opening plus inbound value,
            // less net outbound value.
            var valueClosing = valueOpening + valueIn - GetStockOutValue();

            var valueOut = GetStockOutValue();

            // Cost of sales is summed across every department row of the month's sales.
            var cost = MonthSales.Data.Sum(x => x.TotalCost);

            // Worked example: opening 100, in 40 and out 30 give a closing of 110 and a conversion
            // of 110 / 40 = 2.75. With value opening 1000, in 400, out 300 and sales cost 240,
            // speed is 240 / 300 × 100 = 80. In both blocks, clear repeats the outbound figure.
            var data = new
            {
                // Stock
                activities = StockActivities.Data.Select(x => new { type = x.Type, description = x.Description, in_quantity = x.TotalStockIn, out_quantity = x.TotalStockOut }),
                quantities = new
                {
                    summary = $"Summary of stock flow for this month showing stock replenishment and consumption",
                    opening = StockSummary.Data.TotalQuantityAtStartOfThisMonth,
                    in_quantity = stockIn,
                    out_quantity = stockOut,
                    closing = stockClosing,
                    clear = stockOut,
                    stock_to_cash_conversion = stockClosing == decimal.Zero || stockIn == decimal.Zero ? decimal.Zero : stockClosing / stockIn,
                },
                values = new
                {
                    summary = $"Summary of stock flow value for this month showing value of stock replenishment and consumption",
                    opening = StockSummary.Data.TotalValueAtStartOfThisMonth,
                    in_value = valueIn,
                    out_value = valueOut,
                    closing = valueClosing,
                    clear = valueOut,
                    stock_to_cash_conversion = valueClosing == decimal.Zero || valueIn == decimal.Zero ? decimal.Zero : valueClosing / valueIn,
                },
                speed = new
                {
                    summary = $"Summary of stock to cash speed for this month showing how fast the stock is converted to cash",
                    closing_value = valueClosing,
                    cost = cost,
                    stock_to_cash_speed = valueClosing == decimal.Zero || cost == decimal.Zero || valueOut == decimal.Zero ? decimal.Zero : cost / valueOut * 100,
                }
            };
            return Serialize(data);
        }

        private decimal GetStockInQuantity()
        {
            // Sums TotalStockIn minus TotalStockOut over the rows the inbound predicate matches,
            // and no matches give 0.
            return StockActivities.Data.Where(GetStockInPredicate()).Sum(x => x.TotalStockIn - x.TotalStockOut);
        }

        private decimal GetStockOutQuantity()
        {
            // Outbound is signed the other way, out minus in, so a sales refund row that brings
            // stock back in lowers the total.
            return StockActivities.Data.Where(GetStockOutPredicate()).Sum(x => x.TotalStockOut - x.TotalStockIn);
        }
        
        private decimal GetStockInValue()
        {
            // Uses the same netting as the quantity helper, applied to the value columns.
            return StockActivities.Data.Where(GetStockInPredicate()).Sum(x => x.TotalStockInValue - x.TotalStockOutValue);
        }

        private decimal GetStockOutValue()
        {
            // Mirrors the outbound quantity sign, out value minus in value, over Sales and
            // SalesRefund rows.
            return StockActivities.Data.Where(GetStockOutPredicate()).Sum(x => x.TotalStockOutValue - x.TotalStockInValue);
        }

        private Func<StockActivitySummaryData.Item, bool> GetStockInPredicate()
        {
            // Rows of type InOpen, TransferIn, TransferOut or SupplyRefund count as inbound, while
            // types matched by neither predicate are left out of every total.
            return (x) => x.Type == StockTypes.InOpen || x.Type == StockTypes.TransferIn || x.Type == StockTypes.TransferOut || x.Type == StockTypes.SupplyRefund;
        }

        private Func<StockActivitySummaryData.Item, bool> GetStockOutPredicate()
        {
            // Only Sales and SalesRefund rows count as outbound.
            return (x) => x.Type == StockTypes.Sales || x.Type == StockTypes.SalesRefund;
        }
   }
}
