/*
 * Shows a stock valuation report as a list with a totals line. Filter opens StockValuationFilter
 * pre-set from the last accepted choices. On Submit it stores the new choices, queries
 * Report.GetStockValuation and assigns the rows to Models, whose setter rebinds the list and
 * rewrites the totals. Clicking a column header re-sorts the current rows through the same setter,
 * and Print turns the rows into ReportData for Common.Print. The filter fields and the sort state
 * (Path, Descending) carry over between calls, so each dialog opening and header click starts from
 * the previous one.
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
    /// <summary>
    /// Interaction logic for StockValuation.xaml
    /// </summary>
    public partial class StockValuation : UserControl
    {
        /// <summary>
        /// Last accepted filter choices. The ints are combo-box indices, not ids, and 0 selects the
        /// first entry when the dialog next opens.
        /// </summary>
        DateTime date = DateTime.Now;
        int department = 0; int category = 0; int store = 0;
        int supplier = 0;
        /// <summary>
        /// Binding path of the column sorted last and its direction; Path is empty until the first
        /// header click.
        /// </summary>
        string Path = string.Empty;
        bool Descending = false;
        public StockValuation()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Assigning rebinds the list and recomputes three sums and the row count. An empty list
        /// shows 0.00 for each sum and 0 records.
        /// </summary>
        protected List<ValbeVan.Entities.ClosingStock> Models
        {
            get
            {
                return (List<ValbeVan.Entities.ClosingStock>)lst.ItemsSource;
            }
            set
            {
                // Clearing ItemsSource first makes the ListView drop its old view before the new
                // rows are bound.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                txtTotal.Text = $"Stock Value: {value.Sum(x => x.StockValue):N2} | ";
                txtTotal.Text += $"Projected Value: {value.Sum(x => x.ProjectedValue):N2} | ";
                txtTotal.Text += $"Estimated Profit: {value.Sum(x => x.EstimatedProfit):N2} | ";
                txtTotal.Text += $" No of Records: {value.Count:N0}";
            }
        }
        void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list 108 units shorter than the control, clamped at zero; for example, a
            // height of 500 gives 392 and a height of 80 gives 0.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                StockValuationFilter dialog = new StockValuationFilter();

                dialog.cmbDepartments.ItemsSource = Report.GetDepartments("All Departments");
                dialog.cmbCategories.ItemsSource = Report.GetCategories("All Categories");
                dialog.cmbStores.ItemsSource = Report.GetStores();
                dialog.cmbSuppliers.ItemsSource = Report.GetSuppliers("All Suppliers");

                // Restoring the saved indices assumes the lookup lists come back in the same order
                // each time.
                dialog.txtDate.SelectedDate = date;
                dialog.cmbDepartments.SelectedIndex = department;
                dialog.cmbCategories.SelectedIndex = category;
                dialog.cmbStores.SelectedIndex = store;
                dialog.cmbSuppliers.SelectedIndex = supplier;

                dialog.ShowDialog();

                // Rows are reloaded only when Submit closed the dialog; cancelling leaves the
                // saved choices and the list unchanged.
                if ((bool)dialog.DialogResult)
                {
                    date = dialog.txtDate.SelectedDate.Value;
                    department = dialog.cmbDepartments.SelectedIndex;
                    category = dialog.cmbCategories.SelectedIndex;
                    store = dialog.cmbStores.SelectedIndex;
                    supplier = dialog.cmbSuppliers.SelectedIndex;

                    // The line after the catch resets the cursor, so it returns to the arrow
                    // whether the query succeeds or throws.
                    Cursor = Cursors.Wait;

                    Models = Report.GetStockValuation(date, ((ListItem)(dialog.cmbDepartments.SelectedItem)).Id, ((ListItem)(dialog.cmbCategories.SelectedItem)).Id, -1, ((ListItem)(dialog.cmbStores.SelectedItem)).Id, ((ListItem)(dialog.cmbSuppliers.SelectedItem)).Id, StockReportModes.Valuation, 0).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            Cursor = Cursors.Arrow;
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = ((Binding)(sender as GridViewColumnHeader).Column.DisplayMemberBinding).Path.Path;
                // Clicking the same column again flips the direction, while a different column
                // always starts ascending; for example, clicking Cost, Cost, Code gives ascending,
                // descending, ascending.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    Descending = !Descending;
                }
                else
                {
                    Descending = false;
                }
                Path = path;
                // Each row's sort key is read by reflection using the bound property name, so the
                // binding path must name a public ClosingStock property. A missing property or
                // values that cannot be compared throw and end in the alert.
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
                
                // The menu item's Uid carries the PrintMode as a number. Every row's Filter holds
                // the same heading, showing the chosen date as day, short month name and year.
                Common.Print("StockValuation", Models.Select(x => new ReportData
                {
                    Code = x.Code,
                    Product = x.Description,
                    Category = x.Category,
                    Manufacturer = x.Manufacturer,
                    Quantity = x.Quantity,
                    Cost = x.Cost,
                    StockValue = x.StockValue,
                    Price = x.CurrentPrice,
                    ProjectedValue = x.ProjectedValue,
                    EstimatedProfit = x.EstimatedProfit,
                    Filter = $"Stock Valuation for {date:dd MMM yyy}"
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape);
                
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
