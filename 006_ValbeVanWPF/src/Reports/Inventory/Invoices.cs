/*
 * Code-behind for a supply invoices report. The SalesFilter dialog is set up for supply invoices
 * with the last chosen values, and it returns a date range, list mode, staff, transactor, store,
 * items and search text. Those selections are stored, and the repository's supplies become the
 * list through Models, which also updates the total amount and record count. Header clicks re-sort
 * the rows, Print maps them to ReportData, and ViewDetails opens the journal of the selected
 * invoice.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.Common.Enums;
using ValbeVan.WPF.Reports.SalesReport;
using FirstFloor.ModernUI.Windows;
using System.Collections.Generic;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for Invoices.xaml
    /// </summary>
    public partial class Invoices
    {
        /// <summary>
        /// The setter rebinds the list and recomputes the footer from the new list. For example,
        /// amounts 10.5 and 4.25 show "Total: 14.75" and "No of Records: 2".
        /// </summary>
        protected List<SupplyView> Models {
            get {
                return lst.ItemsSource as List<SupplyView>;
            }
            set {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                txtGross.Text = $"Total: {value.Sum(x => x.Amount):N2}";
                txtCount.Text = $"No of Records: {value.Count():N0}";
            }
        }

        /// <summary>
        /// From starts at today's midnight and to at tomorrow's, so the first dialog covers one
        /// full day.
        /// </summary>
        private DateTime from, to;
        /// <summary>
        /// These hold combo box indexes, not ids, and exist only to restore the dialog's selections
        /// next time.
        /// </summary>
        private int filterList, staff, transactor, store;
        private List<int> filterItems = new List<int>();
        private string q = string.Empty;
        private string Path = string.Empty;
        private bool Descending;

        public Invoices()
        {
            from = DateTime.Now.Date;
            to = DateTime.Now.Date.AddDays(1);
            InitializeComponent();
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try {
                var dialog = new SalesFilter("Stock Filter");
                dialog.SetForSupplyInvoices(from, to, filterList, store, staff, transactor, filterItems, q);
                dialog.ShowDialog();
                if (dialog.DialogResult.Value) {
                    // The stored indexes restore the UI later. The query below instead uses the
                    // dialog's own FilterList, StaffId, TransactorId and StoreId values.
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    filterList = dialog.cmbListModes.SelectedIndex;
                    staff = dialog.cmbStaff.SelectedIndex;
                    transactor = dialog.cmbTransactor.SelectedIndex;
                    store = dialog.cmbStore.SelectedIndex;
                    filterItems = dialog.FilterItems;
                    q = dialog.SearchText;
                    Models = Repository.Report.GetSupplies(from, to, dialog.FilterList, dialog.FilterItems, dialog.StaffId, dialog.TransactorId, dialog.StoreId)
                        .ToList();
                }
            }
            catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try {
                // The print mode comes from the clicked menu item's Uid. No orientation is passed
                // here, unlike the tracker report.
                Common.Print("Invoices", Models.Select(x => ToReportData(x)), (PrintMode)System.Convert.ToInt16((sender as MenuItem).Uid));
            }
            catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try {
                GridViewColumnHeader column = (sender as GridViewColumnHeader);
                // The column's binding path names the property used for sorting, read by
                // reflection below.
                var path = ((System.Windows.Data.Binding)column.Column.DisplayMemberBinding).Path.Path;

                // Repeating a column flips the direction, while any other column resets to
                // ascending.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase)) {
                    Descending = !Descending;
                }
                else {
                    Descending = false;
                }

                Path = path;
                // Sorting goes through the Models setter, so the totals are recomputed; they stay
                // the same because only the order changes.
                Models = Descending ?
                    Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList()
                    : Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList();
            }
            catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Remarks becomes Description and Transactor becomes Supplier. Filter shows the dialog's
        /// range, the same for every row.
        /// </summary>
        private ReportData ToReportData(SupplyView x)
        {
            return new ReportData {
                Date = x.EnteredOn,
                ReceiptNo = x.ReceiptNo,
                Staff = x.Staff,
                Description = x.Remarks,
                Amount = x.Amount,
                Supplier = x.Transactor,
                Filter = $"{from:MMM dd, yyy} to {to:MMM dd, yyy}",
            };
        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try {
                // With no selection, SelectedIndex is -1 and nothing opens.
                if (lst.SelectedIndex >= 0) {
                    // The selected row's JournalId loads the journal shown in the modal details
                    // window.
                    var details = new InvoicesDetails(Repository.Report.GetJournal((lst.SelectedItem as SupplyView).JournalId));
                    details.ShowDialog();
                }
            }
            catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
