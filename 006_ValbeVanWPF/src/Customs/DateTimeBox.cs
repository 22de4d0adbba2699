/*
 * Wraps a single DatePicker as the control's content. SelectedDate passes straight through, while
 * Text formats the picked date as dd-MMM-yyyy and, when set, parses text back into a date.
 */
using System;
using System.Windows.Controls;

namespace ValbeVan.WPF.Customs
{
    /// <summary>
    /// A date picker; Text is the picked date as text, empty when none is picked.
    /// </summary>
    public class DateTimeBox : UserControl
    {
        public readonly DatePicker txtDate;

        public DateTimeBox()
        {
            txtDate = new DatePicker();
            Content = txtDate;
        }

        public DateTime? SelectedDate
        {
            get { return txtDate.SelectedDate; }
            set { txtDate.SelectedDate = value; }
        }

        public string Text
        {
            get { return txtDate.SelectedDate.HasValue ? txtDate.SelectedDate.Value.ToString("dd-MMM-yyyy") : string.Empty; }
            // Text that does not parse, including an empty string, clears the selection instead of
            // throwing.
            set { txtDate.SelectedDate = DateTime.TryParse(value, out var date) ? date : (DateTime?)null; }
        }

        public void SetBlackouts(CalendarDateRange range)
        {
            // Each call adds another blackout range, and earlier ones stay.
            txtDate.BlackoutDates.Add(range);
        }
    }
}
