/*
 * Counts and totals refunds entered within a date range, split by status, and derives approval,
 * rejection, completion and refund rates from them. LoadFromDb appends the range filter built by
 * GetDateClause on EnteredOn to one aggregate query over vw_Refunds. It stores the single row in
 * Data and returns this instance.
 */
using Clear.Common;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using ValbeVan.Common.Abstractions;
using ValbeVan.Common;

namespace ValbeVan.Common.AIModels.Data
{
    public class RefundSummaryData : AbstractBusinessInsightDataWhithDate<RefundSummaryData>
    {
        public RefundSummaryData(DateTime startDate, DateTime? endDate = null, DateTime? currentDate = null)
            : base(startDate, endDate, currentDate) { }

        public static RefundSummaryData Create(DateTime startDate, DateTime? endDate = null)
        {
            // Passes endDate as both the end date and the current date.
            return new RefundSummaryData(startDate, endDate, endDate);
        }

        public Summary Data { get; set; }

        /// <summary>
        /// StatusId codes map to 0 pending, 1 rejected, 2 approved and 3 completed. A refund is
        /// suspected when the person who authorised it also entered or paid it. StartDate and
        /// EndDate come back as the earliest and latest EnteredOn among matching refunds, not the
        /// requested range.
        /// </summary>
        public override async Task<RefundSummaryData> LoadFromDb(IDataContext db)
        {
            var sql = @"
            SELECT
                TotalRefundCount          = COUNT(*),
                TotalRefundValue          = SUM(Net),

                ApprovedRefundCount       = SUM(CASE WHEN StatusId = 2 THEN 1 ELSE 0 END),
                ApprovedRefundValue       = SUM(CASE WHEN StatusId = 2 THEN Net ELSE 0 END),

                CompletedRefundCount      = SUM(CASE WHEN StatusId = 3 THEN 1 ELSE 0 END),
                CompletedRefundValue      = SUM(CASE WHEN StatusId = 3 THEN Net ELSE 0 END),

                PendingRefundCount        = SUM(CASE WHEN StatusId = 0 THEN 1 ELSE 0 END),
                PendingRefundValue        = SUM(CASE WHEN StatusId = 0 THEN Net ELSE 0 END),

                RejectedRefundCount       = SUM(CASE WHEN StatusId = 1 THEN 1 ELSE 0 END),
                RejectedRefundValue       = SUM(CASE WHEN StatusId = 1 THEN Net ELSE 0 END),

                SuspectedRefundCount      = SUM(CASE WHEN EnteredBy = AuthorizedBy OR PaidBy = AuthorizedBy THEN 1 ELSE 0 END),

                MIN(EnteredOn) AS StartDate,
                MAX(EnteredOn) AS EndDate
            FROM vw_Refunds 
            WHERE " + GetDateClause("EnteredOn", this.StartDate, this.EndDate) + @";
            ";

            this.Data = await db.QueryFirstOfDefaultAsync<Summary>(sql);
            return this;
        }

        public class Summary
        {
            public int TotalRefundCount { get; set; }
            public decimal TotalRefundValue { get; set; }

            public int ApprovedRefundCount { get; set; }
            public decimal ApprovedRefundValue { get; set; }

            public int CompletedRefundCount { get; set; }
            public decimal CompletedRefundValue { get; set; }

            public int PendingRefundCount { get; set; }
            public decimal PendingRefundValue { get; set; }

            public int RejectedRefundCount { get; set; }
            public decimal RejectedRefundValue { get; set; }

            public int SuspectedRefundCount { get; set; }
            public decimal SuspectedRefundValue { get; set; }

            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }

            /// <summary>
            /// Completed value as a percent of total value: 300 completed out of 1200 gives 25.
            /// Returns 0 when either value is zero or negative.
            /// </summary>
            public decimal RefundRate
            {
                get
                {
                    if (TotalRefundValue <= 0 || CompletedRefundValue <= 0)
                        return 0;
                    return (CompletedRefundValue / TotalRefundValue) * 100;
                }
            }

            /// <summary>
            /// Percent of all refunds, by count, that are approved; 0 when there are none.
            /// </summary>
            public decimal ApprovalRate
            {
                get
                {
                    if (TotalRefundCount <= 0)
                        return 0;
                    return ((decimal)ApprovedRefundCount / TotalRefundCount) * 100;
                }
            }

            /// <summary>
            /// Same as ApprovalRate, but for rejected refunds.
            /// </summary>
            public decimal RejectionRate
            {
                get
                {
                    if (TotalRefundCount <= 0)
                        return 0;
                    return ((decimal)RejectedRefundCount / TotalRefundCount) * 100;
                }
            }

            /// <summary>
            /// Completed count relative to approved count. Approved and completed are different
            /// StatusId values, so a completed refund is not also counted as approved, and the
            /// result is not capped at 100.
            /// </summary>
            public decimal CompletionRate
            {
                get
                {
                    if (ApprovedRefundCount <= 0)
                        return 0;
                    return ((decimal)CompletedRefundCount / ApprovedRefundCount) * 100;
                }
            }
        }
    }
}
