/*
 * Lists pending outlet transfers, with header-click sorting, printing and a details view of the
 * selected transfer. The ListView's ItemsSource holds the list itself, and Models reads and writes
 * that list directly. Sorting is handed to Common.OrderGridView, and the last column and direction
 * are kept in two fields between clicks.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for NotiTransfersDialog.xaml
    /// </summary>
    public partial class NotiTransfersDialog : ModernDialog
    {
        /// <summary>
        /// Passed by reference, so Common.OrderGridView can read and replace the last sorted column
        /// and direction on each click.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending;
        public NotiTransfersDialog(List<OutletTransferView> transfers)
        {
            InitializeComponent();
            Models = transfers;
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // The sorted list is assigned back through Models, which rebinds the ListView.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        protected List<OutletTransferView> Models
        {
            // Casts ItemsSource back, so the setter must always be given a
            // List<OutletTransferView>.
            get => (List<OutletTransferView>)lst.ItemsSource;
            set
            {
                try
                {
                    // Clearing first forces a rebind even when the same list instance is assigned
                    // again.
                    lst.ItemsSource = null;
                    lst.ItemsSource = value;
                    CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                }
                catch { }
            }
        }
        private void Details(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // The rows are the records themselves, so SelectedItem is the transfer.
                    OutletTransferView record = (OutletTransferView)lst.SelectedItem;

                    // Loads the transfer's items by its id and wraps each one as a
                    // StockDetailsItem for the details dialog.
                    var items = Repository.Report.GetTransferItems(record.TransferId).Select(x => new Entities.StockDetailsItem(x));
                    // The title names both outlets and the transfer time; the second text is the
                    // header, built from the transfer number.
                    var dialog = new Reports.Inventory.StockDetailsDialog(items, $"Transfer from {record.OriginatingOutlet} to {record.DestinationOutlet} at {record.Date:dd MMM yyy HH:mm}", "OUTLET TRANSFER - #" + record.TransferNo);
                    dialog.ShowDialog();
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
                // Each transfer becomes a ReportData row. As in the refunds dialog, the print mode
                // is the clicked menu item's Uid cast to PrintMode.
                Common.Print("Transfers", Models.Select(x => new Entities.ReportData
                {
                    Date = x.Date,
                    ReceiptNo = x.TransferNo,
                    OriginatingOutlet = x.OriginatingOutlet,
                    DestinationOutlet = x.DestinationOutlet,
                    Status = x.Status,
                    Amount = x.Amount,
                    Username = x.Username,
                    Filter = "All Pending Outlet Transfers"
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Portrait, PrintSize.Thermal);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
