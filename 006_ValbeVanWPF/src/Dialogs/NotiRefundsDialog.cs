/*
 * Lists pending refunds, tints highlighted rows and shows running totals. Clicking a column header
 * sorts by that column, and clicking it again reverses the order. Rows can be printed, and the
 * selected refund's items can be opened. Every change of order goes through the Models setter,
 * which rebuilds the rows and the totals line from the new list. This keeps list positions in step
 * with the Models list.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Reports.Inventory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for NotiRefundsDialog.xaml
    /// </summary>
    public partial class NotiRefundsDialog : ModernDialog
    {
        /// <summary>
        /// Backing list for Models, kept in the same order as the rows shown.
        /// </summary>
        protected List<RefundView> models;
        private string Path = string.Empty;
        /// <summary>
        /// Direction of the last sort; toggled when the same column is clicked again.
        /// </summary>
        private bool Descending;

        public NotiRefundsDialog(List<RefundView> pendingRefunds)
        {
            InitializeComponent();
            Models = pendingRefunds;
        }
        protected List<RefundView> Models
        {
            get => models;
            set
            {
                models = value;
                // Clearing first makes the ListView drop the old rows before the new sequence is
                // bound.
                lst.ItemsSource = null;
                // Each record is wrapped in a ListViewItem so Highlight rows get a faint red tint
                // (alpha 15 of 255). The record stays as Content for the column bindings.
                lst.ItemsSource = value.Select(x => new ListViewItem
                {
                    Background = x.Highlight ? new SolidColorBrush(Color.FromArgb(15, 255, 0, 0)) : Brushes.Transparent,
                    Content = x
                });

                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                // With refunds grossing 100 and 50 this reads "Gross: 150.00"; an empty list gives
                // zero totals and "No of Records: 0".
                txtTotal.Text = string.Format("Gross: {0:N2}", value.Sum(x => x.Gross));
                txtTotal.Text += string.Format(" Discount: {0:N2}", value.Sum(x => x.Discount));
                txtTotal.Text += string.Format(" Net: {0:N2}", value.Sum(x => x.Net));
                txtTotal.Text += string.Format(" No of Records: {0:N0}", value.Count());
            }
        }
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader column = (sender as GridViewColumnHeader);
                // The sort key is the Path of the column's DisplayMemberBinding, so it must be a
                // Binding naming a RefundView property; anything else throws and is alerted.
                string path = ((Binding)column.Column.DisplayMemberBinding).Path.Path;

                // Clicking Gross twice sorts ascending, then descending; clicking Net next starts
                // ascending again. The name match ignores case.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    Descending = !Descending;
                }
                else
                {
                    Descending = false;
                }

                Path = path;
                // Reads the property by reflection on each record; assigning Models rebuilds the
                // rows and the totals in the new order.
                Models = Descending ? Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o)).ToList() : Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o)).ToList();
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
                // Each refund is mapped to a ReportData row under the "Pending refunds" filter.
                // The print mode comes from the clicked menu item's Uid, read as a number and cast
                // to PrintMode.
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
                    Filter = "Pending refunds"
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Portrait, PrintSize.Thermal);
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
                if (lst.SelectedIndex >= 0)
                {
                    // SelectedIndex can index Models directly because the rows were built from
                    // Models in the same order.
                    Refund refund = Report.GetRefund(Models[lst.SelectedIndex].RefundId);
                    // The receipt number comes from the first refund item's stock journal; a
                    // refund with no items throws here and is reported through the alert.
                    string receiptNo = refund.RefundItems.First().Stock.Journal.ReceiptNo;

                    string title = "Refund Details - " + receiptNo;
                    var dialog = new InvoicesDetails(refund.RefundItems, title, title, receiptNo);
                    dialog.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
