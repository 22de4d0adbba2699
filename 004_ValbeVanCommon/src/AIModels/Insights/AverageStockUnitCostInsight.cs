/*
 * Builds the prompt payload for the average stock unit cost insight from a StockSummaryData
 * snapshot. It compares the current average unit cost with the value at the start of two months
 * ago, scales that change by the total quantity held, and passes the resulting anonymous object to
 * the base Serialize for wrapping and JSON output.
 */
using System;
using ValbeVan.Common.AIModels.Data;

namespace ValbeVan.Common.AIModels.Insights
{
    public class AverageStockUnitCostInsight : AbstractBusinessInsight
    {
        public AverageStockUnitCostInsight(int index, DateTime date, char currency, StockSummaryData stockSummary,
            string title = "Average Stock Unit Cost Insight",
            string summary = "Analysis of average stock unit cost trends and inflation reserves")
            : base(index, date, currency, title, summary)
        {
            StockSummary = stockSummary;
        }

        public static AverageStockUnitCostInsight Create(int index, DateTime date, char currency,
            StockSummaryData stockSummary)
        {
            return new AverageStockUnitCostInsight(index, date, currency, stockSummary);
        }

        public StockSummaryData StockSummary { get; }

        public override string GenerateInputPrompt()
        {
            // Positive when cost rose: 12 now against 10 then gives 2.
            var changeInAsuc = StockSummary.Data.AsucCurrent - StockSummary.Data.AsucAtStartOfTwoMonthsAgo;
            var percentageAsuc = GetPercentageAsuc(StockSummary.Data.AsucCurrent, StockSummary.Data.AsucAtStartOfTwoMonthsAgo);
            // Change per unit times units held: a change of 2 over 50 units gives a reserve of
            // 100, and a fall in cost gives a negative value.
            var inflation = changeInAsuc * StockSummary.Data.TotalQuantity;
            var trendsData = new
            {
                summary = "Summary of average stock unit cost trend showing how the average stock unit cost has changed over the last three months",
                currentStockUnitCost = StockSummary.Data.AsucCurrent,
                estimatedInflationReserve = inflation,
                percentageInflation = percentageAsuc
            };
            var inputData = new
            {
                currentAverageStockUnitCost = StockSummary.Data.AsucCurrent,
                trend = trendsData,
                inflationReserve = inflation,
            };

            return Serialize(inputData);
        }

        private decimal GetPercentageAsuc(decimal currentAsuc, decimal historicalAsuc)
        {
            // A zero on either side returns 0 rather than dividing by zero, so a current cost of 0
            // against a historical 10 reports 0 instead of -100.
            if (currentAsuc == 0 || historicalAsuc == 0) return 0;
            // Change relative to historical, e.g. 10 and 12 give 20.
            return ((currentAsuc - historicalAsuc) / historicalAsuc) * 100;
        }
    }
}
