using ValbeVan.Entities;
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

        public static List<PensionManager> GetPensionManagers()
        {
            return new Payrolls().GetPensionManagers();
        }

        public static List<LocationGroup> GetLocationGroups()
        {
            return new Products().GetLocationGroups();
        }
    }
}
