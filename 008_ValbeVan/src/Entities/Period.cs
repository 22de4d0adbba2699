/*
 * Stores a length of time as a count plus a unit (days, weeks, months or years). Days converts to
 * and from a plain day count with fixed unit sizes. GetEndDays and GetActualDays use real calendar
 * months and years instead.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;

namespace ValbeVan.Entities
{
    public class Period
    {
        public Period()
        {
        }

        /// <summary>
        /// Goes through the Days setter, so the given count is rewritten into the largest unit that
        /// divides it exactly.
        /// </summary>
        public Period(int days)
        {
            Days = days;
        }

        public Period(int value, PeriodOptions option)
        {
            Value = value;
            Option = option;
        }

        public PeriodOptions Option { get; set; }
        public int Value { get; set; }
        const int daysInWeek = 7;
        const int daysInMonth = 30;
        const int daysInYear = 365;

        /// <summary>
        /// The getter uses fixed sizes of 7, 30 and 365 days, so 3 months reads as 90 days whatever
        /// the calendar says.
        /// </summary>
        public int Days
        {
            get
            {
                switch (Option)
                {
                    case PeriodOptions.Weeks:
                        return Value * daysInWeek;

                    case PeriodOptions.Months:
                        return Value * daysInMonth;

                    case PeriodOptions.Years:
                        return Value * daysInYear;

                    default:
                        return Value;

                }
            }
            set
            {
                // Units are tried from largest to smallest, so 730 becomes 2 Years, 210 becomes 7
                // Months rather than 30 Weeks, 14 becomes 2 Weeks, and 10 or 0 stay in Days.
                if (value >= daysInYear && value% daysInYear == 0)
                {
                    Value = value / daysInYear;
                    Option = PeriodOptions.Years;
                }
                else if (value >= daysInMonth && value% daysInMonth == 0)
                {
                    Value = value / daysInMonth;
                    Option = PeriodOptions.Months;
                }
                else if (value >= daysInWeek && value% daysInWeek == 0)
                {
                    Value = value / daysInWeek;
                    Option = PeriodOptions.Weeks;
                }
                else
                {
                    Value = value;
                    Option = PeriodOptions.Days;
                }
            }
        }

        /// <summary>
        /// Months and years are added on the calendar here, unlike the fixed 30 and 365 used by
        /// Days.
        /// </summary>
        public DateTime GetEndDays(DateTime currentDate)
        {
            switch (Option)
            {
                case PeriodOptions.Weeks:
                    return currentDate.AddDays(Value * daysInWeek);

                case PeriodOptions.Months:
                    return currentDate.AddMonths(Value);

                case PeriodOptions.Years:
                    return currentDate.AddYears(Value);

                default:
                    return currentDate.AddDays(Value);

            }
        }

        /// <summary>
        /// Can differ from Days: one month counted from the start of a 31-day month gives 31, and
        /// one year that spans a leap day gives 366.
        /// </summary>
        public int GetActualDays(DateTime currentDate)
        {
            var endDate = GetEndDays(currentDate);

            return endDate.Subtract(currentDate).Days;
        }
    }
}
