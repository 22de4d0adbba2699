/*
 * Shows stock per store in a ListView. The Filter handler collects department, category,
 * manufacturer, store, mode and quantity from a StocksFilter dialog and queries
 * Report.GetStoreStocks. It then assigns the rows, sorted by description, to Models, whose setter
 * rebinds the list and writes the totals line. Header clicks re-sort the current rows by the
 * clicked column, and Print sends them to Common.Print as ReportData records. Chosen indices are
 * kept in fields so the dialog reopens on the previous selection.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for StoreStocks.xaml
    /// </summary>
    public partial class StoreStocks : UserControl
    {
        /// <summary>
        /// Combo indices and quantity from the last accepted dialog. They start at zero and are
        /// written back into the dialog before it is shown.
        /// </summary>
        private int department;
        private int category;
        private int manufacturer;
        private int store;
        private int mode;
        private int qty;

        /// <summary>
        /// Direction of the current sort, paired with Path.
        /// </summary>
        private bool Descending = false;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader gridViewColumnHeader = sender as GridViewColumnHeader;
                var path = ((Binding)gridViewColumnHeader.Column.DisplayMemberBinding).Path.Path;

                // Clicking the same column toggles the direction, while a different column resets
                // it to ascending.
                if (Path.Equals(path, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    Descending = !Descending;
                }
                else
                {
                    Descending = false;
                }

                Path = path;
                // Sorts by reflecting on the bound property and reassigns the rows, so the totals
                // are recomputed from the reordered list.
                Models = Descending ? Models.OrderByDescending(o => o.GetType().GetProperty(Path).GetValue(o, null)).ToList() : Models.OrderBy(o => o.GetType().GetProperty(Path).GetValue(o, null)).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        protected IEnumerable<StoreStock> Models
        {
            get { return (IEnumerable<StoreStock>)lst.ItemsSource; }
            set
            {
                // Setting null first forces a rebind even when the same collection is assigned
                // again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                txtTotal.Text = "";
                // E.g. two rows with Quantity 3 and 5 and StockValue 30.00 and 25.00 give "Stocks:
                // 8  Stock Value: 55.00  No of Records: 2". The value is enumerated three times,
                // and both callers pass a list.
                txtTotal.Text += string.Format("Stocks: {0:N0}  ", value.Sum(x => x.Quantity));
                txtTotal.Text += string.Format("Stock Value: {0:N2}  ", value.Sum(x => x.StockValue));
                txtTotal.Text += string.Format("No of Records: {0:N0}", value.Count());
            }
        }

        /// <summary>
        /// Text placed in the Filter field of every printed record.
        /// </summary>
        private string filter = string.Empty;
        private string Path = string.Empty;

        public StoreStocks()
        {
            InitializeComponent();
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                StocksFilter dialog = new StocksFilter()
                {
                    Departments = Report.GetDepartments("All Departments"),
                    Categories = Report.GetCategories("All Categories"),
                    Manufacturers = Report.GetManufacturers("All Manufacturers"),
                };
                // The shared filter dialog is relabelled for stores, and Skip(1) leaves out the
                // first entry returned by GetStores.
                dialog.lblLocation.Content = "Store";
                dialog.cmbDepartments.ItemsSource = dialog.Departments;
                dialog.cmbManufacturer.ItemsSource = dialog.Manufacturers;
                dialog.cmbLocation.ItemsSource = Report.GetStores().Skip(1);
                dialog.cmbMode.ItemsSource = Report.GetStoreModes();

                // Restoring the saved indices reopens the dialog on the last accepted choices.
                dialog.cmbDepartments.SelectedIndex = department;
                dialog.cmbCategory.SelectedIndex = category;
                dialog.cmbManufacturer.SelectedIndex = manufacturer;
                dialog.cmbLocation.SelectedIndex = store;
                dialog.cmbMode.SelectedIndex = mode;
                dialog.txtQuantity.Text = qty.ToString();

                dialog.ShowDialog();

                if (dialog.DialogResult.Value)
                {
                    department = dialog.cmbDepartments.SelectedIndex;
                    category = dialog.cmbCategory.SelectedIndex;
                    manufacturer = dialog.cmbManufacturer.SelectedIndex;
                    store = dialog.cmbLocation.SelectedIndex;
                    mode = dialog.cmbMode.SelectedIndex;
                    // A non-numeric quantity throws here and the error goes to App.Alert. The
                    // indices saved just above stay changed, but the rows are not reloaded.
                    qty = Convert.ToInt32(dialog.txtQuantity.Text);

                    // Passes the Ids of the selected ListItems rather than their indices. The mode
                    // index is cast to StockReportModes, so the mode list's order must match that
                    // enum's values.
                    Models = Report.GetStoreStocks(((ListItem)dialog.cmbDepartments.SelectedItem).Id,
                        ((ListItem)dialog.cmbCategory.SelectedItem).Id
                        , ((ListItem)dialog.cmbManufacturer.SelectedItem).Id, ((ListItem)dialog.cmbLocation.SelectedItem).Id, (StockReportModes)mode, qty)
                        .OrderBy(x => x.Description).ToList();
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
                // The print mode comes from the clicked MenuItem's Uid, which must parse as a
                // number.
                Common.Print("StoreStocks", this.Models.Select(x => new ReportData()
                {
                    Code = x.Code,
                    Product = x.Description,
                    Category = x.Category,
                    Manufacturer = x.Manufacturer,
                    StockBalance = x.Quantity,
                    Price = x.Price,
                    TotalStockValue = x.StockValue,
                    Filter = filter
                }), (PrintMode)Convert.ToInt16((((MenuItem)sender).Uid)), PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 108 pixels are reserved for the other controls, and Math.Max keeps the height at
            // zero or above.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
