/*
 * Turns a birthday filter choice into a date range and applies it three ways: in memory through
 * IsInRange, as SQL text from GetFilterSql, and as a LINQ expression from GetFilterExpression that
 * calls IsInRange. All three use GetRange with the same now and compare only month and day, by
 * moving the birthday into the range's start and end years. GetList supplies display items for a
 * picker, with None labelled by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    public class BirthdayFilterItem
    {
        public BirthdayFilterItem(BirthdayFilters filter, string description)
        {
            Filter = filter;
            Description = description;
        }

        public BirthdayFilters Filter { get; }

        public string Description { get; }

        public override string ToString() => Description;

        /// <summary>
        /// None comes first with the caller's label; ToString makes each item show its description
        /// in bound lists.
        /// </summary>
        public static List<BirthdayFilterItem> GetList(string allDescription) => new List<BirthdayFilterItem>
        {
            new BirthdayFilterItem(BirthdayFilters.None, allDescription),
            new BirthdayFilterItem(BirthdayFilters.Today, "Today"),
            new BirthdayFilterItem(BirthdayFilters.Tomorrow, "Tomorrow"),
            new BirthdayFilterItem(BirthdayFilters.ThisWeek, "This Week"),
            new BirthdayFilterItem(BirthdayFilters.NextWeek, "Next Week"),
            new BirthdayFilterItem(BirthdayFilters.ThisMonth, "This Month"),
            new BirthdayFilterItem(BirthdayFilters.NextMonth, "Next Month"),
            new BirthdayFilterItem(BirthdayFilters.Next3Days, "Next 3 Days"),
            new BirthdayFilterItem(BirthdayFilters.Next7Days, "Next 7 Days"),
            new BirthdayFilterItem(BirthdayFilters.Next30Days, "Next 30 Days")
        };

        /// <summary>
        /// Ranges are inclusive of both ends. Weeks start on Sunday because DayOfWeek counts Sunday
        /// as 0: on a Wednesday, DayOfWeek is 3, so weekStart is three days earlier and ThisWeek
        /// runs Sunday to Saturday.
        /// </summary>
        public static Tuple<DateTime, DateTime> GetRange(BirthdayFilters filter, DateTime now)
        {
            var today = now.Date;
            var weekStart = today.AddDays(-(int)today.DayOfWeek);
            var monthStart = new DateTime(today.Year, today.Month, 1);
            switch (filter)
            {
                case BirthdayFilters.Today: return Tuple.Create(today, today);
                case BirthdayFilters.Tomorrow: return Tuple.Create(today.AddDays(1), today.AddDays(1));
                case BirthdayFilters.ThisWeek: return Tuple.Create(weekStart, weekStart.AddDays(6));
                case BirthdayFilters.NextWeek: return Tuple.Create(weekStart.AddDays(7), weekStart.AddDays(13));
                // Adding a month then subtracting a day gives the month's last date, whether it
                // has 28, 29, 30 or 31 days.
                case BirthdayFilters.ThisMonth: return Tuple.Create(monthStart, monthStart.AddMonths(1).AddDays(-1));
                case BirthdayFilters.NextMonth: return Tuple.Create(monthStart.AddMonths(1), monthStart.AddMonths(2).AddDays(-1));
                // The Next N days ranges include today, so Next3Days covers four dates, today
                // through today plus 3.
                case BirthdayFilters.Next3Days: return Tuple.Create(today, today.AddDays(3));
                case BirthdayFilters.Next7Days: return Tuple.Create(today, today.AddDays(7));
                case BirthdayFilters.Next30Days: return Tuple.Create(today, today.AddDays(30));
                // None, or any value not listed, yields the widest possible DateTime range.
                default: return Tuple.Create(DateTime.MinValue.Date, DateTime.MaxValue.Date);
            }
        }

        /// <summary>
        /// The birthday is moved into the year of the range start and, for ranges that run into
        /// the next year, into that year too.
        /// </summary>
        public static bool IsInRange(DateTime? birthday, BirthdayFilters filter, DateTime now)
        {
            // None accepts every item, even one without a birthday.
            if (filter == BirthdayFilters.None) return true;
            if (!birthday.HasValue) return false;
            var range = GetRange(filter, now);
            // Distinct avoids checking one year twice. Next30Days taken on 20 December runs to 19
            // January, so a 5 January birthday fails in the start year but matches when moved into
            // the end year.
            return new[] { range.Item1.Year, range.Item2.Year }.Distinct().Any(year =>
            {
                // Clamps the day to the month's length, so a 29 February birthday becomes 28
                // February in a non-leap year.
                var day = Math.Min(birthday.Value.Day, DateTime.DaysInMonth(year, birthday.Value.Month));
                var date = new DateTime(year, birthday.Value.Month, day);
                return date >= range.Item1 && date <= range.Item2;
            });
        }

        /// <summary>
        /// Returns a fragment starting with AND, meant to be appended to an existing WHERE clause;
        /// it applies the same two-year shift as IsInRange with DATEADD on the Birthday column,
        /// writing the bounds as yyyy-MM-dd literals.
        /// </summary>
        public static string GetFilterSql(BirthdayFilters filter, DateTime now)
        {
            var range = GetRange(filter, now);
            var from = range.Item1.ToString("yyyy-MM-dd");
            var to = range.Item2.ToString("yyyy-MM-dd");
            return "AND (Birthday IS NOT NULL) AND (" +
                   $"(DATEADD(YEAR, {range.Item1.Year} - YEAR(Birthday), Birthday) BETWEEN '{from}' AND '{to}') OR " +
                   $"(DATEADD(YEAR, {range.Item2.Year} - YEAR(Birthday), Birthday) BETWEEN '{from}' AND '{to}')) ";
        }

        /// <summary>
        /// Builds x =&gt; IsInRange((DateTime?)x.Birthday, filter, now) for any T with a Birthday
        /// property; the Convert accepts both DateTime and DateTime? properties, and
        /// Expression.Property throws if T has no such property.
        /// </summary>
        public static Expression<Func<T, bool>> GetFilterExpression<T>(BirthdayFilters filter, DateTime now)
        {
            var item = Expression.Parameter(typeof(T), "x");
            var birthday = Expression.Convert(Expression.Property(item, "Birthday"), typeof(DateTime?));
            var call = Expression.Call(typeof(BirthdayFilterItem).GetMethod(nameof(IsInRange)), birthday, Expression.Constant(filter), Expression.Constant(now));
            return Expression.Lambda<Func<T, bool>>(call, item);
        }
    }
}
