using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        /// <summary>
        /// The wages of one payroll (vw_Wages). Without the miscellaneous allowances their amount
        /// is taken off the allowance total and the net pay.
        /// </summary>
        public static List<WageView> GetWages(int payrollId, bool includeMisc)
        {
            var list = Shared.DataContext.ExecuteQuery<WageView>(
                "SELECT * FROM vw_Wages WHERE WageId IN (SELECT WageId FROM Wages WHERE PayrollId = {0}) ORDER BY FullName", payrollId).ToList();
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
        /// The lines of one wage (vw_WageItems).
        /// </summary>
        public static List<WageItemView> GetWageItems(int wageId, bool includeMisc)
        {
            return Shared.DataContext.ExecuteQuery<WageItemView>("SELECT * FROM vw_WageItems WHERE WageId = {0}", wageId).ToList();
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
        /// Free-day (leave) entries of vw_FreeDays entered in the range; a staff id of 0 or less
        /// lists every staff member.
        /// </summary>
        public static List<ValbeVan.Data.FreeDayView> GetLeaveAllowance(DateTime from, DateTime to, int staffId)
        {
            var sql = "SELECT * FROM vw_FreeDays WHERE (EnteredOn BETWEEN {0} AND {1}) " + (staffId > 0 ? "AND StaffId = {2} " : "") + "ORDER BY FullName";
            return Shared.DataContext.ExecuteQuery<ValbeVan.Data.FreeDayView>(sql, from.Date, to.Date.AddDays(1).AddSeconds(-1), staffId).ToList();
        }
    }
}
