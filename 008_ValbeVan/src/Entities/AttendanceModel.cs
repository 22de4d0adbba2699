/*
 * Holds one person's attendance for a day and works out durations, lateness, overtime and display
 * strings from the expected and actual times. The three-argument constructor records an absence;
 * the six-argument one chains to it, then overwrites the times from the schedule and the clock-in
 * and clock-out and marks the person present. Every figure is computed on each read, so changing a
 * time property changes all the derived values.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using ValbeVan.Common.Extensions;

namespace ValbeVan.Entities
{
    public class AttendanceModel
    {
        /// <summary>
        /// An absence: both expected times are midnight of the date and the actual times stay at
        /// their default, so every duration comes out as zero.
        /// </summary>
        public AttendanceModel(DateTime currentdate, string name, string group)
        {
            Name = name;
            Group = group;
            IsPresent = false;
            Date = currentdate;
            ExpectedResumeTime = currentdate.Date;
            ExpectedCloseTime = currentdate.Date;
        }

        /// <summary>
        /// Runs the absence constructor first and then replaces its defaults; Shift comes from the
        /// schedule, so it stays null only for absences.
        /// </summary>
        public AttendanceModel(DateTime currentdate, string name, string group, AttendanceSchedule shift, DateTime resumeTime, DateTime closinTime) : this(currentdate, name, group)
        {
            IsPresent = true;
            ExpectedResumeTime = shift.ExpectedTimeIn;
            ExpectedCloseTime = shift.ExpectedTimeOut;
            ActualResumeTime = resumeTime;
            ActualCloseTime = closinTime;
            Shift = shift.Shift;
        }

        public string Name { get; set; }
        public string Group { get; set; }
        public bool IsPresent { get; set; }
        public DateTime Date { get; set; }
        public Shifts? Shift { get; set; }
        public DateTime ExpectedResumeTime { get; set; }
        public DateTime ExpectedCloseTime { get; set; }
        public DateTime ActualResumeTime { get; set; }
        public DateTime ActualCloseTime { get; set; }
        public TimeSpan ExpectedTimeAtWork => ExpectedCloseTime.Subtract(ExpectedResumeTime);
        /// <summary>
        /// Absent records report zero even if actual times are set later.
        /// </summary>
        public TimeSpan ActualTimeAtWork =>  IsPresent ? ActualCloseTime.Subtract(ActualResumeTime) : new TimeSpan();
        public int ExpectedMinutesAtWork => (int)ExpectedTimeAtWork.TotalMinutes;
        public int ActualMinutesAtWork => (int)ActualTimeAtWork.TotalMinutes;
        /// <summary>
        /// Hours is the hours component of the span, not its total, so a span of 26 hours shows as
        /// 2hrs.
        /// </summary>
        public string ExpectedDuration => $"{ExpectedTimeAtWork.Hours}hrs {ExpectedTimeAtWork.Minutes % 60}mins";
        public string ActualDuration => IsPresent ? $"{ActualTimeAtWork.Hours}hrs {ActualTimeAtWork.Minutes % 60}mins" : "--";
        /// <summary>
        /// Only non-nightly shifts count lateness, rounding the shortfall up to whole hours:
        /// expected 480 minutes and actual 430 leave 50 minutes, which becomes 1 hour.
        /// </summary>
        public int LatenessInHours => Shift != Shifts.Nightly && ExpectedMinutesAtWork > ActualMinutesAtWork
            ? (int)Math.Ceiling((decimal)(ExpectedMinutesAtWork - ActualMinutesAtWork) / 60) : 0;

        /// <summary>
        /// Non-nightly shifts count only the excess over the expected minutes, rounded up (540
        /// actual against 480 gives 1 hour); a nightly shift counts all its actual time as
        /// overtime, so 500 minutes gives 9 hours.
        /// </summary>
        public int OvertimeInHours => Shift != Shifts.Nightly && ActualMinutesAtWork > ExpectedMinutesAtWork ? (int)Math.Ceiling((decimal)(ActualMinutesAtWork - ExpectedMinutesAtWork) / 60)
            : Shift == Shifts.Nightly ? (int)Math.Ceiling((decimal)ActualMinutesAtWork / 60) : 0;


        public string Status => !IsPresent ? "Absent" : "Present";
        public string ShiftString => Shift.HasValue ? Shift.Value.GetName() : "--";
        public string ExpectedTimeInString => IsPresent ? ExpectedResumeTime.ToString("ddd hh:mm tt") : "--";
        public string ExpectedTimeOutString => IsPresent ? ExpectedCloseTime.ToString("ddd hh:mm tt") : "--";
        public string TimeInString => IsPresent ? ActualResumeTime.ToString("ddd hh:mm tt") : "--";
        public string TimeOutString => IsPresent ? ActualCloseTime.ToString("ddd hh:mm tt") : "--";
        public string LatenessString => IsPresent ? $"{LatenessInHours} hours" : "--";
        public string OvertimeString => IsPresent ? $"{OvertimeInHours} hours" : "--";
    }
}
