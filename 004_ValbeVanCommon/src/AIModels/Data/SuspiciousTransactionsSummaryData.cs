/*
 * Flags journal transactions, within a date window, whose next journal by JournalId plus one has
 * an earlier calendar date. LoadFromDb formats StartDate and the day after EndDate into the SQL
 * and stores up to 10 flagged pairs, newest base date first. It then copies the total number of
 * flagged pairs from the first row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValbeVan.Common.Abstractions;

namespace ValbeVan.Common.AIModels.Data
{
    public class SuspiciousTransactionsSummaryData : AbstractBusinessInsightDataWhithDate<SuspiciousTransactionsSummaryData>
    {
        public SuspiciousTransactionsSummaryData(DateTime startDate, DateTime? endDate = null, DateTime? currentDate = null) 
            : base(startDate, endDate, currentDate) { }
        /// <summary>
        /// Passes endDate to the base class as both the end date and the current date.
        /// </summary>
        public static SuspiciousTransactionsSummaryData Create(DateTime startDate, DateTime? endDate = null)
        {
            return new SuspiciousTransactionsSummaryData(startDate, endDate, endDate);
        }

        public List<SuspiciousTransactionItem> SuspiciousTransactions { get; set; } = new List<SuspiciousTransactionItem>();
        public int SuspiciousTransactionCount { get; set; }

        public override async Task<SuspiciousTransactionsSummaryData> LoadFromDb(IDataContext db)
        {
            // Adding a day to EndDate puts every transaction on the end day itself below the
            // bound. A pair is kept only when the next JournalId exists and its date, with the
            // time dropped by the cast, is earlier than the base date. When no journal follows,
            // SuspectDate is null, the comparison is unknown and the row drops out. Counts covers
            // all suspects, not only the ten returned.
            string sql = String.Format(System.Globalization.CultureInfo.InvariantCulture, @"
            DECLARE @StartDate DATETIME = '{0:dd-MMM-yyy}';                         -- report start date
            DECLARE @EndDate   DATETIME = '{1:dd-MMM-yyy}'; -- exclusive upper bound

            WITH TransactionComparison AS (
                SELECT

                    t1.JournalId AS BaseId,
                    t1.UniversalId AS BaseUId,
                    CAST(t1.EnteredOn AS date) AS BaseDate,
                    t1.ReceiptNo AS BaseReceiptNo,
                    t1.Amount AS BaseAmount,
                    t1.StaffId AS BaseStaffId,
                    t1.StaffUId AS BaseStaffUId,
                    t1.Staff AS BaseStaff,
                    t1.EnteredOn AS BaseEnteredOn,

                    t2.JournalId AS SuspectId,
                    t2.UniversalId AS SuspectUId,
                    CAST(t2.EnteredOn AS date) AS SuspectDate,
                    t2.ReceiptNo AS SuspectReceiptNo,
                    t2.Amount AS SuspectAmount,
                    t2.StaffId AS SuspectStaffId,
                    t2.StaffUId AS SuspectStaffUId,
                    t2.Staff AS SuspectStaff,
                    t2.EnteredOn AS SuspectEnteredOn

                FROM vw_Transactions t1
                LEFT JOIN vw_Transactions t2 ON t2.JournalId = t1.JournalId + 1
                WHERE t1.EnteredOn > @StartDate AND t1.EnteredOn < @EndDate
            ),
            Suspects AS (
                SELECT * FROM TransactionComparison
                WHERE SuspectDate < BaseDate
            ),
            Counts AS (
                SELECT COUNT(*) AS TransactionCount FROM Suspects
            )
            SELECT TOP(10) * FROM Suspects CROSS JOIN Counts
            ORDER BY BaseDate DESC
            ;
            ", StartDate, EndDate.AddDays(1));

            // The cross join puts the full count on every row, so reading the first row is enough.
            // An empty result leaves the count at 0.
            var data = await db.QueryAsync<SuspiciousTransactionItem>(sql);
            SuspiciousTransactions = data;
            SuspiciousTransactionCount = data.FirstOrDefault()?.TransactionCount ?? 0;

            return this;
        }

        /// <summary>
        /// One flagged pair: the Base fields describe the transaction inside the window and the
        /// Suspect fields the journal numbered directly after it.
        /// </summary>
        public sealed class SuspiciousTransactionItem
        {
            // 🔹 Base transaction (T1)
            public int BaseId { get; set; }
            public string BaseUId { get; set; }
            public DateTime BaseDate { get; set; }
            public string BaseReceiptNo { get; set; }
            public decimal BaseAmount { get; set; }
            public int BaseStaffId { get; set; }
            public string BaseStaffUId { get; set; }
            public string BaseStaff { get; set; }
            public DateTime BaseEnteredOn { get; set; }

            // 🔹 Suspect transaction (T2)
            public int SuspectId { get; set; }
            public string SuspectUId { get; set; }
            public DateTime SuspectDate { get; set; }
            public string SuspectReceiptNo { get; set; }
            public decimal SuspectAmount { get; set; }
            public int SuspectStaffId { get; set; }
            public string SuspectStaffUId { get; set; }
            public string SuspectStaff { get; set; }
            public DateTime SuspectEnteredOn { get; set; }
            /// <summary>
            /// Total flagged pairs in the window, repeated on every row.
            /// </summary>
            public int TransactionCount { get; set; }

        }
    }
}
