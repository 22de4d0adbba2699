using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for Stocks.xaml
    /// </summary>
    public partial class Stocks : UserControl
    {

        #region Fields
        /// <summary>
        /// The first five hold combo box indexes kept between filter openings, so the dialog
        /// reopens on the last choice; qty holds the quantity typed last.
        /// </summary>
        int department, category, manufacturer, location, mode, qty;
        List<Store> stores;
        bool Descending;
        /// <summary>
        /// Path holds the column last sorted, so a second click on the same header flips the order
        /// instead of resetting to ascending.
        /// </summary>
        string filter = string.Empty, Path = string.Empty;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Stocks"/> class.
        /// </summary>
        public Stocks()
        {
            InitializeComponent();
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Gets or sets the models.
        /// </summary>
        /// <value>The models.</value>
        DataTable _models;
        protected DataTable Models
        {
            get { return _models; }
            set
            {
                _models = value;
                // Clearing ItemsSource first makes the list rebind even when the same table is
                // assigned again, as the sort handler does.
                lst.ItemsSource = null;
                lst.ItemsSource = value.DefaultView;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                txtTotal.Text = "";
                // The count is of table rows, not of the sorted view, so sorting never changes it.
                txtTotal.Text += string.Format("No of Records: {0:N0}", value.Rows.Count);
            }
        }
        #endregion

        #region  Methods
        /// <summary>
        /// Handles the Click event of the GridViewColumnHeader control, Used to sort the Gridview when 
        /// one of its columns is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Assumes every clickable column binds with a plain Binding; the path is the
                // DataTable column name used by the sort string.
                string header = ((System.Windows.Data.Binding)((GridViewColumnHeader)sender).Column.DisplayMemberBinding).Path.Path;

                if (Path.Equals(header, StringComparison.CurrentCultureIgnoreCase))
                    Descending = !Descending;
                else
                    Descending = false;

                Path = header;

                // The sort is set on the table's DefaultView, the same view the list shows, then
                // Models is reassigned so the list picks it up.
                Models.DefaultView.Sort = header + " " + (Descending ? "DESC" : "ASC");
                Models = Models;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Filters the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each first list item is an "All ..." entry, so index 0 always means no
                // restriction.
                StocksFilter dialog = new StocksFilter
                {
                    Departments = Repository.Report.GetDepartments("All Departments"),
                    Categories = Repository.Report.GetCategories ("All Categories"),
                    Manufacturers = Repository.Report.GetManufacturers ("All Manufacturers") 
                };

                dialog.cmbDepartments.ItemsSource = dialog.Departments;
                dialog.cmbManufacturer.ItemsSource = dialog.Manufacturers;
                dialog.cmbLocation.ItemsSource = Repository.Report.GetLocations();
                dialog.cmbMode.ItemsSource = Repository.Report.GetStoreModes();

                // Department is set before category because changing department rebuilds the
                // category list and resets it to index 0; the saved category index is then applied
                // over that.
                dialog.cmbDepartments.SelectedIndex = department;
                dialog.cmbCategory.SelectedIndex = category;
                dialog.cmbManufacturer.SelectedIndex = manufacturer;
                dialog.cmbLocation.SelectedIndex = location;
                dialog.cmbMode.SelectedIndex = mode;
                // On first load every index is 0 and the quantity reads "0".
                dialog.txtQuantity.Text = qty.ToString ();

                dialog.ShowDialog();

                // DialogResult is only true after Submit; Cancel or closing leaves it false and
                // keeps the current report.
                if (dialog.DialogResult.Value)
                {
                    department = dialog.cmbDepartments.SelectedIndex;
                    category = dialog.cmbCategory.SelectedIndex;
                    manufacturer = dialog.cmbManufacturer.SelectedIndex;
                    location = dialog.cmbLocation.SelectedIndex;
                    mode = dialog.cmbMode.SelectedIndex;
                    // Throws FormatException on non-numeric text; the catch below shows the
                    // message and keeps the previous filter fields partly updated.
                    qty = Convert.ToInt32 (dialog.txtQuantity.Text);

                    // The mode index is cast straight to StockReportModes, so the mode list order
                    // must match that enum. The repository returns the store list used for
                    // columns.
                    Models = Repository.Report.GetStocks(((ListItem)dialog.cmbDepartments.SelectedItem).Id, ((ListItem)dialog.cmbCategory.SelectedItem).Id, ((ListItem)dialog.cmbManufacturer.SelectedItem).Id, ((ListItem)dialog.cmbLocation.SelectedItem).Id, (StockReportModes)mode, qty, out stores);

                    // The XAML defines seven fixed columns, so store columns are added only on the
                    // first successful filter; later stores are never added or removed.
                    if (lstGrd.Columns.Count () < 8)
                        foreach (var item in stores.OrderByDescending (x=> x.Name))
                        {
                            GridViewColumn c = new GridViewColumn
                            {
                                Header = new GridViewColumnHeader
                                {
                                    Content = item.Name, Padding = new Thickness(10, 0, 10, 0),
                                    HorizontalContentAlignment = HorizontalAlignment.Left
                                },
                                DisplayMemberBinding = new System.Windows.Data.Binding(item.Name)
                            };
                            (c.Header as GridViewColumnHeader).Click += new RoutedEventHandler(GridViewColumnHeader_Click);
                            // Inserting each store at index 2 in descending name order leaves them
                            // ascending by name, placed after Code and Description.
                            lstGrd.Columns.Insert(2, c);
                        }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Handles the Click event of the miPrint control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Select with an empty filter returns every row in table order, not the view's
                // sort order.
                Common.Print("Stocks", Models.Select(string.Empty)
                      .Select(x => new ValbeVan.Entities.ReportData
                      {
                          Code = x["Code"].ToString(),
                          Product = x["Description"].ToString(),
                          Category = x["Category"].ToString(),
                          Manufacturer = x["Manufacturer"].ToString(),
                          Price = Convert.ToDecimal(x["Price"]),
                          Quantity = Convert.ToDouble(x["Total"]),
                          StockValue = Convert.ToDecimal(x["TotalValue"]),
                          Filter = filter
                      }).ToList(),
                    (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Default, PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Handles the SizeChanged event of the this control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.SizeChangedEventArgs"/> instance containing the event data.</param>
        void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 108 pixels for the header rows above the list; a height under 108 gives
            // 0.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
        #endregion
    }
}
