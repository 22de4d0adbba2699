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
        /// An extra WHERE condition on column (a product id) for the chosen filter; empty when no
        /// ids are given.
        /// </summary>
        public static string GetSalesFilterListQuery(SalesFilterList filterMode, List<int> filterIds, string column)
        {
            if (filterIds == null || filterIds.Count == 0)
                return string.Empty;

            var ids = string.Join(",", filterIds);
            switch (filterMode)
            {
                case SalesFilterList.Category:
                    return $" AND ({column} IN (SELECT ProductId FROM Products WHERE CategoryId IN ({ids}))) ";
                case SalesFilterList.Department:
                    return $" AND ({column} IN (SELECT ProductId FROM Products WHERE CategoryId IN (SELECT CategoryId FROM Categories WHERE DepartmentId IN ({ids})))) ";
                case SalesFilterList.Manufacturer:
                    return $" AND ({column} IN (SELECT ProductId FROM Products WHERE ManufacturerId IN ({ids}))) ";
                case SalesFilterList.Store:
                case SalesFilterList.Outlets:
                    return $" AND (StoreId IN ({ids})) ";
                case SalesFilterList.Transactor:
                    return $" AND (TransactorId IN ({ids})) ";
                default:
                    return $" AND ({column} IN ({ids})) ";
            }
        }

        /// <summary>
        /// The pension lines of one payroll: the wage's pension deduction (its WageItems under the
        /// PensionDeduction premium, as GeneratePayroll writes it) is the employee's contribution,
        /// the wage's pensionable premiums (Premiums.IsPensionable) its pensionable amount, and the
        /// employer's contribution that amount at the employer's rate. Parameters: {0} the payroll
        /// id (yyyyMM), {1} and {2} the employee's and the employer's rate in percent, {3} the
        /// PensionDeduction premium.
        /// </summary>
        public static string GetPensionWagesQuery()
        {
            return "SELECT W.WageId, W.StaffId, W.PayrollId, S.FirstName, S.LastName, S.FullName, P.ValueDate, " +
                "{1} AS EmployeeContributionPct, {2} AS EmployerContributionPct, PS.PensionManagerId, M.Code AS PensionManagerCode, M.Name AS PensionManager, " +
                "ISNULL(B.PensionableAmount, 0) AS PensionableAmount, ISNULL(B.Pension, 0) AS EmployeeContribution, " +
                "ISNULL(B.PensionableAmount, 0) * {2} / 100 AS EmployerContribution, ISNULL(B.Pension, 0) + ISNULL(B.PensionableAmount, 0) * {2} / 100 AS TotalPension " +
                "FROM Wages AS W INNER JOIN Payrolls AS P ON W.PayrollId = P.PayrollId " +
                "INNER JOIN PayrollStaffs AS PS ON W.StaffId = PS.StaffId " +
                "INNER JOIN vw_Staffs AS S ON W.StaffId = S.StaffId " +
                "LEFT OUTER JOIN PensionManagers AS M ON PS.PensionManagerId = M.Id " +
                "LEFT OUTER JOIN (SELECT I.WageId, SUM(CASE WHEN R.IsPensionable = 1 THEN I.Credit ELSE 0 END) AS PensionableAmount, " +
                "SUM(CASE WHEN WP.PremiumId = {3} THEN I.Debit ELSE 0 END) AS Pension FROM WageItems AS I " +
                "INNER JOIN WagePremiums AS WP ON I.ItemId = WP.ItemId INNER JOIN Premiums AS R ON WP.PremiumId = R.PremiumId " +
                "GROUP BY I.WageId) AS B ON W.WageId = B.WageId " +
                "WHERE W.PayrollId = {0} ORDER BY S.FullName";
        }

        /// <summary>
        /// Receivable or payable ledger entries (vw_Ledgers) totalled by the key of
        /// GetRPSummaryKeys: a fixed key (GroupId -1) by day, week, month or, for any other,
        /// transactor; a transactor tag by the tag's items. Balance is credit less debit; a
        /// negative balance is receivable, a positive one payable. Parameters: {0} and {1} the
        /// range (end excluded), {2} the account, {3} the tag id.
        /// </summary>
        public static string GetRPSummaryQuery(ListItem key)
        {
            string description, group, order = "Description", join = "", filter = "";
            if (key.GroupId != -1)
            {
                description = "MAX(CustomTagItems.Description)";
                group = "CustomTagItems.Id";
                join = "INNER JOIN TransactorTags ON vw_Ledgers.TransactorId = TransactorTags.TransactorId INNER JOIN CustomTagItems ON TransactorTags.TagItemId = CustomTagItems.Id ";
                filter = "AND CustomTagItems.TagId = {3} ";
            }
            else
            {
                switch ((RPSummaryKeys)key.Id)
                {
                    case RPSummaryKeys.Day:
                        description = "FORMAT(MIN(vw_Ledgers.Date), 'dddd dd MMMM yyyy')";
                        group = "CAST(vw_Ledgers.Date AS date)";
                        order = "MIN(vw_Ledgers.Date)";
                        break;
                    case RPSummaryKeys.Week:
                        description = "CONCAT('Week ', DATEPART(WEEK, MIN(vw_Ledgers.Date)), ' in ', DATEPART(YEAR, MIN(vw_Ledgers.Date)))";
                        group = "DATEPART(YEAR, vw_Ledgers.Date), DATEPART(WEEK, vw_Ledgers.Date)";
                        order = "MIN(vw_Ledgers.Date)";
                        break;
                    case RPSummaryKeys.Month:
                        description = "FORMAT(MIN(vw_Ledgers.Date), 'MMMM yyyy')";
                        group = "DATEPART(YEAR, vw_Ledgers.Date), DATEPART(MONTH, vw_Ledgers.Date)";
                        order = "MIN(vw_Ledgers.Date)";
                        break;
                    default:
                        description = "MAX(vw_Ledgers.Transactor)";
                        group = "vw_Ledgers.TransactorId";
                        break;
                }
            }
            return $"SELECT {description} AS Description, SUM(vw_Ledgers.Credit) AS Credit, SUM(vw_Ledgers.Debit) AS Debit, " +
                "CASE WHEN SUM(vw_Ledgers.Credit - vw_Ledgers.Debit) < 0 THEN -SUM(vw_Ledgers.Credit - vw_Ledgers.Debit) ELSE 0 END AS Receivable, " +
                "CASE WHEN SUM(vw_Ledgers.Credit - vw_Ledgers.Debit) > 0 THEN SUM(vw_Ledgers.Credit - vw_Ledgers.Debit) ELSE 0 END AS Payable, " +
                "SUM(vw_Ledgers.Credit - vw_Ledgers.Debit) AS Balance " +
                $"FROM vw_Ledgers {join}WHERE vw_Ledgers.AccountId = {{2}} AND vw_Ledgers.Date >= {{0}} AND vw_Ledgers.Date < {{1}} {filter}" +
                $"GROUP BY {group} ORDER BY {order}";
        }

        /// <summary>
        /// Sets the closing date that the closing-stock views value the stock at; the date goes in
        /// as the query's first parameter ({0}).
        /// </summary>
        public static string GetUpdateClosingCostSql(DateTime date)
        {
            return "EXEC dbo.UpdateClosingDate {0};";
        }

        /// <summary>
        /// The rows of the Streaks table decide which sales and products these reports show while
        /// the streak is on. The rule that chooses them is not written here: the streak reports stop
        /// with this exception.
        /// </summary>
        private static void UpdateStreak(StoreDataContext db, DateTime from, DateTime to, int streak)
        {
            throw new NotSupportedException("Streak reports are not available.");
        }

        private static void UpdateStreak(StoreDataContext db, int streak)
        {
            throw new NotSupportedException("Streak reports are not available.");
        }
    }
}
