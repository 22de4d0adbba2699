/*
 * Lists outlet transfers for a date range with a total amount and a record count. Filter opens
 * TransferFilter pre-set from stored values, and on Submit queries Report.GetTransfers and assigns
 * the rows to Models, whose setter rebinds the list and refreshes both totals. Header clicks
 * re-sort the current rows by reflection through the same setter. Print maps the rows to
 * ReportData for Common.Print, and ViewDetails loads the selected transfer's items into a
 * StockDetailsDialog. The stored filter values and the sort state (Path, Descending) persist
 * between these calls.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Reports.Inventory
{
    using OutletTransferView = ValbeVan.Data.OutletTransferView;
    /// <summary>
    /// Interaction logic for Transfers.xaml
    /// </summary>
    public partial class Transfers : UserControl
    {
        /// <summary>
        /// Both ends of the range start at the current time. The ints are combo-box indices that
        /// preselect entries when the dialog reopens.
        /// </summary>
        DateTime from = DateTime.Now, to = DateTime.Now;
        int outlet = 0, status = 0, staff = 0;
        /// <summary>
        /// receipt is the text put back into the dialog's search box; Path and Descending hold the
        /// last sorted column and its direction.
        /// </summary>
        string receipt = "", Path = string.Empty;
        bool Descending = false;
        public Transfers()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Assigning rebinds the list, sums Amount and counts the rows; an empty sequence shows
        /// 0.00 and 0 records.
        /// </summary>
        protected IEnumerable<OutletTransferView> Models
        {
            get
            {
                return (IEnumerable<OutletTransferView>)lst.ItemsSource;
            }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                txtGross.Text = $"Total: {value.Sum(x => x.Amount):N2}";
                // Count() walks the sequence, but Filter and sorting always assign a materialised
                // list, so no query runs again here.
                txtCount.Text = $"No of Records: {value.Count():N0}";
            }
        }
        void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                TransferFilter dialog = new TransferFilter();
                dialog.cmbOutlet.ItemsSource = Report.GetOutlets();
                dialog.cmbStatus.ItemsSource = Report.GetOutletTransferStatus();
                dialog.cmbStaff.ItemsSource = Report.GetStaffs(false);
                dialog.txtFrom.SelectedDate = from;
                dialog.txtTo.SelectedDate = to;
                dialog.cmbOutlet.SelectedIndex = outlet;
                dialog.cmbStatus.SelectedIndex = status;
                dialog.cmbStaff.SelectedIndex = staff;
                dialog.txtQ.Text = receipt;

                dialog.ShowDialog();


                // Only Submit sets DialogResult to true; on cancel nothing is stored or reloaded.
                if ((bool)dialog.DialogResult)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    staff = dialog.cmbStaff.SelectedIndex;

                    // Outlet and status are passed by Id, staff by Key, and the search box text as
                    // typed.
                    Models = (Report.GetTransfers(from, to, ((ListItem)(dialog.cmbOutlet.SelectedItem)).Id, ((ListItem)(dialog.cmbStatus.SelectedItem)).Id, ((ListItem)(dialog.cmbStaff.SelectedItem)).Key, dialog.txtQ.Text)).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = ((Binding)(sender as GridViewColumnHeader).Column.DisplayMemberBinding).Path.Path;
                // Clicking the same column flips the direction, and a new column resets it to
                // ascending.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    Descending = !Descending;
                }
                else
                {
                    Descending = false;
                }
                Path = path;
                // Sort keys come from the property named by the column binding, so the path must
                // match an OutletTransferView property; any failure reaches the alert.
                Models = Descending ? Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList() : Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList();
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
                // The menu item's Uid holds the PrintMode number, and each row carries the date
                // range as its Filter heading.
                Common.Print("Transfers", Models.Select(x => new ReportData
                {
                    Date = x.Date,
                    ReceiptNo = x.TransferNo,
                    OriginatingOutlet = x.OriginatingOutlet,
                    DestinationOutlet = x.DestinationOutlet,
                    Status = x.Status,
                    Amount = x.Amount,
                    Username = x.Username,
                    Filter = $"{from:dd MMM yyy} to {to:dd MMM yyy}",
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no row selected nothing happens. Otherwise the transfer's lines are fetched
                // by TransferId, each wrapped in a StockDetailsItem, and shown under a title
                // naming both outlets and the time.
                if (lst.SelectedIndex >= 0)
                {
                    OutletTransferView x = (OutletTransferView)lst.SelectedItem;
                    StockDetailsDialog details = new StockDetailsDialog(Repository.Report.GetTransferItems(x.TransferId).Select(i => new StockDetailsItem(i)), $"Transfer from {x.OriginatingOutlet} to {x.DestinationOutlet} at {x.Date:dd MMM yyy HH:mm}", $"OUTLET TRANSFER - #{x.TransferNo}");
                    details.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
