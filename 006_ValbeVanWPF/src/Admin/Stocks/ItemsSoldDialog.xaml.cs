/*
 * Lists products sold today, as loaded from the stock repository, with text search, column
 * sorting, Excel export and printing. _products keeps the full result of the last load. Models is
 * the list actually bound to the grid. Searching and clearing the search both rebuild Models from
 * _products, and loading happens when the dialog's Loaded event fires. Export and print use
 * Models, so they follow the current filter and sort.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for ItemsSoldDialog.xaml
    /// </summary>
    public partial class ItemsSoldDialog : ModernDialog
    {
        private readonly Repository.Stocks _rep;


        public ItemsSoldDialog(Repository.Stocks rep)
        {
            InitializeComponent();
            _rep = rep;
        }

        #region Members

        /// <summary>
        /// Sort state kept between header clicks and updated by Common.OrderGridView through ref.
        /// </summary>
        bool _descending;
        string _path = string.Empty;
        /// <summary>
        /// Unfiltered result of the last refresh; it stays null until the first load succeeds.
        /// </summary>
        protected List<TodayItemModel> _products;

        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Sorts the list currently shown, which may already be filtered, not _products.
            Models = Common.OrderGridView(Models, (System.Windows.Controls.GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        protected List<TodayItemModel> Models
        {
            get
            {
                return (List<TodayItemModel>)lst.ItemsSource;
            }
            set
            {
                // Setting null first makes the control rebind even when the same list instance is
                // assigned again, as clear-search does with _products.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        #endregion

        private void This_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                _products = _rep.GetTodaysProducts();
                Models = _products;

                // Focus moves to the list after each load, so the keyboard works without a click.
                lst.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Case-insensitive substring match on Tags; an empty query matches every item. Any
                // exception, such as _products being null before a load, is swallowed and the list
                // stays as it was.
                Models = _products.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch { }  // Ignore error
        }

        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            txtQ.Text = string.Empty;
            // Restores the full list from memory without going back to the repository.
            Models = _products;
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            txtQ.Text = string.Empty;
            // Unlike clear-search, this reloads from the repository.
            RefreshList();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Exports exactly what is shown, with today's date from Shared.Now formatted as
                // text.
                Common.ExportToExcel(Models, Shared.Now.ToString("dddd, MMMM dd, yyy"));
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
                // The clicked menu item's Uid holds a numeric PrintMode value. ExportToExcel goes
                // to the export handler, and any other value is cast back to PrintMode for
                // Common.Print.
                var action = Convert.ToInt16(((MenuItem)sender).Uid);
                // The time is read once so every report row carries the same date.
                var cdate = Shared.Now;

                if (action == (int)PrintMode.ExportToExcel)
                    btnExport_Click(null, null);
                else
                    Common.Print("TodaysItems", Models.Select(x => new ReportData
                    {
                        Date = cdate,
                        Product = x.Description,
                        Description = x.Description,
                        Manufacturer = x.Manufacturer,
                        Category = x.Category,
                        Department = x.Department,
                        Staff = App.CurrentUser.Staff.FullName,
                        Title = "Items Sold Today",
                        Filter = string.Format("Evacuation Summary for {0:dddd, dd MMMM, yyy}", cdate)
                    }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Portrait, PrintSize.A5);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
