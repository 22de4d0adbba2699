using System;
using ValbeVan.Common;

namespace ValbeVan.Enums
{
    /// <summary>
    ///     Represents common date range options with dynamic date calculation
    /// </summary>
    public class DateRanges : SmartEnum<DateRanges>
    {
        public enum DateRangeOption
        {
            Custom = 0,        // For user-defined date ranges
            Today = 1,         // [date] 00:00:00 to [date] 23:59:59:9999999
            Yesterday = 2,     // [date-1] 00:00:00 to [date-1] 23:59:59:9999999
            ThisWeek = 3,      // Start of week to today
            ThisMonth = 4,     // Start of month to today
            ThisQuarter = 5,   // Start of quarter to today
            ThisYear = 6,      // Start of year to today
            LastWeek = 7,      // [date-(dayofweek-1)-7] 00:00:00 to [date-(dayofweek-1)-1] 23:59:59:9999999
            LastMonth = 8,     // First to last day of previous month
            LastQuarter = 9,   // First to last day of previous quarter
            LastYear = 10,     // First to last day of previous year
            Last3Days = 11,    // [date-3] 00:00:00 to [date] 23:59:59:9999999
            Last7Days = 12,    // [date-7] 00:00:00 to [date] 23:59:59:9999999
            Last30Days = 13,   // [date-30] 00:00:00 to [date] 23:59:59:9999999
            Last90Days = 14,   // [date-90] 00:00:00 to [date] 23:59:59:9999999
            Last6Months = 15,  // [date-6months] 00:00:00 to [date] 23:59:59:9999999
            Last1Year = 16     // [date-1year] 00:00:00 to [date] 23:59:59:9999999
        }

        // Property to access the enum value
        public DateRangeOption Option { get; }

        // Static predefined date ranges
        public static readonly DateRanges Custom = new DateRanges("Custom", DateRangeOption.Custom);
        public static readonly DateRanges Today = new DateRanges("Today", DateRangeOption.Today);
        public static readonly DateRanges Yesterday = new DateRanges("Yesterday", DateRangeOption.Yesterday);
        public static readonly DateRanges ThisWeek = new DateRanges("This Week", DateRangeOption.ThisWeek);
        public static readonly DateRanges ThisMonth = new DateRanges("This Month", DateRangeOption.ThisMonth);
        public static readonly DateRanges ThisQuarter = new DateRanges("This Quarter", DateRangeOption.ThisQuarter);
        public static readonly DateRanges ThisYear = new DateRanges("This Year", DateRangeOption.ThisYear);
        public static readonly DateRanges LastWeek = new DateRanges("Last Week", DateRangeOption.LastWeek);
        public static readonly DateRanges LastMonth = new DateRanges("Last Month", DateRangeOption.LastMonth);
        public static readonly DateRanges LastQuarter = new DateRanges("Last Quarter", DateRangeOption.LastQuarter);
        public static readonly DateRanges LastYear = new DateRanges("Last Year", DateRangeOption.LastYear);
        public static readonly DateRanges Last3Days = new DateRanges("Last 3 Days", DateRangeOption.Last3Days);
        public static readonly DateRanges Last7Days = new DateRanges("Last 7 Days", DateRangeOption.Last7Days);
        public static readonly DateRanges Last30Days = new DateRanges("Last 30 Days", DateRangeOption.Last30Days);
        public static readonly DateRanges Last90Days = new DateRanges("Last 90 Days", DateRangeOption.Last90Days);
        public static readonly DateRanges Last6Months = new DateRanges("Last 6 Months", DateRangeOption.Last6Months);
        public static readonly DateRanges Last1Year = new DateRanges("Last 1 Year", DateRangeOption.Last1Year);

        // Private constructor to ensure only predefined instances
        private DateRanges(string name, DateRangeOption option) : base(name, (int)option)
        {
            Option = option;
        }

        /// <summary>
        /// Gets the dynamic date range based on the current date
        /// </summary>
        /// <returns>A tuple containing FromDate and ToDate</returns>
        public (DateTime FromDate, DateTime ToDate) GetDateRange()
        {
            return GetDateRange(DateTime.Now);
        }

