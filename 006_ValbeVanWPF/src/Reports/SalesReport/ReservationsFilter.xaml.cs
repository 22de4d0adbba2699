using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.SalesReport
{
    /// <summary>
    /// Interaction logic for ReservationsFilter.xaml
    /// </summary>
    public partial class ReservationsFilter : ModernDialog
    {
        public ReservationsFilter()
        {
            InitializeComponent();

            // Staff without the ManageReportRangeLimit role, when a positive ReportLimit is set,
            // cannot pick a start date on or before ReportLimit days ago. For example, a limit of
            // 30 blacks out every date up to 30 days back.
            if (!App.CurrentUser.HasRole(ValbeVan.Common.Enums.Roles.ManageReportRangeLimit) && App.Config.ReportLimit > 0)
            {
                var unlimit = Shared.Now.AddDays(-1 * App.Config.ReportLimit);
                // The 100-year lower bound acts as an open start, so all older dates are blocked
                // too.
                var dateLimit = new CalendarDateRange(unlimit.AddYears(-100), unlimit);
                txtFrom.BlackoutDates.Add(dateLimit);
            }

            // add our own buttons
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };

            // add eventhandler to our own ok button
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// These getters cast the combo's current selection, so callers read whatever is selected
        /// when the dialog closes.
        /// </summary>
        public ListItem Room
        {
            get { return (ListItem)cmbRoom.SelectedItem; }
        }

        public ListItem Guest
        {
            get { return (ListItem)cmbGuest.SelectedItem; }
        }

        public ListItem Staff
        {
            get { return (ListItem)cmbStaff.SelectedItem; }
        }

        public ListItem POS
        {
            get { return (ListItem)cmbPOS.SelectedItem; }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // handle submit

            try
            {
                // Only checks that both dates are filled in. Blacked-out dates are already refused
                // by the picker itself.
                if (string.IsNullOrEmpty(txtFrom.Text))
                    throw new System.InvalidOperationException("Please enter a start date");

                if (string.IsNullOrEmpty(txtTo.Text))
                    throw new System.InvalidOperationException("Please enter an end date");

                // close modal when everything is fine
                DialogResult = true;
            }
            catch (System.Exception ex)
            {
                // On a validation error, DialogResult stays unset, so the dialog remains open for
                // correction.
                App.Alert(ex.Message);
            }
        }
    }
}
