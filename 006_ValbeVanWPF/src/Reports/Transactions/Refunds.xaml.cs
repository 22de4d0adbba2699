/*
 * Lists refunds that match a date range, user, status, amount mode, amount and cash option, and
 * shows gross, discount and net totals. Rows flagged Highlight get a faint red background. The
 * constructor runs Shared.NormalizeReceipts before any report is loaded. Filter stores the
 * dialog's choices and replaces Models, which rebinds the list and totals. Header clicks re-sort
 * Models through Common.OrderGridView. ViewDetails maps the selected row back to its refund and
 * opens its items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using ValbeVan.Entities;
using ValbeVan.WPF.Reports.Inventory;
using ValbeVan.Common.Enums;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Reports.Transactions
{
    public partial class Refunds
    {
        /// <summary>
        /// models keeps the typed list, while ItemsSource holds ListViewItem wrappers built in the
        /// same order. This keeps lst.SelectedIndex valid as an index into models.
        /// </summary>
        protected List<RefundView> Models
        {
            get => models;
            set
            {
                models = value;
                lst.ItemsSource = null;
                // The highlight brush uses red at alpha 15 out of 255, so flagged rows are only
                // lightly tinted.
                lst.ItemsSource = value.Select(x => new ListViewItem { Background = x.Highlight ? new SolidColorBrush(Color.FromArgb(15, Colors.Red.R, Colors.Red.G, Colors.Red.B)) : Brushes.Transparent, Content = x });
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                txtGross.Text = $"Gross: {value.Sum(x => x.Gross):N2}";
                txtDiscount.Text = $"Discount: {value.Sum(x => x.Discount):N2}";
                txtNet.Text = $"Net: {value.Sum(x => x.Net):N2}";
                txtCount.Text = $"No of Records: {value.Count():N0}";
            }
        }

        /// <summary>
        /// This does nothing until a filter has loaded data. The sort column and direction are
        /// passed by ref so OrderGridView can update them for the next click.
        /// </summary>
        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e) { if (Models == null) return; Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending); }
        protected List<RefundView> models;
        DateTime from = DateTime.Now, to = DateTime.Now;
        /// <summary>
        /// These remembered combo indices, amount and cash flag pre-fill the dialog the next time
        /// it opens.
        /// </summary>
        int staff, status, mode;
        decimal amt;
        bool hascash;
        private bool _descending = false;
        string _path = string.Empty;

        public Refunds()
        {
            InitializeComponent();
            // Receipts are normalized once when the view is created, before the first query.
            Shared.NormalizeReceipts();
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                RefundsFilter dialog = new RefundsFilter();
                dialog.cmbStaff.ItemsSource = ValbeVan.Repository.Report.GetUsers();
                dialog.cmbStatus.ItemsSource = ValbeVan.Repository.Report.GetRefundStatus();
                dialog.cmbMode.ItemsSource = ValbeVan.Repository.Report.GetAmoutModes();
                dialog.txtFrom.SelectedDate = from;
                dialog.txtTo.SelectedDate = to;
                dialog.cmbStaff.SelectedIndex = staff;
                dialog.cmbStatus.SelectedIndex = status;
                dialog.cmbMode.SelectedIndex = mode;
                dialog.chkCash.IsChecked = hascash;
                // The amount goes into the dialog as text and comes back at 184 through
                // Convert.ToDecimal. Non-numeric text throws there and is shown as an alert, but
                // the dates and indices read before it have already been saved.
                dialog.txtAmount.Text = amt.ToString();
                dialog.ShowDialog();

                if ((bool)dialog.DialogResult)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    staff = dialog.cmbStaff.SelectedIndex;
                    status = dialog.cmbStatus.SelectedIndex;
                    mode = dialog.cmbMode.SelectedIndex;
                    amt = Convert.ToDecimal(dialog.txtAmount.Text);
                    hascash = dialog.chkCash.IsChecked.GetValueOrDefault();
                    // The staff filter passes the list item's Key while status passes its Id. The
                    // mode index is cast straight to StockReportModes, so index 1 becomes
                    // (StockReportModes)1.
                    Models = ValbeVan.Repository.Report.GetRefunds(from, to, ((ListItem)dialog.cmbStaff.SelectedItem).Key, ((ListItem)dialog.cmbStatus.SelectedItem).Id, (StockReportModes)mode, amt, hascash).ToList();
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
                // Every printed row carries the same date-range caption, and the print mode comes
                // from the menu item's Uid.
                Common.Print("Refunds", Models.Select(x => new ReportData
                {
                    Date = x.EnteredOn,
                    Description = x.Description,
                    Gross = x.Gross,
                    Discount = x.Discount,
                    Net = x.Net,
                    Status = x.Status,
                    Processed = x.EnteredBy,
                    Authourization = x.AuthorizedOrRejected,
                    Payment = x.Payment,
                    ReceiptNo = x.PaymentReceiptNo,
                    Filter = $"{from:dd MMM yyy} to {to:dd MMM yyy}"
                }), (PrintMode)Convert.ToInt16((sender as MenuItem).Uid), PrintOrientations.Landscape, PrintSize.Desktop48);
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }
        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when no row is selected, so nothing opens.
                if (lst.SelectedIndex >= 0)
                {
                    // The selected index is used directly on Models. This works because the
                    // wrappers are built in Models order and sorting replaces Models.
                    Refund refund = ValbeVan.Repository.Report.GetRefund(Models[lst.SelectedIndex].RefundId);
                    // The journal's receipt number appears in both titles and is also passed as
                    // the last argument.
                    new InvoicesDetails(refund.RefundItems, "Refund Details - " + refund.Journal.ReceiptNo, "Refund Details - " + refund.Journal.ReceiptNo, refund.Journal.ReceiptNo).ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// The list fills the window minus 105 pixels and never goes below zero height.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e) { lst.Height = Math.Max(0, ActualHeight - 105); }
    }
}
