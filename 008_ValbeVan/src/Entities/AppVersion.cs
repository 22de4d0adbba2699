/*
 * Works out a version's build date, grace date and expiry date from its version string, then
 * counts the whole days left before each one. The constructor parses the last dot-separated part
 * as a number of days after a fixed base date. It sets the grace and expiry dates as fixed offsets
 * from that build date.
 */
using System;
using System.Linq;
namespace ValbeVan.Entities
{
    public class AppVersion
    {
        public AppVersion(string version)
        {
            Description = version;
            // The last segment goes through Convert.ToInt16, so text that is not a number, or a
            // number above 32767, throws. For example, "3.1.40" dates the build 40 days after the
            // base date.
            Date = new DateTime(2014, 1, 9).AddDays(Convert.ToInt16(version.Split('.').Last()));
            Grace = Date.AddDays(245);
            Expiry = Date.AddDays(275);
        }

        public string Description { get; internal set; }
        public DateTime Date { get; internal set; }
        public DateTime Grace { get; internal set; }
        public DateTime Expiry { get; internal set; }

        public int GetDaysTillGrace(DateTime date)
        {
            if (date >= Grace)
            {
                return 0;
            }
            else
            {
                // The cast drops part-days, so 10.9 days left reports 10. Any date on or after
                // Grace reports 0 and never a negative number.
                return (int)Grace.Subtract(date).TotalDays;
            }
        }

        public int GetDaysTillExpiry(DateTime date)
        {
            if (date >= Expiry)
            {
                return 0;
            }
            else
            {
                return (int)Expiry.Subtract(date).TotalDays;
            }
        }
    }
}