        /// <summary>
        /// Gets the dynamic date range based on a specific reference date
        /// </summary>
        /// <param name="referenceDate">The date to calculate ranges from</param>
        /// <returns>A tuple containing FromDate and ToDate</returns>
        public (DateTime FromDate, DateTime ToDate) GetDateRange(DateTime referenceDate)
        {
            // Value is the int passed to the base constructor, which is always the cast
            // DateRangeOption. Casting it back is therefore exact for every predefined instance.
            var option = (DateRangeOption)Value;
            var today = referenceDate.Date;

            switch (option)
            {
                case DateRangeOption.Today:
                    // Each end bound is the last tick of its day, taken as the next midnight minus
                    // one tick. A range then covers the whole final day in an inclusive <=
                    // comparison.
                    return (today, today.AddDays(1).AddTicks(-1));

                case DateRangeOption.Yesterday:
                    var yesterday = today.AddDays(-1);
                    return (yesterday, yesterday.AddDays(1).AddTicks(-1));

                case DateRangeOption.ThisWeek:
                    // Calculate days since last Monday (Monday=0, ..., Sunday=6)
                    int daysFromMonday = ((int)today.DayOfWeek - 1 + 7) % 7;
                    var weekStart = today.AddDays(-daysFromMonday);
                    return (weekStart, today.AddDays(1).AddTicks(-1));


                case DateRangeOption.ThisMonth:
                    var monthStart = new DateTime(today.Year, today.Month, 1);
                    return (monthStart, today.AddDays(1).AddTicks(-1));

                case DateRangeOption.ThisQuarter:
                    // Months 1 to 3 give quarter 1 and months 10 to 12 give quarter 4. For May: (5
                    // - 1) / 3 + 1 = 2, so the start month is (2 - 1) * 3 + 1 = 4, which is April.
                    var currentQuarter = (today.Month - 1) / 3 + 1;
                    var quarterStartMonth = (currentQuarter - 1) * 3 + 1;
                    var quarterStart = new DateTime(today.Year, quarterStartMonth, 1);
                    return (quarterStart, today.AddDays(1).AddTicks(-1));

                case DateRangeOption.ThisYear:
                    var yearStart = new DateTime(today.Year, 1, 1);
                    return (yearStart, today.AddDays(1).AddTicks(-1));

                case DateRangeOption.LastWeek:
                    // This reaches Monday for every day except Sunday, where -0 + 1 lands on the
                    // following Monday. Stepping back 7 days fixes that. For Sunday 14 Jan: 15 Jan
                    // - 7 = 8 Jan, so last week runs from 1 Jan to 7 Jan.
                    var currentWeekStart = today.AddDays(-(int)today.DayOfWeek + 1);
                    if (today.DayOfWeek == DayOfWeek.Sunday)
                        currentWeekStart = currentWeekStart.AddDays(-7);
                    var lastWeekEnd = currentWeekStart.AddDays(-1);
                    var lastWeekStart = lastWeekEnd.AddDays(-6);
                    return (lastWeekStart, lastWeekEnd.AddDays(1).AddTicks(-1));


                case DateRangeOption.LastMonth:
                    // Despite its name, this variable holds the last day of the previous month,
                    // the day before the 1st. In January this rolls back to December of the prior
                    // year.
                    var firstDayOfLastMonth = new DateTime(today.Year, today.Month, 1).AddDays(-1);
                    var lastMonthStart = new DateTime(firstDayOfLastMonth.Year, firstDayOfLastMonth.Month, 1);
                    return (lastMonthStart, firstDayOfLastMonth.AddDays(1).AddTicks(-1));

                case DateRangeOption.LastQuarter:
                    // Despite the names, previousQuarter is the current quarter. The day before
                    // its first day falls in the previous quarter, including across a year
                    // boundary. For February: 1 Jan - 1 day = 31 Dec, start month (12 - 1) / 3 * 3
                    // + 1 = 10, so the range is 1 Oct to 31 Dec of the prior year.
                    var previousQuarter = (today.Month - 1) / 3 + 1;
                    var previousQuarterStartMonth = (previousQuarter - 1) * 3 + 1;
                    var lastQuarterStart = new DateTime(today.Year, previousQuarterStartMonth, 1).AddDays(-1);
                    var lastQuarterStartMonth = (lastQuarterStart.Month - 1) / 3 * 3 + 1;
                    var lastQuarterStartDate = new DateTime(lastQuarterStart.Year, lastQuarterStartMonth, 1);
                    return (lastQuarterStartDate, lastQuarterStart.AddDays(1).AddTicks(-1));

                case DateRangeOption.LastYear:
                    var lastYear = today.Year - 1;
                    var lastYearStart = new DateTime(lastYear, 1, 1);
                    var lastYearEnd = new DateTime(lastYear, 12, 31);
                    return (lastYearStart, lastYearEnd.AddDays(1).AddTicks(-1));

                case DateRangeOption.Last3Days:
                    // Rolling ranges count back whole days from midnight and include today. Last 3
                    // Days therefore spans four calendar days.
                    return (today.AddDays(-3), today.AddDays(1).AddTicks(-1));

                case DateRangeOption.Last7Days:
                    return (today.AddDays(-7), today.AddDays(1).AddTicks(-1));

                case DateRangeOption.Last30Days:
                    return (today.AddDays(-30), today.AddDays(1).AddTicks(-1));

                case DateRangeOption.Last90Days:
                    return (today.AddDays(-90), today.AddDays(1).AddTicks(-1));

                case DateRangeOption.Last6Months:
                    // AddMonths clamps to the month's last day, so 31 Aug gives 28 Feb or 29 Feb.
                    // AddYears moves 29 Feb to 28 Feb.
                    return (today.AddMonths(-6), today.AddDays(1).AddTicks(-1));

                case DateRangeOption.Last1Year:
                    return (today.AddYears(-1), today.AddDays(1).AddTicks(-1));

                // Special case for Custom - returns a default range that can be modified
                case DateRangeOption.Custom:
                    // MinValue to MaxValue means no limit. Callers replace it with the user's own
                    // dates.
                    return (DateTime.MinValue, DateTime.MaxValue);

                default:
                    throw new InvalidOperationException($"Unknown date range option: {option}");
            }
        }

