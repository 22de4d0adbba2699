/*
 * Summarises stock movements per stock type over a date range. LoadFromDb builds one SQL batch
 * with the range written in as literals and runs it. It stores one Item per type in Data, ordered
 * by type id. It then returns the instance itself, so loading and use can be chained.
 */
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValbeVan.Common.AIModels.Data
{
    public class StockActivitySummaryData : AbstractBusinessInsightDataWhithDate<StockActivitySummaryData>
    {
        public StockActivitySummaryData(DateTime startDate, DateTime? endDate = null, DateTime? currentDate = null) : base(startDate, endDate, currentDate) { }

        /// <summary>
        /// The end date is also handed to the base constructor as the current date.
        /// </summary>
        public static StockActivitySummaryData Create(DateTime startDate, DateTime? endDate = null)
        {
            return new StockActivitySummaryData(startDate, endDate, endDate);
        }

        public List<Item> Data { get; set; }

        public override async Task<StockActivitySummaryData> LoadFromDb(IDataContext db)
        {
            // The dates are formatted straight into the SQL text as day-month-year with a month
            // name, written with the invariant culture so the month name is always in English.
            string sql = FormattableString.Invariant($@"
            DECLARE @StartDate DATETIME = '{this.StartDate:dd-MMM-yyy}';   -- report start date
            DECLARE @EndDate   DATETIME = '{this.EndDate.AddDays(1):dd-MMM-yyy}';  -- exclusive upper bound

            SELECT

                t.TypeId AS Type,
                t.Description,

                COUNT(1) AS [Count],

                SUM(sb.StockIn)  AS TotalStockIn,
                SUM(sb.StockIn * sb.Price) AS TotalStockInValue,

                SUM(sb.StockOut) AS TotalStockOut,
                SUM(sb.StockOut * sb.Price) AS TotalStockOutValue,

                CAST(SUM(sb.StockIn) - SUM(sb.StockOut) AS money) AS Balance,
                CAST(SUM(sb.StockIn * sb.Price) - SUM(sb.StockOut * sb.Price) AS money) AS BalanceValue,

                CASE 
                    WHEN SUM(sb.StockIn) = 0 THEN 0
                    ELSE CAST(SUM(sb.StockOut) AS money) / NULLIF(SUM(sb.StockIn), 0)
                END AS TurnoverRate,

                COUNT(DISTINCT sb.ProductId) AS ProductCount

            FROM StockTypes AS t
            INNER JOIN Stocks AS sb ON sb.TypeId = t.TypeId
            WHERE sb.EnteredOn >= @StartDate AND sb.EnteredOn < @EndDate
            GROUP BY t.TypeId, t.Description
            ORDER BY t.TypeId;
            ");

            // Types are inner-joined to movements, so a type with no movement in the range yields
            // no row. Adding a day to EndDate and comparing with < makes the whole end day count.
            // For example, an end of 31 March gives an upper bound of 1 April, which keeps a row
            // entered at 31 March 18:00.
            this.Data = await db.QueryAsync<Item>(sql);

            return this;
        }

        /// <summary>
        /// Balance is stock in minus stock out, both as a quantity and as a value at each row's
        /// price. TurnoverRate is total out divided by total in, and is 0 when nothing came in; for
        /// 200 in and 50 out it is 0.25. Count is the number of movement rows for the type, and
        /// ProductCount is the number of distinct products.
        /// </summary>
        public class Item
        {
            public StockTypes Type { get; set; }
            public string Description { get; set; }
            public int Count { get; set; }
            public decimal TotalStockIn { get; set; }
            public decimal TotalStockInValue { get; set; }
            public decimal TotalStockOut { get; set; }
            public decimal TotalStockOutValue { get; set; }
            public decimal Balance { get; set; }
            public decimal BalanceValue { get; set; }
            public decimal TurnoverRate { get; set; }
            public int ProductCount { get; set; }
        }
    }
}
