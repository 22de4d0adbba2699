/*
 * Reports how much stock still on hand is close to or past its expiry date. LoadFromDb runs one
 * SQL query that assigns all stock taken out of a product to its earliest batches first, so each
 * batch knows how much of it is left. The query then joins those batches to their expiry dates and
 * sums count and cost value into two buckets: expiring soon and already expired. The single row
 * lands in Data, and the method returns the same instance.
 */
using Clear.Common;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using ValbeVan.Common.Abstractions;
using ValbeVan.Common;

namespace ValbeVan.Common.AIModels.Data
{
    public class ExpiryInformationData : AbstractBusinessInsightData<ExpiryInformationData>
    {
        public ExpiryInformationData(DateTime date) : base(date)
        {
        
        }

        public static ExpiryInformationData Create(DateTime date)
        {
            return new ExpiryInformationData(date);
        }

        public Summary Data { get; set; }

        public override async Task<ExpiryInformationData> LoadFromDb(IDataContext db)
        {
            // The threshold is NotifyMonthsToExpiry from AppConfig times 30, so a month is taken
            // as 30 days. QuantityLeft is the product's running stock-in total minus its total
            // stock-out, clamped between 0 and the batch's own StockIn. For example, batches of
            // 10, 20 and 15 with 25 taken out give running totals 10, 30 and 45. The first batch
            // is used up, the second keeps 5 and the third keeps all 15.
            var sql = @"
            DECLARE @ExpiryDays int;
            SELECT @ExpiryDays = NotifyMonthsToExpiry * 30 FROM AppConfig;

            WITH Balances AS 
            (
                SELECT 
                    ProductId, 
                    CostPrice,
                    Price AS SellingPrice,
                    (
                        SELECT ISNULL(SUM(StockOut - StockIn),0)
                        FROM Stocks AS S
                        INNER JOIN vw_StockOutTypes AS T ON S.TypeId = T.TypeId
                        WHERE ProductId = P.ProductId
                    ) AS TotalStockOut
                FROM vw_Products AS P
                WHERE Active = 1 
            ),
            RStocks AS
            (
                SELECT
                    ROW_NUMBER() OVER (ORDER BY StockId) AS SN,
                    ProductId, 
                    StockId, 
                    StockIn,
                    Price AS Cost,
                    Date,
                    SUM(StockIn) OVER (PARTITION BY ProductId ORDER BY StockId) AS RunningTotal
                FROM vw_StockInItems AS S
            ),
            ExpiryItems AS
            (
                SELECT 
                    S.StockId, 
                    B.*,
                    S.RunningTotal,
                    S.RunningTotal - B.TotalStockOut AS Diff,
                    CASE 
                        WHEN (S.RunningTotal - B.TotalStockOut) < 0 THEN 0
                        WHEN (S.RunningTotal - B.TotalStockOut) > S.StockIn THEN S.StockIn
                        ELSE S.RunningTotal - B.TotalStockOut
                    END AS QuantityLeft,
                    E.Date AS ExpiryDate,
                    GETDATE() AS CurrentDate,
                    DATEDIFF(DD, GETDATE(), E.Date) AS Days
                FROM RStocks AS S
                INNER JOIN Balances AS B ON S.ProductId = B.ProductId
                INNER JOIN ExpiryDates AS E ON S.StockId = E.StockId
                WHERE (S.RunningTotal - B.TotalStockOut) > 0 
            )
            SELECT 
                ExpiringItemsCount = SUM(CASE WHEN QuantityLeft > 0 AND Days > 0 AND Days < @ExpiryDays THEN 1 ELSE 0 END),
                ExpiringItemsValue = SUM(CASE WHEN QuantityLeft > 0 AND Days > 0 AND Days < @ExpiryDays THEN (QuantityLeft * CostPrice) ELSE 0 END),

                ExpiredItemsCount = SUM(CASE WHEN QuantityLeft > 0 AND Days < 0 THEN 1 ELSE 0 END),
                ExpiredItemsValue = SUM(CASE WHEN QuantityLeft > 0 AND Days < 0 THEN (QuantityLeft * CostPrice) ELSE 0 END),

                @ExpiryDays AS ExpiryThresholdDays
            FROM ExpiryItems
            WHERE QuantityLeft > 0
            ";

            // Days counts from the database server's GETDATE(), not from the date given to the
            // constructor. A batch expiring today has Days = 0 and falls in neither bucket. Counts
            // are of batches, not units, and values use the product's current CostPrice.
            this.Data = await db.QueryFirstOfDefaultAsync<Summary>(sql);
            return this;
        }

        public sealed class Summary
        {
            public int ExpiringItemsCount { get; set; }
            public int ExpiredItemsCount { get; set; }
            public decimal ExpiringItemsValue { get; set; }
            public decimal ExpiredItemsValue { get; set; }
            public int ExpiryThresholdDays { get; set; }
        }
    }
}