        /// <summary>
        /// Serializes a date range to a string format: "dd-MMM-yyyy:dd-MMM-yyyy"
        /// </summary>
        /// <param name="from">Start date</param>
        /// <param name="to">End date</param>
        /// <returns>Serialized string in format "dd-MMM-yyyy:dd-MMM-yyyy"</returns>
        public static string SerializeDateRange(DateTime from, DateTime to)
        {
            // The month name and the ':' separator depend on the current culture. ParseDateRange
            // reads with the invariant culture, so a round trip only succeeds where the
            // abbreviated month names match.
            return $"{from:dd-MMM-yyyy}:{to:dd-MMM-yyyy}";
        }

        /// <summary>
        /// Parses a serialized date range string back to DateTime objects
        /// </summary>
        /// <param name="dateRangeString">String in format "dd-MMM-yyyy:dd-MMM-yyyy"</param>
        /// <returns>Tuple with FromDate and ToDate</returns>
        /// <exception cref="ArgumentException">Thrown when string format is invalid</exception>
        public static (DateTime FromDate, DateTime ToDate) ParseDateRange(string dateRangeString)
        {
            if (string.IsNullOrWhiteSpace(dateRangeString))
                throw new ArgumentException("Date range string cannot be null or empty", nameof(dateRangeString));

            // The format itself contains no ':', so a valid string splits into exactly two parts.
            var parts = dateRangeString.Split(':');
            if (parts.Length != 2)
                throw new ArgumentException("Date range string must contain exactly two parts separated by ':'. Format: 'dd-MMM-yyyy:dd-MMM-yyyy'. " + $"Received: '{dateRangeString}'", nameof(dateRangeString));

            // Parse using invariant culture to ensure consistency across locales
            if (!DateTime.TryParseExact(parts[0].Trim(), "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var fromDate))
                throw new ArgumentException("Invalid 'from' date format. Expected 'dd-MMM-yyyy', received: '" + parts[0].Trim() + "'", nameof(dateRangeString));

            if (!DateTime.TryParseExact(parts[1].Trim(), "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var toDate))
                throw new ArgumentException("Invalid 'to' date format. Expected 'dd-MMM-yyyy', received: '" + parts[1].Trim() + "'", nameof(dateRangeString));

            // Parsed dates carry no time, so a range where from and to are the same day is
            // allowed.
            if (fromDate > toDate)
                throw new ArgumentException($"'From' date ({fromDate:dd-MMM-yyyy}) cannot be after 'To' date ({toDate:dd-MMM-yyyy})", nameof(dateRangeString));

            return (fromDate, toDate);
        }

        /// <summary>
        /// Checks if this date range option is custom (user-defined)
        /// </summary>
        public bool IsCustom => Value == (int)DateRangeOption.Custom;

        /// <summary>
        /// Checks if this date range is for the current period (Today through ThisYear)
        /// </summary>
        public bool IsCurrentPeriod => Value >= (int)DateRangeOption.Today && Value <= (int)DateRangeOption.ThisYear;

        /// <summary>
        /// Checks if this date range is for the last period (LastWeek through LastYear)
        /// </summary>
        public bool IsLastPeriod => Value >= (int)DateRangeOption.LastWeek && Value <= (int)DateRangeOption.LastYear;

        /// <summary>
        /// Checks if this date range is a rolling period (Last3Days through Last1Year)
        /// </summary>
        public bool IsRollingPeriod => Value >= (int)DateRangeOption.Last3Days && Value <= (int)DateRangeOption.Last1Year;
    }
}
