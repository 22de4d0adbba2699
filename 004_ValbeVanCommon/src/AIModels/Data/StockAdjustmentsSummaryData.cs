/*
 * Summarises stock adjustments over a date range as one row of counts and values, split into in
 * and out, plus the five largest adjustments in each direction. LoadFromDb runs three queries
 * against the adjustments view, one after another. Each query uses the same inclusive start date
 * and the same exclusive next-day end. The results go into Data, MostExpensiveAdjustmentIns and
 * MostExpensiveAdjustmentOuts before the instance is returned.
 */
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValbeVan.Common.AIModels.Data
{
    public class StockAdjustmentsSummaryData : AbstractBusinessInsightDataWhithDate<StockAdjustmentsSummaryData>
    {
        public StockAdjustmentsSummaryData(DateTime startDate, DateTime? endDate = null, DateTime? currentDate = null) : base(startDate, endDate, currentDate){}

        /// <summary>
        /// endDate also serves as the current date passed to the base constructor.
        /// </summary>
        public static StockAdjustmentsSummaryData Create(DateTime startDate, DateTime? endDate = null)
        {
            return new StockAdjustmentsSummaryData(startDate, endDate, endDate);
        }


        public Summary Data { get; set; }

        public List<ExpensiveAdjustmentItem> MostExpensiveAdjustmentIns { get; set; }
        public List<ExpensiveAdjustmentItem> MostExpensiveAdjustmentOuts { get; set; }

        public override async Task<StockAdjustmentsSummaryData> LoadFromDb(IDataContext db)
        {
            // With no GROUP BY, the aggregate yields exactly one row even for an empty range. The
            // in and out figures count only StockTypeId 6 and 7. The total covers every adjustment
            // row in the range, so it can differ from the in and out figures added together when
            // other type ids are present.
            string sql = FormattableString.Invariant($@"
            DECLARE @StartDate DATETIME = '{this.StartDate:dd-MMM-yyy}';   -- report start date
            DECLARE @EndDate   DATETIME = '{this.EndDate.AddDays(1):dd-MMM-yyy}';  -- exclusive upper bound
            
            SELECT
                TotalAdjustmentCount = COUNT(*),
                TotalAdjustmentValue = CAST(SUM(Value) AS money),

                InAdjustmentCount = SUM(CASE WHEN StockTypeId = 6 THEN 1 ELSE 0 END),
                InAdjustmentValue = CAST(SUM(CASE WHEN StockTypeId = 6 THEN Value ELSE 0 END) AS money),

                OutAdjustmentCount = SUM(CASE WHEN StockTypeId = 7 THEN 1 ELSE 0 END),
                OutAdjustmentValue = CAST(SUM(CASE WHEN StockTypeId = 7 THEN Value ELSE 0 END) AS money)
            FROM vw_StockAdjustments
            WHERE Date >= @StartDate AND Date < @EndDate;
            ");

            this.Data = await db.QueryFirstOfDefaultAsync<Summary>(sql);

            // The two lists are fetched in turn, each awaited before the next query starts.
            this.MostExpensiveAdjustmentIns = await this.GetExpensiveAdjustmentItem(db, StockTypes.AdjustIn, 5);
            this.MostExpensiveAdjustmentOuts = await this.GetExpensiveAdjustmentItem(db, StockTypes.AdjustOut, 5);
            

            return this;
        }

        /// <summary>
        /// Returns up to count adjustments of the given type within the range, largest first by
        /// absolute value, so an adjustment of -300 ranks ahead of one of 200. Both count and the
        /// enum's integer value are written directly into the SQL text.
        /// </summary>
        private async Task<List<ExpensiveAdjustmentItem>> GetExpensiveAdjustmentItem(IDataContext db, StockTypes type, int count)
        {
            string sql = FormattableString.Invariant($@"
            DECLARE @StartDate DATETIME = '{this.StartDate:dd-MMM-yyy}';   -- report start date
            DECLARE @EndDate   DATETIME = '{this.EndDate.AddDays(1):dd-MMM-yyy}';  -- exclusive upper bound
            
            SELECT TOP({count})
                ProductUId AS ProductId,
                Code,
                Description,
                StockTypeId,
                StockType,
                Value,
                Reason = Remarks,
                Date,
                Staff 
            FROM vw_StockAdjustments
            WHERE StockTypeId = {(int)type} 
            AND Date >= @StartDate AND Date < @EndDate
            ORDER BY ABS(Value) DESC;
            ");

            return await db.QueryAsync<ExpensiveAdjustmentItem>(sql);
        }

        public sealed class Summary
        {
            public int TotalAdjustmentCount { get; set; }
            public int InAdjustmentCount { get; set; }
            public int OutAdjustmentCount { get; set; }
            public decimal TotalAdjustmentValue { get; set; }
            public decimal InAdjustmentValue { get; set; }
            public decimal OutAdjustmentValue { get; set; }
        }

        /// <summary>
        /// Holds one adjustment row; ProductId holds the view's ProductUId column and Reason holds
        /// its Remarks column.
        /// </summary>
        public class ExpensiveAdjustmentItem
        {
            public string ProductId { get; set; }
            public string Code { get; set; }
            public string Description { get; set; }
            public int StockTypeId { get; set; }
            public string StockType { get; set; }
            public decimal Value { get; set; }
            public string Reason { get; set; }
            public DateTime Date { get; set; }
            public string Staff { get; set; }
        }
    }
}
