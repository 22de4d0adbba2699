/*
 * Builds a stock-age insight from one SQL query. The query assigns each active product's net
 * stock-out to its stock-in batches in StockId order and keeps the batches that still hold
 * quantity. It returns up to 25 of them, oldest supply date first, and each row also carries the
 * average and maximum age over all remaining batches. LoadFromDb runs the query, stores the rows
 * in OldestStocks, copies the two aggregates from the first row onto the object and returns the
 * same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValbeVan.Common.Extensions;
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.Utilities;


namespace ValbeVan.Common.AIModels.Data
{

    public class StockAgeSummaryData : AbstractBusinessInsightData<StockAgeSummaryData>
    {
        public StockAgeSummaryData(DateTime date) : base(date) { }
        /// <summary>
        /// Only forwards the date to the constructor, so OldestStocks stays null and both ages stay
        /// 0 until LoadFromDb runs.
        /// </summary>
        public static StockAgeSummaryData Create(DateTime date)
        {
            return new StockAgeSummaryData(date);
        }
        /// <summary>
        /// Whole days from the AverageAge part of the query. AVG over the integer Days column
        /// yields an integer, so the mean is truncated. Both values are 0 when no batch has stock
        /// left.
        /// </summary>
        public int AverageStockAge { get; set; }
        public int MaxStockAge { get; set; }
        public List<Item> OldestStocks { get; set; }


        public override async Task<StockAgeSummaryData> LoadFromDb(IDataContext db)
        {
            // Remaining quantity per batch comes from running totals. With batches of 10, 20 and
            // 15 units the running totals are 10, 30 and 45, and a net stock-out of 25 gives
            // differences of -15, 5 and 20. The first batch is dropped, the second keeps 5 and the
            // third is capped at its own 15. Only batches with a row in ExpiryDates take part, and
            // Days counts calendar days from the batch date to the server's current date.
            string sql = @"
            WITH Balances AS 
            (
                SELECT 
                    ProductId, 
            		UniversalId AS ProductUId,
            		Code,
            		Description,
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
            SupplyItems AS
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
            	    S.Date AS SupplyDate,
            	    GETDATE() AS CurrentDate,
                    DATEDIFF(DD, S.Date, GETDATE()) AS Days
                FROM RStocks AS S
                INNER JOIN Balances AS B ON S.ProductId = B.ProductId
                INNER JOIN ExpiryDates AS E ON S.StockId = E.StockId
                WHERE (S.RunningTotal - B.TotalStockOut) > 0 
            ),
            AverageAge AS
            (
                SELECT 
                    AverageStockAge = AVG(Days),
                    MaxStockAge = MAX(Days)
                FROM SupplyItems
                WHERE QuantityLeft > 0
            )
            SELECT TOP(25) 
                StockId,
                ProductId,
                ProductUId,
                Code,
                Description,
                CostPrice,
                SellingPrice,
                QuantityLeft,
                SupplyDate,
                CurrentDate,
                Days,
                AverageStockAge,
                MaxStockAge
            FROM SupplyItems 
            CROSS JOIN AverageAge
            WHERE QuantityLeft > 0
            ORDER BY SupplyDate 
            ";

            // The aggregates are cross-joined onto every returned row, so the first row is enough
            // to read them. With no rows, FirstOrDefault yields null and both fall back to 0.
            var rows = await db.QueryAsync<Item>(sql);
            OldestStocks = rows;
            AverageStockAge = rows.FirstOrDefault()?.AverageStockAge ?? 0;
            MaxStockAge = rows.FirstOrDefault()?.MaxStockAge ?? 0;

            return this;
        }






        /// <summary>
        /// One remaining batch with its product's details, plus the query-wide age aggregates
        /// repeated on each row.
        /// </summary>
        public class Item
        {
            public int Id { get; set; }
            public int ProductId { get; set; }
            public string ProductUId { get; set; }
            public string Code { get; set; }
            public string Description { get; set; }
            public decimal CostPrice { get; set; }
            public decimal SellingPrice { get; set; }
            public decimal QuantityLeft { get; set; }
            /// <summary>
            /// Values the batch at the product's current CostPrice, not at the batch's own purchase
            /// cost, which the query does not select.
            /// </summary>
            public decimal QuantityLeftValue { get { return QuantityLeft * CostPrice; } }
            public DateTime SupplyDate { get; set; }
            public DateTime CurrentDate { get; set; }
            public int Days { get; set; }
            public int AverageStockAge { get; set; }
            public int MaxStockAge { get; set; }
        }
    }
}
