/*
 * Builds the equity prompt from the month's account summary. Accounts are split by their head into
 * assets and liabilities, each group's closing balances are totalled, and each account's
 * description and closing balance are listed. The asset group is emitted under business_equity and
 * the liability group under liabilities.
 */
namespace ValbeVan.Common.AIModels.Insights
{
    using System;
    using System.Linq;
    using ValbeVan.Common.Enums;
    using ValbeVan.Common.AIModels.Data;


    public class EquityInsight : AbstractBusinessInsight
    {
        public EquityInsight(
            int index, 
            DateTime date, 
            char currency,
            AccountSummaryData monthAccounts,
            StockSummaryData stockSummary,
            string title = "Equity Insight", 
            string summary = "Analysis of assets, liabilities, and business equity") : base(index, date, currency, title, summary)
        {
            MonthAccounts = monthAccounts;
            StockSummary = stockSummary;
        }

        public static EquityInsight Create(
            int index, 
            DateTime date, 
            char currency,
            AccountSummaryData monthAccounts,
            StockSummaryData stockSummary)
        {
            return new EquityInsight(index, date, currency, monthAccounts, stockSummary);
        }

        public AccountSummaryData MonthAccounts { get; }
        public StockSummaryData StockSummary { get; }

        public override string GenerateInputPrompt()
        {
            // AccountHeadId is an int, so the enum is cast for the comparison, and accounts under
            // any other head land in neither list. ToList lets each list feed both its sum and its
            // item projection.
            var assetAccounts = MonthAccounts.Data.Where(x => x.AccountHeadId == (int)AccountHeads.Assets).ToList();
            var liabilityAccounts = MonthAccounts.Data.Where(x => x.AccountHeadId == (int)AccountHeads.Liabilities).ToList();

            // Closing balances are summed as stored, with no sign change: assets of 500 and 200
            // give 700, and an empty group gives 0.
            var assetValue = assetAccounts.Sum(x => x.ClosingBalance);
            var liabilityValue = liabilityAccounts.Sum(x => x.ClosingBalance);

            var data = new
            {
                // Equity
                summary = $"Summary of equity showing the breakdown of assets and liabilities",
                business_equity = new { value = assetValue, items = assetAccounts.Select(x => new { description = x.Description, value = x.ClosingBalance }) },
                liabilities = new { total = liabilityValue, items = liabilityAccounts.Select(x => new { description = x.Description, value = x.ClosingBalance }) },
            };
            return Serialize(data);
        }
    }
}
