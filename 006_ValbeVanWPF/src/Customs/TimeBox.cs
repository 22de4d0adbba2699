using System;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Customs
{
    /// <summary>
    /// Time in (and, for a shift, time out) as hh:mm text. Made with a shift and weekday it
    /// gives the attendance schedule for them.
    /// </summary>
    public class TimeBox : WrapPanel
    {
        private readonly TextBox _timeIn = new TextBox { Width = 80, Text = "00:00" };
        private readonly TextBox _timeOut = new TextBox { Width = 80, Text = "00:00" };
        private readonly Shifts _shift;
        private readonly DayOfWeek _weekday;

        public TimeBox()
        {
            Children.Add(_timeIn);
        }

        public TimeBox(Shifts shift, DayOfWeek weekday, string label, TimeSpan timeIn, TimeSpan timeOut)
        {
            _shift = shift;
            _weekday = weekday;
            _timeIn.Text = timeIn.ToString(@"hh\:mm");
            _timeOut.Text = timeOut.ToString(@"hh\:mm");
            Margin = new Thickness(0, 0, 0, 5);
            Children.Add(new Label { Content = label, Width = 150 });
            Children.Add(_timeIn);
            Children.Add(_timeOut);
        }

        public TimeSpan? TimeIn => TimeSpan.TryParse(_timeIn.Text, out var time) ? time : (TimeSpan?)null;

        public TimeSpan? TimeOut => TimeSpan.TryParse(_timeOut.Text, out var time) ? time : (TimeSpan?)null;

        /// <summary>
        /// Throws when a time is not valid.
        /// </summary>
        public AttendanceSchedule Model => new AttendanceSchedule
        {
            ShiftId = (int)_shift,
            WeedDayId = (int)_weekday,
            TimeIn = TimeSpan.Parse(_timeIn.Text),
            TimeOut = TimeSpan.Parse(_timeOut.Text)
        };
    }
}
