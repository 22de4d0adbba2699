using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        /// <summary>
        /// Filters of GetPayments over a transactions source: a negative id turns its filter off;
        /// paymentId (GetPaymentType: 0 cash, 1 cheque, 2 POS, 3 credit, 4 bank, 5 web) keeps the
        /// transactions paid that way; receipt is searched as in GetPayments.
        /// </summary>
        private static string GetTransactionFilter(int typeId, int transactorId, int staffId, int posId, int paymentId, string receipt)
        {
            var sql = new StringBuilder();
            // The order of this array is the paymentId numbering in the summary above, so index 2
            // (POS) reads CardPayment. A paymentId outside 0 to 5 adds no payment filter.
            var payments = new[] { "CashPayment", "ChequePayment", "CardPayment", "CreditPayment", "BankPayment", "WebPayment" };
            // Placeholders {2} to {6} are the argument positions used by GetTransactions and
            // GetTaxedTransactions, with {0} and {1} as the date bounds. Each clause starts with
            // AND, so the caller's WHERE must already hold a condition.
            if (typeId >= 0) sql.Append("AND TypeId = {2} ");
            if (transactorId >= 0) sql.Append("AND TransactorId = {3} ");
            if (staffId >= 0) sql.Append("AND StaffId = {4} ");
            if (posId >= 0) sql.Append("AND PointOfSaleId = {5} ");
            if (paymentId >= 0 && paymentId < payments.Length) sql.Append($"AND {payments[paymentId]} <> 0 ");
            // The one {6} argument feeds all five LIKE tests. Callers wrap receipt in %, so it
            // matches anywhere in any of these columns.
            if (!string.IsNullOrEmpty(receipt))
                sql.Append("AND ((ReceiptNo LIKE {6}) OR (Type LIKE {6}) OR (Transactor LIKE {6}) OR (Staff LIKE {6}) OR (PointOfSale LIKE {6})) ");
            return sql.ToString();
        }

        public static List<RPTTransaction> GetTransactions(DateTime from, DateTime to, int typeId, int transactorId, int staffId, int posId, int paymentId, string receipt)
        {
            var sql = "SELECT * FROM RPTTransactions WHERE (Date BETWEEN {0} AND {1}) "
                + GetTransactionFilter(typeId, transactorId, staffId, posId, paymentId, receipt) + "ORDER BY Date";
            // All seven arguments are always passed, even for filters that are off; placeholders
            // the SQL does not reference are simply unused. A null receipt becomes "%%", but then
            // no LIKE clause is added.
            return Shared.DataContext.ExecuteQuery<RPTTransaction>(sql, from, to, typeId, transactorId, staffId, posId, "%" + receipt + "%").ToList();
        }

        public static List<TaxedTransaction> GetTaxedTransactions(DateTime from, DateTime to, int typeId, int transactorId, int staffId, int posId, int paymentId, string receipt)
        {
            // The subquery's "JournalId > 0" gives the filter's leading AND a condition to follow.
            // A taxed row is kept only when its journal passes the same filters in
            // RPTTransactions; the date range here is tested on EnteredOn.
            var sql = "SELECT * FROM TaxedTransactions WHERE (EnteredOn BETWEEN {0} AND {1}) "
                + "AND JournalId IN (SELECT JournalId FROM RPTTransactions WHERE JournalId > 0 " + GetTransactionFilter(typeId, transactorId, staffId, posId, paymentId, receipt) + ") ORDER BY EnteredOn";
            return Shared.DataContext.ExecuteQuery<TaxedTransaction>(sql, from, to, typeId, transactorId, staffId, posId, "%" + receipt + "%").ToList();
        }

        /// <summary>
        /// The transactions of the range totalled by type, point of sale, transactor or staff
        /// (GetTransactionSummaryKeys).
        /// </summary>
        public static List<TranxSummary> GetTransactionSummary(DateTime from, DateTime to, TransactionSummaryKeys key)
        {
            string column;
            switch (key)
            {
                case TransactionSummaryKeys.Outlet: column = "PointOfSale"; break;
                case TransactionSummaryKeys.Transactor: column = "Transactor"; break;
                case TransactionSummaryKeys.Staff: column = "Staff"; break;
                // Any key other than the three above, Type included, groups by transaction type.
                // column only ever holds one of these fixed names, so no caller text reaches the
                // SQL.
                default: column = "Type"; break;
            }
            // In the interpolated string the doubled braces {{0}} and {{1}} come out as {0} and
            // {1}, the ExecuteQuery placeholders for from and to. ROW_NUMBER gives each grouped
            // row a distinct int id.
            var sql = $"SELECT CAST(ROW_NUMBER() OVER (ORDER BY {column}) AS INT) AS TranxSummaryId, {column} AS Description, SUM(Amount) AS Amount, SUM(Cash) AS Cash, " +
                "SUM(CashPayment) AS CashPayment, SUM(ChequePayment) AS ChequePayment, SUM(CardPayment) AS CardPayment, SUM(CreditPayment) AS CreditPayment, " +
                $"SUM(BankPayment) AS BankPayment, SUM(WebPayment) AS WebPayment FROM RPTTransactions WHERE (Date BETWEEN {{0}} AND {{1}}) GROUP BY {column}";
            return Shared.DataContext.ExecuteQuery<TranxSummary>(sql, from, to).ToList();
        }

        /// <summary>
        /// Payments of the range (vw_Payments) totalled by payment type.
        /// </summary>
        public static List<PaymentSummary> GetPaymentSummary(DateTime from, DateTime to)
        {
            // from is cut to midnight and the end bound is the last second of to's day. For
            // example, to = 5 Mar 14:00 gives 5 Mar 23:59:59, so the whole last day counts.
            return Shared.DataContext.ExecuteQuery<PaymentSummary>(
                "SELECT CAST(ROW_NUMBER() OVER (ORDER BY Type) AS INT) AS PaymentSummaryId, Type, SUM(Amount) AS Amount FROM vw_Payments " +
                "WHERE (Date BETWEEN {0} AND {1}) GROUP BY Type", from.Date, to.Date.AddDays(1).AddSeconds(-1)).ToList();
        }

        /// <summary>
        /// Expenses of the range (vw_Expenses, dated as GetExpenses does) totalled by item.
        /// </summary>
        public static List<ExpenseSummary> GetExpenseSummary(DateTime from, DateTime to)
        {
            // A row counts when either its Date or its EnteredOn falls in the range. Bounds are
            // set as in GetPaymentSummary.
            return Shared.DataContext.ExecuteQuery<ExpenseSummary>(
                "SELECT CAST(ROW_NUMBER() OVER (ORDER BY Description) AS INT) AS ExpenseSummaryId, Description, SUM(Quantity) AS Quantity, SUM(Amount) AS Amount, AVG(Cost) AS AverageCost " +
                "FROM vw_Expenses WHERE ((Date BETWEEN {0} AND {1}) OR (EnteredOn BETWEEN {0} AND {1})) GROUP BY Description",
                from.Date, to.Date.AddDays(1).AddSeconds(-1)).ToList();
        }

        /// <summary>
        /// The sales lines (vw_Sales) of the transactions made from presales (vw_PresaleTransactions),
        /// with their preseller, filtered as GetAllSales.
        /// </summary>
        public static List<Presale> GetPresales(DateTime from, DateTime to, SalesFilterList filterMode, List<int> filterIds, int staffId, int transactorId, int pointOfSaleId, int storeId)
        {
            // TOP (1) keeps a single preseller when a journal has several presale rows.
            var sql = new StringBuilder("SELECT CAST(ROW_NUMBER() OVER (ORDER BY EnteredOn) AS INT) AS PresaleId, *, " +
                "(SELECT TOP (1) Preseller FROM vw_PresaleTransactions WHERE vw_PresaleTransactions.JournalId = vw_Sales.JournalId) AS Preseller " +
                "FROM vw_Sales WHERE (EnteredOn BETWEEN {0} AND {1}) AND JournalId IN (SELECT JournalId FROM vw_PresaleTransactions) ");
            // This expression is the ItemId for product lines (ItemTypeId 0) and NULL for any
            // other line.
            sql.Append(GetSalesFilterListQuery(filterMode, filterIds, "CASE ItemTypeId WHEN 0 THEN ItemId END"));
            if (staffId >= 0) sql.Append("AND StaffId = {2} ");
            if (transactorId >= 0) sql.Append("AND TransactorId = {3} ");
            if (pointOfSaleId >= 0) sql.Append("AND PointOfSaleId = {4} ");
            if (storeId >= 0) sql.Append("AND StoreId = {5} ");
            sql.Append("ORDER BY EnteredOn");
            // {2} to {5} are staffId, transactorId, pointOfSaleId and storeId, in that order. A
            // negative value leaves its clause out.
            return Shared.DataContext.ExecuteQuery<Presale>(sql.ToString(), from, to, staffId, transactorId, pointOfSaleId, storeId).ToList();
        }

        /// <summary>
        /// The sales made from presales (GetPresales) in the range totalled by preseller, in the
        /// columns of GetSalesSummary.
        /// </summary>
        public static List<SalesSummary> GetPresaleSummary(DateTime from, DateTime to)
        {
            return Shared.DataContext.ExecuteQuery<SalesSummary>(
                "SELECT CAST(ROW_NUMBER() OVER (ORDER BY P.Preseller) AS INT) AS Id, P.Preseller AS Description, SUM(S.Quantity) AS Quantity, SUM(S.Gross) AS Gross, SUM(S.Discount) AS Discount, " +
                "SUM(S.Net) AS Net, SUM(S.TotalCost) AS TotalCost, SUM(S.Profit) AS Profit, MIN(S.EnteredOn) AS StartDate, MAX(S.EnteredOn) AS EndDate " +
                "FROM vw_Sales AS S INNER JOIN vw_PresaleTransactions AS P ON S.JournalId = P.JournalId " +
                "WHERE (S.EnteredOn BETWEEN {0} AND {1}) GROUP BY P.Preseller", from.Date, to.Date.AddDays(1).AddSeconds(-1)).ToList();
        }

        /// <summary>
        /// Products ranked by net sales over vw_Sales' product lines (ItemTypeId 0), with the product and transaction filters of
        /// GetAllSales.
        /// </summary>
        public static List<ProductRanking> GetProductRanking(DateTime from, DateTime to, SalesFilterList by, List<int> items, int storeId, SalesTranx salesTranx)
        {
            // Grouping is by ItemId only, so MAX picks one Description, Category and Manufacturer
            // per product. ROW_NUMBER ordered by SUM(Net) DESC gives rank 1 to the highest net
            // sales.
            var sql = new StringBuilder("SELECT CAST(ROW_NUMBER() OVER (ORDER BY SUM(Net) DESC) AS INT) AS ProductRankingId, MAX(Description) AS Description, MAX(Category) AS Category, " +
                "MAX(Manufacturer) AS Manufacturer, SUM(Quantity) AS Quantity, SUM(Gross) AS Gross, SUM(Discount) AS Discount, SUM(Net) AS Net, " +
                "SUM(TotalCost) AS TotalCost, SUM(Profit) AS Profit " +
                "FROM vw_Sales WHERE (EnteredOn BETWEEN {0} AND {1}) AND ItemTypeId = 0 ");
            sql.Append(GetSalesFilterListQuery(by, items, "ItemId"));
            sql.Append(GetSalesTranxFilter(salesTranx));
            if (storeId >= 0) sql.Append("AND StoreId = {2} ");
            sql.Append("GROUP BY ItemId ORDER BY SUM(Net) DESC");
            // storeId is placeholder {2}; it is passed even when its clause is left out.
            return Shared.DataContext.ExecuteQuery<ProductRanking>(sql.ToString(), from, to, storeId).ToList();
        }
    }
}
