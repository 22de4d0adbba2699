/*
 * Bundles one month's results from the transaction, sales, account, stock-activity and
 * suspicious-transaction summaries into a single dated object. It only holds references and loads
 * nothing itself.
 */
namespace ValbeVan.Common.AIModels.Data
{
    using System;

    public class MonthInsightsData
    {
        /// <summary>
        /// Defaults to the local time at construction, but Create always overwrites it with the
        /// date passed in.
        /// </summary>
        public DateTime Date { get; set; } = DateTime.Now;
        public TransactionSummaryData TransactionSummariesByType { get; set; }
        public SalesSummaryData SalesSummary { get; set; }
        public AccountSummaryData AccountSummaries { get; set; }
        public StockActivitySummaryData StockActivities { get; set; }
        public SuspiciousTransactionsSummaryData SuspiciousTransactionsSummary { get; set; }

        /// <summary>
        /// Assigns each argument exactly as given and checks none of them for null, so any of the
        /// summaries may be null on the result.
        /// </summary>
        public static MonthInsightsData Create(
            DateTime date,
            TransactionSummaryData transactionSummariesByType,
            SalesSummaryData salesSummary,
            AccountSummaryData accountSummaries,
            StockActivitySummaryData stockActivities,
            SuspiciousTransactionsSummaryData suspiciousTransactionsSummary)
        {
            return new MonthInsightsData
            {
                Date = date,
                TransactionSummariesByType = transactionSummariesByType,
                SalesSummary = salesSummary,
                AccountSummaries = accountSummaries,
                StockActivities = stockActivities,
                SuspiciousTransactionsSummary = suspiciousTransactionsSummary
            };
        }
    }
}
