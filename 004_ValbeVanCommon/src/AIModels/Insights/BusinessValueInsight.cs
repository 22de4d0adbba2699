/*
 * Builds the input prompt for a business value insight from two sets of transaction, sales and
 * account summaries: the unprefixed ones are placed under three_months and the Month-prefixed ones
 * under month. GenerateInputPrompt runs the same GetData projection over each set and passes the
 * combined object to the base Serialize. GetData totals payments by method, lists sales per
 * department and lists account journals with their items.
 */
namespace ValbeVan.Common.AIModels.Insights
{
    using System;
    using System.Linq;
    using ValbeVan.Common.AIModels.Data;


    public class BusinessValueInsight : AbstractBusinessInsight
    {
        /// <summary>
        /// Stores the six summaries unchanged, while title and description fall back to their
        /// defaults and go to the base constructor with index, date and currency.
        /// </summary>
        public BusinessValueInsight(
            int index, 
            DateTime date, 
            char currency,
            TransactionSummaryData transactions,
            SalesSummaryData sales,
            AccountSummaryData accounts,
            TransactionSummaryData monthTransactions,
            SalesSummaryData monthSales,
            AccountSummaryData monthAccounts,
            string title = "Business Value Insight", 
            string description = "This should breakdown of sales and transactions and how cash accounts are funded") : base(index, date, currency, title, description)
        {
            Transactions = transactions;
            Sales = sales;
            Accounts = accounts;
            MonthTransactions = monthTransactions;
            MonthSales = monthSales;
            MonthAccounts = monthAccounts;
        }

        /// <summary>
        /// Forwards only the data arguments, so every insight built here has the default title and
        /// description.
        /// </summary>
        public static BusinessValueInsight Create(
            int index, 
            DateTime date, 
            char currency,
            TransactionSummaryData transactions,
            SalesSummaryData sales,
            AccountSummaryData accounts,
            TransactionSummaryData monthTransactions,
            SalesSummaryData monthSales,
            AccountSummaryData monthAccounts)
        {
            return new BusinessValueInsight(index, date, currency, transactions, sales, accounts, monthTransactions, monthSales, monthAccounts);
        }

        public TransactionSummaryData Transactions { get; }
        public SalesSummaryData Sales { get; }
        public AccountSummaryData Accounts { get; }
        public TransactionSummaryData MonthTransactions { get; }
        public SalesSummaryData MonthSales { get; }
        public AccountSummaryData MonthAccounts { get; }

        public override string GenerateInputPrompt()
        {
            var data = new
            {
                three_months = GetData(Transactions, Sales, Accounts),
                month = GetData(MonthTransactions, MonthSales, MonthAccounts),
            };
            return Serialize(data);
        }

        /// <summary>
        /// Reads each summary's Data with no null checks, so a null summary or Data throws. The
        /// payment totals are computed at once, but the sales and journal projections are lazy
        /// Select sequences that are enumerated only when the result is serialized.
        /// </summary>
        private static object GetData(TransactionSummaryData transactions, SalesSummaryData sales, AccountSummaryData accounts)
        {
            // Bank, cheque and web payments are folded into one electronic banking figure, so rows
            // with 40, 10 and 5 give 55. Budget payment comes from CreditPayment, and empty Data
            // yields zeros.
            var txnSum = new
            {
                cash_payment = transactions.Data.Sum(x => x.CashPayment),
                card_payment = transactions.Data.Sum(x => x.CardPayment),
                electronic_banking_payment = transactions.Data.Sum(x => x.BankPayment + x.ChequePayment + x.WebPayment),
                budget_payment = transactions.Data.Sum(x => x.CreditPayment)
            };

            var salesData = sales.Data.Select(x => new
            {
                description = x.Department,
                gross = x.Gross,
                discount = x.Discount,
                net = x.Net,
                cost = x.TotalCost,
                profit = x.Profit,
            });

            // Each account contributes its credit and debit totals and a nested list of its own
            // items.
            var journals = accounts.Data.Select(x => new
            {
                description = x.Description,
                credit = x.TotalCredit,
                debit = x.TotalDebit,
                items = x.Items.Select(t => new { description = t.Description, credit = t.Credit, debit = t.Debit }),
            });

            return new
            {
                transactions = txnSum,
                sales = salesData,
                accounts = journals,
            };
        }
    }
}
