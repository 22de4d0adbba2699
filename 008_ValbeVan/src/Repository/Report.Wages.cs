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
        /// The wages of one payroll, totalled from their WageItems by premium (WagePremiums): basic
        /// and miscellaneous allowances, tax (Payee) and pension deductions, the rest as other
        /// allowances and deductions. Without the miscellaneous allowances their amount is taken
        /// off the allowance total and the net pay.
        /// </summary>
        public static List<WageView> GetWages(int payrollId, bool includeMisc)
        {
            var list = Shared.DataContext.ExecuteQuery<WageView>(
                "SELECT W.WageId, S.FullName, PS.AccountNo, PS.BankId, B.Code AS BankCode, P.ValueDate, " +
                "SUM(CASE WHEN WP.PremiumId = {1} THEN I.Credit ELSE 0 END) AS BasicAllowance, " +
                "SUM(CASE WHEN WP.PremiumId = {2} THEN I.Credit ELSE 0 END) AS MiscAllowance, " +
                "SUM(CASE WHEN WP.PremiumId IS NULL OR WP.PremiumId NOT IN ({1}, {2}) THEN I.Credit ELSE 0 END) AS OtherAllowance, " +
                "SUM(CASE WHEN WP.PremiumId = {3} THEN I.Debit ELSE 0 END) AS Payee, " +
                "SUM(CASE WHEN WP.PremiumId = {4} THEN I.Debit ELSE 0 END) AS Pension, " +
                "SUM(CASE WHEN WP.PremiumId IS NULL OR WP.PremiumId NOT IN ({3}, {4}) THEN I.Debit ELSE 0 END) AS OtherDeductions, " +
                "SUM(I.Credit) AS TotalAllowance, SUM(I.Debit) AS TotalDeduction, SUM(I.Credit - I.Debit) AS Total " +
                "FROM Wages AS W INNER JOIN Payrolls AS P ON W.PayrollId = P.PayrollId " +
                "INNER JOIN PayrollStaffs AS PS ON W.StaffId = PS.StaffId INNER JOIN vw_Staffs AS S ON W.StaffId = S.StaffId " +
                "LEFT OUTER JOIN PayrollBanks AS B ON PS.BankId = B.BankId " +
                "INNER JOIN WageItems AS I ON W.WageId = I.WageId LEFT OUTER JOIN WagePremiums AS WP ON I.ItemId = WP.ItemId " +
                "WHERE W.PayrollId = {0} GROUP BY W.WageId, S.FullName, PS.AccountNo, PS.BankId, B.Code, P.ValueDate ORDER BY S.FullName",
                payrollId, (int)Premiums.BasicAllowance, (int)Premiums.MiscAllowances, (int)Premiums.TaxDeduction, (int)Premiums.PensionDeduction).ToList();
            if (!includeMisc)
            {
                foreach (var wage in list)
                {
                    wage.TotalAllowance -= wage.MiscAllowance;
                    wage.Total -= wage.MiscAllowance;
                }
            }
            return list;
        }

        /// <summary>
        /// The lines of one wage (WageItems) with the staff's name and bank account; without the
        /// miscellaneous allowances the lines under that premium are left out.
        /// </summary>
        public static List<WageItemView> GetWageItems(int wageId, bool includeMisc)
        {
            return Shared.DataContext.ExecuteQuery<WageItemView>(
                "SELECT PS.AccountNo, PS.BankId, I.Credit, I.Debit, S.FullName, I.Remarks, I.ValueDate " +
                "FROM WageItems AS I INNER JOIN Wages AS W ON I.WageId = W.WageId " +
                "INNER JOIN PayrollStaffs AS PS ON W.StaffId = PS.StaffId INNER JOIN vw_Staffs AS S ON W.StaffId = S.StaffId " +
                "WHERE I.WageId = {0} " + (includeMisc ? "" : "AND I.ItemId NOT IN (SELECT ItemId FROM WagePremiums WHERE PremiumId = {1}) ") +
                "ORDER BY I.ItemId", wageId, (int)Premiums.MiscAllowances).ToList();
        }

        /// <summary>
        /// Payroll banks for a bank combo; Id -1 stands for all banks.
        /// </summary>
        public static List<ListItem> GetBanks()
        {
            var banks = Shared.DataContext.PayrollBanks.Select(x => new ListItem { Id = x.BankId, Description = x.Name, Key = x.Code })
                .OrderBy(x => x.Description).ToList();
            banks.Insert(0, new ListItem { Id = -1, Description = "All Banks", Key = string.Empty });
            return banks;
        }

        /// <summary>
        /// Free-day (leave) entries (FreeDays) entered in the range, with the staff details of
        /// vw_Staffs; Balance is the entry's credit less its debit. A staff id of 0 or less lists
        /// every staff member.
        /// </summary>
        public static List<ValbeVan.Data.FreeDayView> GetLeaveAllowance(DateTime from, DateTime to, int staffId)
        {
            var sql = "SELECT F.Id, F.Description, F.Credit, F.Debit, F.Credit - F.Debit AS Balance, F.IsSpecific, F.ExpiryDate, F.EnteredOn, F.EnteredBy, " +
                "S.StaffId, S.FullName, S.Username, S.QualificationId, S.Qualification, S.DesignationId, S.Designation, S.ResumedOn, S.YearsSpent, " +
                "S.NotifiedYears, S.YearsLeft, S.AttendanceId, S.TaxNumber, S.Active, S.Disengaged, S.DisengagementRemarks, S.Tags " +
                "FROM FreeDays AS F INNER JOIN vw_Staffs AS S ON F.StaffId = S.StaffId " +
                "WHERE (F.EnteredOn BETWEEN {0} AND {1}) " + (staffId > 0 ? "AND F.StaffId = {2} " : "") + "ORDER BY S.FullName";
            return Shared.DataContext.ExecuteQuery<ValbeVan.Data.FreeDayView>(sql, from.Date, to.Date.AddDays(1).AddSeconds(-1), staffId).ToList();
        }
    }
}
