/*
 * Shows per-transactor payable account summaries for a chosen date range, with totals under the
 * list. Filter asks for the range, loads rows through Report.GetPayables and sets the title, and
 * the Models setter binds the rows and rebuilds the totals. Header clicks re-sort the bound rows
 * through Common.OrderGridView, and Print either exports them to Excel or maps them to report rows
 * for printing.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for Payables.xaml
    /// </summary>
    public partial class Payables : UserControl
    {
        /// <summary>
        /// Last confirmed range; null bounds go to the query and title unchanged, and both pre-fill
        /// the dialog the next time it opens.
        /// </summary>
        private DateTime? from;
        private DateTime? to;
        private readonly string _title = "Account Payable";
        /// <summary>
        /// Sort column and direction are passed by ref to Common.OrderGridView, so they persist
        /// between header clicks.
        /// </summary>
        string _path = String.Empty;
        bool _descending = false;

        public Payables()
        {
            InitializeComponent();
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null)
                return;
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        protected List<TransactorAccountSummary> Models
        {
            // Null until the first confirmed filter; printing or exporting before then
            // passes null along.
            get { return (List<TransactorAccountSummary>)lst.ItemsSource; }
            set
            {
                // Clearing first makes the list rebind even when the same list instance is
                // assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                // Totals are recomputed from the new rows; credits of 1200.5 and 300 show as
                // 1,500.50 under a comma-grouping culture.
                txtTotals.Text = $"Total Credit: {value.Sum(x => x.TotalCredit):N2}  ";
                txtTotals.Text += $"Total Debit: {value.Sum(x => x.TotalDebit):N2}  ";
                txtTotals.Text += $"Balance: {value.Sum(x => x.Balance):N2}  ";
                txtTotals.Text += $"Records: {value.Count:N0}";
            }
        }
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new DateRangeFilter("Payable Filter", null, null) { txtFrom = { SelectedDate = from }, txtTo = { SelectedDate = to } };
                dialog.ShowDialog();
                // Only a confirmed dialog changes the range; cancelling keeps the earlier rows and
                // title.
                if (dialog.DialogResult.Value)
                {
                    from = dialog.txtFrom.SelectedDate;
                    to = dialog.txtTo.SelectedDate;
                    Models = Report.GetPayables(from, to);
                    txTitle.Text = Shared.GetReportTitle(_title, from, to);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex);
            }
        }
        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's Uid holds a print mode number. The Excel export value takes the
                // export path, and any other value is cast to PrintMode for landscape A4 printing.
                if (Convert.ToInt16(((MenuItem)sender).Uid) == (int)PrintMode.ExportToExcel)
                {
                    Common.ExportToExcel(Models, txTitle.Text);
                }
                else
                    Common.Print("AccountSummary", Models.Select(x => new ReportData()
                    {
                        Transactor = x.Transactor,
                        Debit = x.TotalDebit,
                        Credit = x.TotalCredit,
                        Balance = x.Balance,
                        Count = x.Count,
                        StartDate = x.StartDate,
                        EndDate = x.EndDate,
                        Filter = txTitle.Text
                    }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 108 units for the rest of the layout. Clamping at zero avoids a negative
            // height, which WPF rejects; an ActualHeight of 80 gives 0.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
