/*
 * Report view that lists transactor account summaries. Filter opens LedgerSummaryFilter filled
 * with the last type index and search text; on Submit it saves both, loads the summary from the
 * repository sorted by full name, and assigns it to Models. The Models setter rebinds the list and
 * rebuilds the totals line. Print maps the current Models into ReportData rows, each carrying the
 * filter text. The type and filter fields are the only state kept between calls, and Models stays
 * unset until a filter has been submitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for LedgerSummary.xaml
    /// </summary>
    public partial class LedgerSummary : UserControl
    {
        /// <summary>
        /// Combo index saved between filter dialogs and cast to LedgerSummaryType for the query, so
        /// the combo's item order must follow that enum's values.
        /// </summary>
        int type = 0;
        string filter = "";
        
        public LedgerSummary()
        {
            InitializeComponent();
        }

        protected IEnumerable<TransactorAccount> Models
        {
            get { return (IEnumerable<TransactorAccount>)lst.ItemsSource; }
            set
            {
                // Clearing ItemsSource first makes the list rebind even when the same collection
                // is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                // Each Sum and the Count enumerate value separately, so Filter passes a
                // materialized list rather than a query that would run five times.
                txtTotals.Text = String.Format("Total Credit: {0:N2}  ",value.Sum(x => x.TotalCredit));
                txtTotals.Text += String.Format("Total Debit: {0:N2}  ", value.Sum(x => x.TotalDebit));
                txtTotals.Text += String.Format("Total Receivable: {0:N2}  ", value.Sum(x => x.Receivable));
                txtTotals.Text += String.Format("Total Payable: {0:N2}  ", value.Sum(x => x.Payable));
                txtTotals.Text += String.Format("Records: {0:N0}", value.Count());
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                LedgerSummaryFilter diag = new LedgerSummaryFilter()
                {
                    cmbType = {SelectedIndex = type},
                    txtSearch = {Text = filter}
                };
                diag.ShowDialog();
                if (diag.DialogResult.Value)
                {
                    type = diag.cmbType.SelectedIndex;
                    filter = diag.txtSearch.Text;
                    Models = Repository.Report.GetAccountSummary((LedgerSummaryType)type, filter).OrderBy(x => x.FullName).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked menu item's Uid string is parsed as a number and cast to PrintMode,
                // so each print menu item picks its output mode through its Uid.
                Common.Print("LedgerSummary", Models.Select(x => new ReportData
                {
                    FullName = x.FullName,
                    MobileNo = x.MobileNo,
                    EmailAddress = x.EmailAddress,
                    Credit = x.TotalCredit,
                    Debit = x.TotalDebit,
                    Receivable = x.Receivable,
                    Payable = x.Payable,
                    Filter = filter
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list 108 units shorter than the control, clamped at zero so a small
            // control never produces a negative Height.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
