/*
 * Code-behind for an inventory tracking report view. A filter dialog collects a date range, a
 * product and a store, and the chosen values are kept in fields so the next dialog reopens with
 * them. The repository's tracking rows then become the list's items through the Models property.
 * Clicking a column header re-sorts those rows, and printing maps each row to a ReportData record
 * for a landscape report. The filter, sort and print handlers catch exceptions and show them
 * through App.Alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.Common.Enums;
using FirstFloor.ModernUI.Windows;
using ValbeVan.Data;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for InventoryTracker.xaml
    /// </summary>
    public partial class InventoryTracker
    {
        private int storeIndex;
        private int productIndex;
        private ListItem product;
        /// <summary>
        /// The getter yields null when ItemsSource is not a List&lt;InventoryTrackerItem&gt;, for
        /// example before the first filter. The setter clears ItemsSource first so that a new list
        /// is rebound, then refreshes the default view.
        /// </summary>
        protected List<InventoryTrackerItem> Models {
            get {
                return lst.ItemsSource as List<InventoryTrackerItem>;
            }
            set {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        /// <summary>
        /// Both bounds start at the current moment, so the first filter dialog opens on today.
        /// </summary>
        private DateTime from = DateTime.Now, to = DateTime.Now;
        private string productSearchText = string.Empty;
        /// <summary>
        /// Descending and Path remember the last sorted column and its direction between header
        /// clicks.
        /// </summary>
        private bool Descending;
        private string Path = string.Empty;

        public InventoryTracker()
        {
            InitializeComponent();
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try {
                var filter = new TrackerFilter("Inventory Tracker Filter",
                    from,
                    to,
                    Repository.Report.GetProducts(),
                    Repository.Report.GetStores(),
                    productSearchText,
                    productIndex,
                    product,
                    storeIndex);
                filter.ShowDialog();
                // State changes only when the dialog is accepted. The fields are overwritten here
                // so the next Filter call preloads the same choices.
                if (filter.DialogResult.Value) {
                    from = filter.StatDate.Value;
                    to = filter.EndDate.Value;
                    productSearchText = filter.SearchText;
                    product = filter.Product;
                    productIndex = filter.lst.SelectedIndex;
                    storeIndex = filter.cmbStores.SelectedIndex;
                    // A negative Id on the chosen product or store is passed to the query as null.
                    // For example, Id -1 gives null and the query gets no product or store value.
                    int? productId = filter.Product.Id < 0 ? (int?)null : filter.Product.Id;
                    int? storeId = filter.Store.Id < 0 ? (int?)null : filter.Store.Id;
                    Models = Repository.Report.GetInventoryTracking(from, to, productId, storeId)
                        .ToList();
                }
            }
            catch (Exception ex) {
                App.Alert(ex.ToString());
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try {
                GridViewColumnHeader column = (sender as GridViewColumnHeader);
                // The sort key is the property path of the column's DisplayMemberBinding. A column
                // without a Binding makes this cast throw, and the catch reports it.
                var path = ((System.Windows.Data.Binding)column.Column.DisplayMemberBinding).Path.Path;

                // Clicking the same column again toggles direction, while a new column starts
                // ascending. For example, Date gives ascending, Date again gives descending, and
                // Store gives ascending.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase)) {
                    Descending = !Descending;
                }
                else {
                    Descending = false;
                }

                Path = path;
                // Each key is read by reflection from the item's runtime type. If Models is still
                // null, the exception is shown by the catch below.
                Models = Descending ?
                    Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList()
                    : Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList();
            }
            catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try {
                // The menu item's Uid holds the numeric PrintMode value, parsed with
                // Convert.ToInt16 and then cast.
                Common.Print("InventoryTracker", Models.Select(x => ToReportData(x)), (PrintMode)System.Convert.ToInt16((sender as MenuItem).Uid), PrintOrientations.Landscape);
            }
            catch(Exception ex) {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Each row's Filter text joins its description with the range last chosen in the filter
        /// dialog.
        /// </summary>
        private ReportData ToReportData(InventoryTrackerItem x)
        {
            return new ReportData {
                Date = x.Date,
                Store = x.Store,
                Description = x.Description,
                StockIn = x.StockIn,
                StockOut = x.StockOut,
                StockBalance = x.Balance,
                CostPrice = x.CostPrice,
                Cost = x.CostPrice,
                SellingPrice = x.CostPrice,
                Price = x.Price,
                ReceiptNo = x.StockNo,
                Staff = x.Staff,
                Filter = $"{x.Description} from {from:MMM dd, yyy} to {to:MMM dd, yyy}",
            };
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list follows the window height minus 108 pixels, clamped at zero.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
