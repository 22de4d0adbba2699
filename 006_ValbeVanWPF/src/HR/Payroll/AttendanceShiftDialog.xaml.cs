/*
 * Shows one TimeBox per weekday for each shift the caller selected and gathers the entered times
 * into the group's schedules. The constructors fill stkWrp in shift order: morning, afternoon,
 * then night, each running Sunday to Saturday. Every box is preloaded from the given schedules.
 * After Submit closes the dialog with true, the caller reads Model to get the group with the new
 * schedules appended.
 */
namespace ValbeVan.WPF.HR.Payroll
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using ValbeVan.WPF.Customs;
    using ValbeVan.Common.Enums;
    using ValbeVan.Entities;
    using FirstFloor.ModernUI.Windows.Controls;
    using ValbeVan.Common.Extensions;

    public partial class AttendanceShiftDialog
    {
        private readonly AttendanceGroup _group;
        private readonly IEnumerable<AttendanceSchedule> _schedules;

        /// <summary>
        /// Used when a group has no saved schedules yet, so every box starts at 00:00.
        /// </summary>
        public AttendanceShiftDialog(AttendanceGroup group, bool morningShift, bool afternoonShift, bool nightShift)
            : this(group, morningShift, afternoonShift, nightShift, new List<AttendanceSchedule>())
        {
        }

        public AttendanceShiftDialog(AttendanceGroup group, bool morningShift, bool afternoonShift, bool nightShift, IEnumerable<AttendanceSchedule> schedules)
        {
            InitializeComponent();
            Buttons = new[]
                      {
                          new Button
                              {
                                  Content = "Submit",
                                  IsDefault = true
                              },
                          CancelButton
                      };
            // ReSharper disable once PossibleNullReferenceException
            Buttons.First().Click += Submit_Click;
            _group = group;
            _schedules = schedules;
            if (morningShift)
                for (var i = 0; i <= 6; i++)
                {
                    // i from 0 to 6 maps to Sunday through Saturday, giving seven boxes labelled
                    // like "Monday Morning".
                    var weekday = (DayOfWeek)i;
                    stkWrp.Children.Add(new TimeBox(Shifts.Morning, weekday, $"{weekday} {Shifts.Morning}", GetTimeIn(weekday, Shifts.Morning), GetTimeOut(weekday, Shifts.Morning)));
                }
            if (afternoonShift)
                for (var i = 0; i <= 6; i++)
                {
                    var weekday = (DayOfWeek)i;
                    stkWrp.Children.Add(new TimeBox(Shifts.Afternoon, weekday, $"{weekday} {Shifts.Afternoon}", GetTimeIn(weekday, Shifts.Afternoon), GetTimeOut(weekday, Shifts.Afternoon)));
                }
            if (nightShift)
                for (var i = 0; i <= 6; i++)
                {
                    var weekday = (DayOfWeek)i;
                    // The night label uses the enum's GetName extension rather than the plain enum
                    // name used for the other two shifts.
                    stkWrp.Children.Add(new TimeBox(Shifts.Night, weekday, $"{weekday} {Shifts.Night.GetName()}", GetTimeIn(weekday, Shifts.Night), GetTimeOut(weekday, Shifts.Night)));
                }
        }

        public AttendanceGroup Model
        {
            get
            {
                // Each read appends one schedule per box to the group's collection; a box whose
                // Model throws is skipped without notice.
                foreach (TimeBox box in stkWrp.Children)
                    try
                    {
                        _group.AttendanceSchedules.Add(box.Model);
                    }
                    //ReSharper disable once EmptyGeneralCatchClause
                    catch { }
                return _group;
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Submit performs no checks here; the time values are only collected when the
                // caller reads Model.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private TimeSpan GetTimeIn(DayOfWeek day, Shifts shift)
        {
            // Matches on weekday and shift ids. When several schedules match, the first one's time
            // is used, and with no match the box starts at midnight.
            if (_schedules.Any(x => x.WeedDayId == (int)day && x.ShiftId == (int)shift))
                return _schedules.First(x => x.WeedDayId == (int)day && x.ShiftId == (int)shift).TimeIn;
            return new TimeSpan(0, 0, 0);
        }

        private TimeSpan GetTimeOut(DayOfWeek day, Shifts shift)
        {
            if (_schedules.Any(x => x.WeedDayId == (int)day && x.ShiftId == (int)shift))
                return _schedules.First(x => x.WeedDayId == (int)day && x.ShiftId == (int)shift).TimeOut;
            return new TimeSpan(0, 0, 0);
        }
    }
}
