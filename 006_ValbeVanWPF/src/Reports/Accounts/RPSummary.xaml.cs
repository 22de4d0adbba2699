/*
 * Lists a receivable and payable summary for a date range, a summary key and an account chosen in
 * a filter dialog, with sortable columns, a totals line, printing and Excel export. Each
 * assignment to Models rebinds the list and rebuilds the totals text, so filtering and column
 * sorting both keep the totals matched to the rows. The dialog's choices are stored in fields, so
 * the next filter reopens with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for RPSummary.xaml
    /// </summary>
    public partial class RPSummary : UserControl
    {
        protected List<Entities.RPSummary> Models
        {
            get { return (List<Entities.RPSummary>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                // Totals are summed over the whole assigned list; credits of 10.50 and 4.50 give
                // "Total Credit: 15.00". The sums need a non-null list, which is why the header
                // click returns early when no rows are loaded.
                txtTotals.Text =  string.Format("Total Credit: {0:N2}  ", value.Sum(x => x.Credit));
                txtTotals.Text += string.Format("Total Debit: {0:N2}  ", value.Sum(x => x.Debit));
                txtTotals.Text += string.Format("Total Receivable: {0:N2}  ", value.Sum(x => x.Receivable));
                txtTotals.Text += string.Format("Total Payable: {0:N2}  ", value.Sum(x => x.Payable));
                txtTotals.Text += string.Format("Records: {0:N0}", value.Count());
            }
        }

        /// <summary>
        /// Selected indexes in the dialog's account and key combo boxes, restored on the next
        /// filter; the key box starts at index 2.
        /// </summary>
        int acc = 0, type = 2;
        RPSummaryKeys key;
        ListItem keyitem;
        ValbeVan.Common.Enums.Accounts account;
        System.DateTime from = System.DateTime.Now;
        System.DateTime to = System.DateTime.Now;

        public RPSummary()
        {
            InitializeComponent();
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var f = new RPSummaryFilter();
                f.cmbType.ItemsSource = Report.GetRPSummaryKeys();
                f.cmbAccount.ItemsSource = Report.GetRPAccounts();
                f.txtFrom.SelectedDate = from;
                f.txtTo.SelectedDate = to;
                f.cmbType.SelectedIndex = type;
                f.cmbAccount.SelectedIndex = acc;
                f.ShowDialog();
                if (f.DialogResult.Value)
                {
                    // The wait cursor covers the report query; it is reset after the try/catch, so
                    // it is restored even when an exception has been shown by App.Alert.
                    Cursor = Cursors.Wait;
                    from = f.txtFrom.SelectedDate.Value;
                    to = f.txtTo.SelectedDate.Value;
                    type = f.cmbType.SelectedIndex;
                    acc = f.cmbAccount.SelectedIndex;
                    keyitem = (ListItem)f.cmbType.SelectedItem;
                    // Both combo items' Ids are cast to enums; the key item itself is what the
                    // query receives.
                    key = (RPSummaryKeys)keyitem.Id;
                    account = (ValbeVan.Common.Enums.Accounts)((ListItem)f.cmbAccount.SelectedItem).Id;
                    Models = Report.GetRPSummary(from, to, keyitem, account);
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The last sorted column path and direction, passed by ref so OrderGridView can update
        /// them between header clicks.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                var mode = Convert.ToInt16(((MenuItem)sender).Uid);
                var filter = string.Format("{0:dd MMM yyy} to {1:dd MMM yyy}", from, to);
                // The Excel mode exports the raw rows with the range text; every other mode prints
                // mapped ReportData in portrait on A4.
                if (mode == (int)PrintMode.ExportToExcel) { Common.ExportToExcel(Models, filter); }
                else { Common.Print("RPSummary", Models.Select(x => new ReportData() { Description = x.Description, Credit = x.Credit, Debit = x.Debit, Balance = x.Balance, Payable = x.Payable,
                    Receivable = x.Receivable, Filter = filter }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Portrait, PrintSize.A4); }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps 108 pixels above the list, with the height clamped at zero.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
