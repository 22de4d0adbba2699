using System;
using System.Collections.Generic;

namespace ValbeVan.Common.AIModels.Data
{
    /// <summary>
    /// Represents all the data gathered for a day's insights, including transaction summaries, sales figures, stock activity, and refund statistics.
    /// </summary>
    public class AIInsightsData
    {
        /// <summary>
        /// Gets or sets the insight data date
        /// </summary>
        public DateTime Date { get; set; } = DateTime.Now;

        /// <summary>
        /// Gets or sets the outlet identifier for which the insights are collected.
        /// </summary>
        public int OutletId { get; set; }

        /// <summary>
        /// Gets or sets the name of the outlet for which the insights are collected.
        /// </summary>
        public string OutletName { get; set; }

        /// <summary>
        /// Gets or sets the business identifier for which the insights are collected.
        /// </summary>
        public string BusinessId { get; set; }

        /// <summary>
        /// Gets or sets the name of the business for which the insights are collected.
        /// </summary>
        public string BusinessName { get; set; }

        /// <summary>
        /// Gets or sets the list of recipient emails for sending insights notifications.
        /// </summary>
        public List<string> ReceipientEmails { get; set; }

        /// <summary>
        /// Gets or sets the transaction summaries grouped by transaction type for the current day.
        /// </summary>
        public TransactionSummaryData TransactionSummariesByType { get; set; }

        /// <summary>
        /// Gets or sets the transaction summaries grouped by staff or user with the current day.
        /// </summary>
        public TransactionSummaryData TransactionSummariesByStaff { get; set; }

        /// <summary>
        /// Gets or sets the sales summaries grouped by department or category for the current day.
        /// </summary>
        public SalesSummaryData SalesSummaryByDepartment { get; set; }

        /// <summary>
        /// Gets or sets the refund summary for the current day.
        /// </summary>
        public RefundSummaryData RefundSummary { get; set; }

        /// <summary>
        /// Gets or sets the account summaries for the day. Assigned only through Create or
        /// directly; nothing in this class reads it.
        /// </summary>
        public AccountSummaryData AccountSummaries { get; set; }

        /// <summary>
        /// Gets or sets the stock activity summaries for the current day.
        /// </summary>
        public StockActivitySummaryData StockActivitySummaries { get; set; }

        /// <summary>
        /// Gets or sets the stock summary for the current day.
        /// </summary>
        public StockSummaryData StockSummary { get; set; }

        /// <summary>
        /// Gets or sets the expiry information for the current day.
        /// </summary>
        public ExpiryInformationData ExpirySummary { get; set; }

        /// <summary>
        /// Gets or sets the stock age summary for the current day.
        /// </summary>
        public StockAgeSummaryData StockAgeSummary { get; set; }

        /// <summary>
        /// Gets or sets the stock adjustment summary for the current day.
        /// </summary>
        public StockAdjustmentsSummaryData StockAdjustmentsSummary { get; set; }

        /// <summary>
        /// Gets or sets the product pricing Summary information.
        /// </summary>
        public ProductPricingSummaryData ProductPricingSummary { get; set; }

        /// <summary>
        /// Gets or sets the loyalty summary for the current day.
        /// </summary>
        public LoyaltySummaryData LoyaltySummary { get; set; }

        /// <summary>
        /// Gets or sets the suspicious transactions summary for the current day.
        /// </summary>
        public SuspiciousTransactionsSummaryData SuspiciousTransactionsSummary { get; set; }

        /// <summary>
        /// Gets or sets the pricing manipulation/advantage monitoring summary for the current day.
        /// </summary>
        public PricingManipulationSummaryData PricingManipulationSummary { get; set; }

        /// <summary>
        /// Gets or sets the month-to-date insights, carried alongside the single-day sections so
        /// reports can compare the day against the month so far.
        /// </summary>
        public MonthInsightsData MonthToDateData { get; set; }

        /// <summary>
        /// A helper method to create an instance of AIInsights data.
        /// </summary>
        public static AIInsightsData Create(
            DateTime date,
            int outletId,
            string outletName,
            string businessId,
            string businessName,
            string primaryRecipientEmail,
            TransactionSummaryData transactionSummariesByType,
            TransactionSummaryData transactionSummariesByStaff,
            SalesSummaryData salesSummary,
            RefundSummaryData refundSummary,
            AccountSummaryData accountSummaries,
            StockActivitySummaryData stockActivitySummary,
            StockSummaryData stockSummary,
            ExpiryInformationData expiryInformation,
            StockAgeSummaryData stockAgeSummary,
            StockAdjustmentsSummaryData stockAdjustmentsSummary,
            ProductPricingSummaryData pricingProfitabilityAlerts,
            LoyaltySummaryData loyaltySummary,
            SuspiciousTransactionsSummaryData suspiciousTransactionsSummary,
            PricingManipulationSummaryData pricingManipulationSummary,
            MonthInsightsData monthToDateInsights,
            params string[] otherRecipientEmails)
        {
            // Every section is stored as passed, so a null argument leaves that section null.
            // Callers reading the result must allow for missing sections.
            var insights = new AIInsightsData()
            {
                Date = date,
                OutletId = outletId,
                OutletName = outletName,
                BusinessId = businessId,
                BusinessName = businessName,
                TransactionSummariesByType = transactionSummariesByType,
                TransactionSummariesByStaff = transactionSummariesByStaff,
                SalesSummaryByDepartment = salesSummary,
                RefundSummary = refundSummary,
                AccountSummaries = accountSummaries,
                StockActivitySummaries = stockActivitySummary,
                StockSummary = stockSummary,
                ExpirySummary = expiryInformation,
                StockAgeSummary = stockAgeSummary,
                StockAdjustmentsSummary = stockAdjustmentsSummary,
                ProductPricingSummary = pricingProfitabilityAlerts,
                LoyaltySummary = loyaltySummary,
                SuspiciousTransactionsSummary = suspiciousTransactionsSummary,
                PricingManipulationSummary = pricingManipulationSummary,
                MonthToDateData = monthToDateInsights,
                ReceipientEmails = new List<string>() { primaryRecipientEmail }
            };

            // The params array is empty, not null, when no extra addresses are given, so Length is
            // safe here. Passing an explicit null array would throw.
            if (otherRecipientEmails.Length > 0)
            {
                // The primary address always stays first in the list, followed by the others in
                // the order given. Duplicates are kept as they are.
                insights.ReceipientEmails.AddRange(otherRecipientEmails);
            }

            // A null primaryRecipientEmail still becomes the first list entry, so ReceipientEmails
            // always holds at least one element.
            return insights;
        }
    }
}
