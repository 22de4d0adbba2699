/*
 * Shows stock-in entries that expire within a chosen date range and category, with a total cost
 * and a record count. Filter opens ExpiringFilter filled with the last range and category index,
 * and on acceptance reloads Models from Repository.Report.GetExpiringProducts. Filtering and
 * header sorting both go through the Models setter, which rebinds lst and recomputes the totals.
 * Print turns the current rows into ReportData for Common.Print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Inventory
{
    public partial class Expiring : UserControl
    {
        protected List<Data.AvailableStockInEntry> Models
        {
            get { return (List<Data.AvailableStockInEntry>)lst.ItemsSource; }
            // Clearing ItemsSource before assigning forces a rebind even when the same list
            // instance comes back, and both totals are recomputed from the new rows each time.
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                txtGross.Text = string.Format("Total: {0:N2}", value.Sum(x => x.TotalCost));
                txtCount.Text = string.Format("No of Records: {0:N0}", value.Count());
            }
        }

        /// <summary>
        /// The window starts from now and runs to three months ahead, until the dates accepted in
        /// the dialog replace it.
        /// </summary>
        private DateTime? from = DateTime.Now, to = DateTime.Now.AddMonths(3);
        private int category = 0;

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new ExpiringFilter();

                dialog.cmbCategories.ItemsSource = Repository.Report.GetCategories("All Categories");
                dialog.txtFrom.SelectedDate = from;
                dialog.txtTo.SelectedDate = to;
                dialog.cmbCategories.SelectedIndex = category;

                dialog.ShowDialog();

                // If a date picker is left empty, SelectedDate.Value throws, so the code goes to
                // the catch and Models is not reloaded.
                if (dialog.DialogResult.Value)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    category = dialog.cmbCategories.SelectedIndex;

                    Models = Repository.Report
                                        .GetExpiringProducts(from, to, -1, ((Entities.ListItem)dialog.cmbCategories.SelectedItem).Id, -1)
                                        .ToList();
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
                // Every row carries the same Filter text built from the stored range. The menu
                // item's Uid is parsed as a short and cast to PrintMode, so each print menu item
                // needs a numeric Uid.
                Common.Print("Expiring", Models.Select(x => new Entities.ReportData
                {
                    Product = x.Description,
                    ExpiryDate = x.ExpiryDate,
                    Quantity = (double)x.QuantityLeft,
                    Cost = x.Cost,
                    TotalCost = x.TotalCost,
                    Category = x.Category,
                    Department = x.Department,
                    Manufacturer = x.Manufacturer,
                    Date = x.Date,
                    Filter = string.Format("{0:MMM dd, yyy} to {1:MMM dd, yyy}", from, to)
                })
                , (ValbeVan.Common.Enums.PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), ValbeVan.Common.Enums.PrintOrientations.Landscape, ValbeVan.Common.Enums.PrintSize.Cashier);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        string _path = string.Empty;
        bool _descending = false;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            this.Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        public Expiring()
        {
            InitializeComponent();
        }
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A fixed 100 is taken off the control height. Math.Max stops the result from going
            // negative, which WPF does not accept for Height.
            lst.Height = Math.Max(0, this.ActualHeight - 100);
        }
    }
}
