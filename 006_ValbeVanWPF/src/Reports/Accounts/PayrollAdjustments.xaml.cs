using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.WPF.Reports.Staffs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for PayrollAdjustments.xaml
    /// </summary>
    public partial class PayrollAdjustments : UserControl
    {
        #region Fields
        readonly string _title = "Bonuses and Deductions";
        int staff;
        /// <summary>
        /// Starts on the first day of the current month; the format string rebuilds the date as day
        /// 01, e.g. 01/Mar/2024, then parses it back in the current culture.
        /// </summary>
        DateTime from = Convert.ToDateTime(string.Format("{0:01/MMM/yyy}", DateTime.Now)), to = DateTime.Now;
        string _path = string.Empty;
        bool _descending;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PayrollAdjustments"/> class.
        /// </summary>
        public PayrollAdjustments()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        protected List<PayrollAdjustmentView> Models
        {
            // Reads the list back from the ListView, so it is null before the first successful
            // filter.
            get { return (List<PayrollAdjustmentView>)lst.ItemsSource;}
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                // Totals are summed over all records passed in; an empty list shows 0.00 for each
                // and 0 records.
                txSummary.Text = string.Format("Total Credit: {0:N2}  ", value.Sum(x => x.Credit));
                txSummary.Text += string.Format("Total Debit: {0:N2}  ", value.Sum(x => x.Debit));
                txSummary.Text += string.Format("Balance: {0:N2}  ", value.Sum(x => x.Balance));
                txSummary.Text += string.Format("Records: {0:N0}", value.Count);
            }
        }
        #endregion

        #region Methods
        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Sorting needs Models loaded; before the first filter there is nothing to sort.
            if (Models == null)
                return;
            Models = Common.OrderGridView<PayrollAdjustmentView>(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        /// <summary>
        /// Handles the Click event of the miFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                StaffDateRangeFilter dialog = new StaffDateRangeFilter("Bonuses and Deductions Filter");

                dialog.cmbStaff.ItemsSource = Repository.Report.GetStaffs(false);
                dialog.txtFrom.SelectedDate = from;
                dialog.txtTo.SelectedDate = to;
                // The staff index is kept between openings so the dialog reopens on the last
                // choice.
                dialog.cmbStaff.SelectedIndex = staff;

                //Show Dialog
                dialog.ShowDialog();

                if (dialog.DialogResult.Value)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    // Both dates must be set in the dialog; an empty date makes Value throw and
                    // the catch shows the message.
                    to = dialog.txtTo.SelectedDate.Value;
                    staff = dialog.cmbStaff.SelectedIndex;

                    ListItem item = (ListItem)dialog.cmbStaff.SelectedItem;

                    Cursor = Cursors.Wait;

                    List<PayrollAdjustmentView> records = Repository.Report.GetPayrollAdjustments(from, to, item.Id);

                    txTitle.Text = Shared.GetReportTitle(_title + " for " + item.Description, from, to);

                    // An Id above 0 means one staff member is chosen, so the Staff column is
                    // hidden by width 0; otherwise it shows at 170.
                    colStaff.Width = item.Id > 0 ? 0 : 170;

                    Models = records;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

            // Runs after the catch too, so the wait cursor is always reset.
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Handles the Click event of the miPrint control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void Print(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the SizeChanged event of the this control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.SizeChangedEventArgs"/> instance containing the event data.</param>
        void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 108 pixels for the title and buttons above the list.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
        #endregion
    }
}
