using ValbeVan.Common.Configuration;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        /// <summary>
        /// One row per account with ledger entries in the range; balance is credit minus debit,
        /// as in GetAccountSummary.
        /// </summary>
        public static List<TrialBalanceItem> GetTrialBalance(DateTime from, DateTime to)
        {
            return Shared.DataContext.ExecuteQuery<TrialBalanceItem>(
                "SELECT CAST(ROW_NUMBER() OVER (ORDER BY AccountId) AS INT) AS TrialBalanceItemId, MAX(Account) AS Account, MAX(Nominal) AS NominalLedger, " +
                "SUM(Debit) AS TotalDebit, SUM(Credit) AS TotalCredit, SUM(Credit - Debit) AS Balance " +
                "FROM vw_Ledgers WHERE Date >= {0} AND Date < {1} GROUP BY AccountId",
                from.Date, to.Date.AddDays(1)).ToList();
        }

        /// <summary>
        /// Asset (cash accounts counted as assets) and liability accounts with their balance up to
        /// the end of date. HeadingId is the AccountHeads value the screen totals on; assets carry
        /// debit minus credit, liabilities credit minus debit.
        /// </summary>
        public static List<BalanceSheetItem> GetBalanceSheet(DateTime date)
        {
            return Shared.DataContext.ExecuteQuery<BalanceSheetItem>(
                "SELECT CAST(ROW_NUMBER() OVER (ORDER BY AccountId) AS INT) AS BalanceSheetItemId, " +
                "CASE WHEN MAX(AccountHeadId) = {1} THEN {0} ELSE MAX(AccountHeadId) END AS HeadingId, " +
                "MAX(NominalId) AS NominalId, MAX(Nominal) AS NominalLedger, MAX(Account) AS Description, " +
                "SUM(Debit) AS Debit, SUM(Credit) AS Credit, " +
                "CASE WHEN MAX(AccountHeadId) = {2} THEN SUM(Credit - Debit) ELSE SUM(Debit - Credit) END AS Balance " +
                "FROM vw_Ledgers WHERE Date < {3} AND AccountHeadId IN ({0}, {1}, {2}) " +
                "GROUP BY AccountId HAVING SUM(Debit - Credit) <> 0",
                (int)AccountHeads.Assets, (int)AccountHeads.Cash, (int)AccountHeads.Liabilities, date.Date.AddDays(1)).ToList();
        }

        /// <summary>
        /// Department sales (from vw_Sales), other income (revenue accounts other than sales) and
        /// expenses by nominal ledger (from vw_Ledgers), laid out by ProfitLossModel.
        /// </summary>
        public static ProfitLossModel GetIncomeStatement(DateTime from, DateTime to)
        {
            var dc = Shared.DataContext;
            var end = to.Date.AddDays(1);
            var items = dc.ExecuteQuery<IncomeStatementItem>(
                "SELECT CAST(ROW_NUMBER() OVER (ORDER BY DepartmentId) AS INT) AS Id, MAX(Department) AS Description, " +
                "SUM(Net) AS Sales, SUM(TotalCost) AS Cost, SUM(Net) AS Credit, CAST(0 AS money) AS Debit, SUM(Profit) AS Balance " +
                "FROM vw_Sales WHERE EnteredOn >= {0} AND EnteredOn < {1} AND TypeId <> {2} GROUP BY DepartmentId",
                from.Date, end, (int)StockTypes.TransferOut).ToList();
            items.ForEach(x => x.Type = IncomeStatementItemType.DepartmentSales);

            var ledgers = dc.ExecuteQuery<IncomeStatementItem>(
                "SELECT CAST(ROW_NUMBER() OVER (ORDER BY AccountId) AS INT) AS Id, MAX(Account) AS Description, MAX(NominalId) AS NominalId, MAX(Nominal) AS NominalLedger, " +
                "CASE WHEN MAX(AccountHeadId) = {2} THEN {3} ELSE {4} END AS Type, " +
                "CAST(0 AS money) AS Sales, CAST(0 AS money) AS Cost, SUM(Credit) AS Credit, SUM(Debit) AS Debit, SUM(Credit - Debit) AS Balance " +
                "FROM vw_Ledgers WHERE Date >= {0} AND Date < {1} AND (AccountHeadId = {2} OR (AccountHeadId = {5} AND AccountId <> {6})) " +
                "GROUP BY AccountId",
                from.Date, end, (int)AccountHeads.Expenses, (int)IncomeStatementItemType.Expense, (int)IncomeStatementItemType.NonStock,
                (int)AccountHeads.Revenue, Defaults.Accounts.Sales).ToList();
            items.AddRange(ledgers);

            foreach (var item in items)
            {
                item.SalesString = item.Sales.ToString("N2");
                item.CostString = item.Cost.ToString("N2");
                item.CreditString = item.Credit.ToString("N2");
                item.DebitString = item.Debit.ToString("N2");
                item.BalanceString = item.Balance.ToString("N2");
            }

            return new ProfitLossModel(items);
        }

        /// <summary>
        /// Movements of the cash and bank accounts in the range (vw_CashLedgers), one row per
        /// transaction type.
        /// </summary>
        public static List<CashFlowSummary> GetCashFlow(DateTime from, DateTime to)
        {
            return Shared.DataContext.ExecuteQuery<CashFlowSummary>(
                "SELECT CAST(ROW_NUMBER() OVER (ORDER BY Type) AS INT) AS Id, Type AS Description, SUM(Credit) AS TotalCredit, SUM(Debit) AS TotalDebit, SUM(Credit - Debit) AS Balance " +
                "FROM vw_CashLedgers WHERE Date >= {0} AND Date < {1} " +
                "AND AccountId IN (SELECT AccountId FROM Accounts WHERE TypeId IN ({2}, {3})) GROUP BY Type",
                from.Date, to.Date.AddDays(1), (int)AccountType.Cash, (int)AccountType.Bank).ToList();
        }

        /// <summary>
        /// The receivable or payable account's entries of the range totalled by the key of
        /// GetRPSummaryKeys (GetRPSummaryQuery).
        /// </summary>
        public static List<RPSummary> GetRPSummary(DateTime from, DateTime to, ListItem key, ValbeVan.Common.Enums.Accounts account)
        {
            return Shared.DataContext.ExecuteQuery<RPSummary>(GetRPSummaryQuery(key), from.Date, to.Date.AddDays(1), (int)account, key.Id).ToList();
        }

        /// <summary>
        /// Transactor balances (vw_TransactorAccounts, Balance credit less debit) whose tags hold
        /// filter; a negative balance is receivable, a positive one payable, and Receivable and
        /// Payable keep the transactors with an amount on that side.
        /// </summary>
        public static List<TransactorAccount> GetAccountSummary(LedgerSummaryType type, string filter)
        {
            var sql = "SELECT TransactorId, FullName, MobileNo, EmailAddress, Tags, TotalCredit, TotalDebit, Balance, " +
                "CASE WHEN Balance < 0 THEN -Balance ELSE 0 END AS Receivable, CASE WHEN Balance > 0 THEN Balance ELSE 0 END AS Payable " +
                "FROM vw_TransactorAccounts WHERE (Tags LIKE {0}) ";
            if (type == LedgerSummaryType.Receivable) sql += "AND (Balance < 0) ";
            if (type == LedgerSummaryType.Payable) sql += "AND (Balance > 0) ";
            return Shared.DataContext.ExecuteQuery<TransactorAccount>(sql + "ORDER BY FullName", "%" + (filter ?? "") + "%").ToList();
        }
    }
}
