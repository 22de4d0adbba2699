/*
 * Builds a stock-level insight as one row of aggregates over vw_StockItems. The row holds counts
 * and values per current quantity band, estimated lost sales against reorder levels, and totals
 * with a weighted average unit cost. It also repeats those totals as of the first day of the month
 * of Date and of each of the two months before it. LoadFromDb formats the three month-start
 * cutoffs into the SQL, runs it, stores the single result row in Data and returns the same
 * instance.
 */
using System;
using System.Threading.Tasks;
using ValbeVan.Common.Extensions;
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.Utilities;
using System.Globalization;


namespace ValbeVan.Common.AIModels.Data
{
    public class StockSummaryData : AbstractBusinessInsightData<StockSummaryData>
    {
        public StockSummaryData(DateTime date) : base(date) { }
        public static StockSummaryData Create(DateTime date)
        {
            return new StockSummaryData(date);
        }
        public async override Task<StockSummaryData> LoadFromDb(IDataContext db)
        {
            // Each cutoff is written as yyyyMM followed by 01, an eight-digit first-of-month
            // literal that SQL Server reads the same under any language setting, and
            // InvariantCulture keeps the digits and calendar fixed. If Date falls in month M, @D1
            // is the 1st of M, @D2 the 1st of M-1 and @D3 the 1st of M-2. This matches the
            // argument order Date.AddMonths(-2), Date.AddMonths(-1), Date. The LEFT JOINs with
            // ISNULL give 0 to products with no entries before a cutoff.
            string sql = String.Format(CultureInfo.InvariantCulture, @"
            DECLARE @D3 DATETIME2 = '{0:yyyyMM}01';
            DECLARE @D2 DATETIME2 = '{1:yyyyMM}01';
            DECLARE @D1 DATETIME2 = '{2:yyyyMM}01';

            WITH A3 AS (
                SELECT 
                    dbo.Stocks.ProductId, 
                    SUM(dbo.Stocks.StockIn - dbo.Stocks.StockOut) AS Quantity
                FROM dbo.Stocks 
                INNER JOIN dbo.vw_ClosingStockDate ON dbo.Stocks.EnteredOn < @D3
                GROUP BY dbo.Stocks.ProductId
            ),
            A2 AS (
                SELECT 
                    dbo.Stocks.ProductId, 
                    SUM(dbo.Stocks.StockIn - dbo.Stocks.StockOut) AS Quantity
                FROM dbo.Stocks 
                INNER JOIN dbo.vw_ClosingStockDate ON dbo.Stocks.EnteredOn < @D2
                GROUP BY dbo.Stocks.ProductId
            ),
            A1 AS (
                SELECT 
                    dbo.Stocks.ProductId, 
                    SUM(dbo.Stocks.StockIn - dbo.Stocks.StockOut) AS Quantity
                FROM dbo.Stocks 
                INNER JOIN dbo.vw_ClosingStockDate ON dbo.Stocks.EnteredOn < @D1
                GROUP BY dbo.Stocks.ProductId
            ),
            StockItems AS (
                SELECT 
                    S.*,
                    ISNULL(A3.Quantity,0) AS Quantity3,
                    ISNULL(A2.Quantity,0) AS Quantity2,
                    ISNULL(A1.Quantity,0) AS Quantity1
                FROM vw_StockItems S
                LEFT JOIN A3 ON S.ProductId = A3.ProductId
                LEFT JOIN A2 ON S.ProductId = A2.ProductId
                LEFT JOIN A1 ON S.ProductId = A1.ProductId
            )
            SELECT
                COUNT(DISTINCT ProductId) AS ProductCount,
                ProductWithStocksCount = SUM(CASE WHEN ISNULL(Quantity,0) > 0 THEN 1 ELSE 0 END),
                ProductWithStocksValue = SUM(CASE WHEN ISNULL(Quantity,0) > 0 THEN (Quantity * CostPrice) ELSE 0 END),
                OutOfStockItemsCount = SUM(CASE WHEN ISNULL(Quantity,0) = 0 THEN 1 ELSE 0 END),
                OutOfStockItemsValue = SUM(CASE WHEN ISNULL(Quantity,0) = 0 THEN (Quantity * CostPrice) ELSE 0 END),
                NegativeStockItemsCount = SUM(CASE WHEN ISNULL(Quantity,0) < 0 THEN 1 ELSE 0 END),
                NegativeStockItemsValue = SUM(CASE WHEN ISNULL(Quantity,0) < 0 THEN (Quantity * CostPrice) ELSE 0 END),
                BelowReorderLevelCount = SUM(CASE WHEN ISNULL(Quantity,0) > 0 AND ISNULL(Quantity,0) <= ISNULL(ReorderLevel,0) THEN 1 ELSE 0 END),
                BelowReorderLevelValue = SUM(CASE WHEN ISNULL(Quantity,0) > 0 AND ISNULL(Quantity,0) <= ISNULL(ReorderLevel,0) THEN (Quantity * CostPrice) ELSE 0 END),
                EstimatedLostSales = CAST(
                    SUM(
                        CASE 
                            WHEN ISNULL(Quantity,0) <= ISNULL(ReorderLevel,0) 
                            THEN (ISNULL(ReorderLevel,0) - ISNULL(Quantity,0)) * ISNULL(Price,0)
                            ELSE 0
                        END
                    ) AS money
                ),
                TotalCount = COUNT(1),

                TotalQuantity = SUM(Quantity),
                TotalValue = SUM(Quantity * CostPrice),
                TotalProjectValue = SUM(Quantity * Price),
                TotalEstimatedProfit = SUM(Quantity * Profit),
                AsucCurrent = ISNULL(SUM(CostPrice * Quantity) / NULLIF(SUM(Quantity),0),0),

                TotalQuantityAtStartOfTwoMonthsAgo = SUM(Quantity3),
                TotalValueAtStartOfTwoMonthsAgo = SUM(Quantity3 * CostPrice),
                TotalProjectValueAtStartOfTwoMonthsAgo = SUM(Quantity3 * Price),
                TotalEstimatedProfitAtStartOfTwoMonthsAgo = SUM(Quantity3 * Profit),
                AsucAtStartOfTwoMonthsAgo = ISNULL(SUM(CostPrice * Quantity3) / NULLIF(SUM(Quantity3),0),0),

                TotalQuantityAtStartOfLastMonth = SUM(Quantity2),
                TotalValueAtStartOfLastMonth = SUM(Quantity2 * CostPrice),
                TotalProjectValueAtStartOfLastMonth = SUM(Quantity2 * Price),
                TotalEstimatedProfitAtStartOfLastMonth = SUM(Quantity2 * Profit),
                AsucAtStartOfLastMonth = ISNULL(SUM(CostPrice * Quantity2) / NULLIF(SUM(Quantity2),0),0),

                TotalQuantityAtStartOfThisMonth = SUM(Quantity1),
                TotalValueAtStartOfThisMonth = SUM(Quantity1 * CostPrice),
                TotalProjectValueAtStartOfThisMonth = SUM(Quantity1 * Price),
                TotalEstimatedProfitAtStartOfThisMonth = SUM(Quantity1 * Profit),
                AsucAtStartOfThisMonth = ISNULL(SUM(CostPrice * Quantity1) / NULLIF(SUM(Quantity1),0),0)

            FROM StockItems;
            ", Date.AddMonths(-2), Date.AddMonths(-1), Date);

            // An aggregate SELECT without GROUP BY returns exactly one row even when vw_StockItems
            // is empty, so the query always yields a row to map.
            Data = await db.QueryFirstOfDefaultAsync<Summary>(sql);
            return this;
        }

        /// <summary>
        /// Holds the query result and stays null until LoadFromDb has run.
        /// </summary>
        public Summary Data { get; set; }
        /// <summary>
        /// Property names match the query's column aliases one for one. Quantity1, Quantity2 and
        /// Quantity3 surface as the ThisMonth, LastMonth and TwoMonthsAgo groups.
        /// </summary>
        public sealed class Summary
        {
            public int ProductCount { get; set; }
            /// <summary>
            /// Bands rows by current quantity, with null treated as 0. Positive quantities count
            /// here, zero or null counts as out of stock, and negative counts separately, so each
            /// row falls into exactly one of the three bands.
            /// </summary>
            public int ProductWithStocksCount { get; set; }
            public decimal ProductWithStocksValue { get; set; }
            public int OutOfStockItemsCount { get; set; }
            public decimal OutOfStockItemsValue { get; set; }
            public int NegativeStockItemsCount { get; set; }
            public decimal NegativeStockItemsValue { get; set; }
            /// <summary>
            /// Only positive quantities at or below the reorder level count here, so out-of-stock
            /// and negative items are left out even though EstimatedLostSales includes them.
            /// </summary>
            public int BelowReorderLevelCount { get; set; }
            public decimal BelowReorderLevelValue { get; set; }
            /// <summary>
            /// Sums (ReorderLevel − Quantity) × Price wherever quantity is at or below the reorder
            /// level, with zero and negative stock included. Reorder level 10, quantity 4 and price
            /// 3 give 18, while quantity -2 gives 36.
            /// </summary>
            public decimal EstimatedLostSales { get; set; }
            public int TotalCount { get; set; }
            public decimal TotalQuantity { get; set; }
            public decimal TotalValue { get; set; }
            public decimal TotalProjectValue { get; set; }
            public decimal TotalEstimatedProfit { get; set; }
            /// <summary>
            /// Weighted average unit cost, SUM(CostPrice × Quantity) / SUM(Quantity): 10 units at 2
            /// and 30 at 4 give 140 / 40 = 3.5. When total quantity is zero, NULLIF makes the
            /// division yield null, so ISNULL reports 0 instead of raising a divide-by-zero error.
            /// </summary>
            public decimal AsucCurrent { get; set; }



            /// <summary>
            /// The historic groups price past quantities at each item's current CostPrice, Price
            /// and Profit. They track how quantity moved, not what the stock was valued at back
            /// then.
            /// </summary>
            public decimal TotalQuantityAtStartOfTwoMonthsAgo { get; set; }
            public decimal TotalValueAtStartOfTwoMonthsAgo { get; set; }
            public decimal TotalProjectValueAtStartOfTwoMonthsAgo { get; set; }
            public decimal TotalEstimatedProfitAtStartOfTwoMonthsAgo { get; set; }

            public decimal AsucAtStartOfTwoMonthsAgo { get; set; }



            public decimal TotalQuantityAtStartOfLastMonth { get; set; }
            public decimal TotalValueAtStartOfLastMonth { get; set; }
            public decimal TotalProjectValueAtStartOfLastMonth { get; set; }
            public decimal TotalEstimatedProfitAtStartOfLastMonth { get; set; }

            public decimal AsucAtStartOfLastMonth { get; set; }




            public decimal TotalQuantityAtStartOfThisMonth { get; set; }
            public decimal TotalValueAtStartOfThisMonth { get; set; }
            public decimal TotalProjectValueAtStartOfThisMonth { get; set; }
            public decimal TotalEstimatedProfitAtStartOfThisMonth { get; set; }

            public decimal AsucAtStartOfThisMonth { get; set; }


        }
    }
}
