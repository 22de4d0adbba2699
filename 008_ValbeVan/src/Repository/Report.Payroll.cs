using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Services;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        /// <summary>
        /// The month names of the current culture, January first; the payroll dialogs parse the
        /// chosen name back with the same culture.
        /// </summary>
        public static List<string> GetMonths()
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.MonthNames.Where(x => !string.IsNullOrEmpty(x)).ToList();
        }

        /// <summary>
        /// The years that have payrolls (a payroll id is yyyyMM) and the current year, latest first.
        /// </summary>
        public static List<string> GetYears()
        {
            var years = Shared.DataContext.ExecuteQuery<int>("SELECT DISTINCT PayrollId / 100 FROM Payrolls").ToList();
            years.Add(Shared.Now.Year);
            return years.Distinct().OrderByDescending(x => x).Select(x => x.ToString()).ToList();
        }

        /// <summary>
        /// Pension managers for a manager combo; Id -1 stands for all managers.
        /// </summary>
        public static List<ListItem> GetPensionManagers()
        {
            var managers = new Payrolls().GetPensionManagers().Select(x => new ListItem { Id = x.Id, Description = x.Name, Key = x.Code }).ToList();
            managers.Insert(0, new ListItem { Id = -1, Description = "All Pension Managers", Key = string.Empty });
            return managers;
        }

        /// <summary>
        /// The pension lines of one payroll (payrollId is yyyyMM), at the pension rates of the tax
        /// configuration; without an enabled pension section the rates are 0.
        /// </summary>
        public static IEnumerable<ValbeVan.Data.PensionWageView> GetPensionWages(int payrollId)
        {
            var pension = new TaxConfigurationService().LoadConfiguration()?.Pension;
            var enabled = pension != null && pension.Enabled;
            return Shared.DataContext.ExecuteQuery<ValbeVan.Data.PensionWageView>(GetPensionWagesQuery(), payrollId,
                enabled ? pension.EmployeeRatePercent : 0, enabled ? pension.EmployerRatePercent : 0, (int)Premiums.PensionDeduction).ToList();
        }

        public static List<ListItem> GetLocationGroups()
        {
            // The adjustments filter reads ListItems (an Id below 0 is "all", as GetLocations gives it).
            var items = new Products().GetLocationGroups().Select(x => new ListItem { Id = x.Id, Description = x.Description }).ToList();
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Location Groups" });
            return items;
        }
    }
}
