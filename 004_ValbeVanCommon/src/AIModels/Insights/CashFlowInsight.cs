/*
 * Builds the cash flow prompt from the month's account summary and the stock summary. Only
 * accounts whose NominalId is Cash are used. Their items are flattened and summed into money in
 * (credits), money out (debits) and net, and their closing balances are totalled. A stock figure
 * derived from the stock summary is then subtracted from net to give spendable_cash.
 */
namespace ValbeVan.Common.AIModels.Insights
{
    using System;
    using System.Linq;
    using ValbeVan.Common.Enums;
    using ValbeVan.Common.AIModels.Data;


    public class CashFlowInsight : AbstractBusinessInsight
    {
        public CashFlowInsight(
            int index, 
            DateTime date, 
            char currency,
            AccountSummaryData monthAccounts,
            StockSummaryData stockSummary,
            string title = "Cash Flow Insight", 
            string summary = "Analysis of cash flow, inflow, outflow, and spendable cash") : base(index, date, currency, title, summary)
        {
            MonthAccounts = monthAccounts;
            StockSummary = stockSummary;
        }

        public static CashFlowInsight Create(
            int index, 
            DateTime date, 
            char currency,
            AccountSummaryData monthAccounts,
            StockSummaryData stockSummary)
        {
            return new CashFlowInsight(index, date, currency, monthAccounts, stockSummary);
        }

        public AccountSummaryData MonthAccounts { get; }
        public StockSummaryData StockSummary { get; }

        public override string GenerateInputPrompt()
        {
            // ToList keeps the filtered accounts for two uses: flattening their items and summing
            // their closing balances.
            var cashTransactions = MonthAccounts.Data.Where(x => x.NominalId == NominalAccountId.Cash).ToList();
            var cashTransactionItems = cashTransactions.SelectMany(x => x.Items).Select(x => new { id = x.Id, description = x.Description, credit = x.Credit, debit = x.Debit }).ToList();
            // Net is credits minus debits across all cash items, so items of credit 100 and debit
            // 30 give 70. When there are no cash accounts, net is 0.
            var net = cashTransactionItems.Sum(x => x.credit - x.debit);
            // The change in Asuc from two months ago to now is scaled by total quantity, so 5 − 4
            // over 10 units gives 10. A net of 70 then leaves a spendable_cash of 60.
            var openingValue = (StockSummary.Data.AsucCurrent - StockSummary.Data.AsucAtStartOfTwoMonthsAgo) * StockSummary.Data.TotalQuantity;
            var data = new
            {
                // Cash flow
                summary = $"Summary of cash flow showing how the cash flow has changed over the last three months",
                cash_flow = new
                {
                    cash_in = cashTransactionItems.Where(x => x.credit > 0m).Sum(x => x.credit),
                    cash_out = cashTransactionItems.Where(x => x.debit > 0m).Sum(x => x.debit),
                    inflow = cashTransactionItems.Where(x => x.credit > 0m).Sum(x => x.credit),
                    outflow = cashTransactionItems.Where(x => x.debit > 0m).Sum(x => x.debit),
                    net_cash = net,
                },
                closing_cash = cashTransactions.Sum(x => x.ClosingBalance),
                spendable_cash = net - openingValue,
            };
            return Serialize(data);
        }
    }
}
