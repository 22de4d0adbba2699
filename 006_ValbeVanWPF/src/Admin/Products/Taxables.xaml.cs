/*
 * Maintains the set of products flagged as taxable. The list shows only products whose IsTaxable
 * switch is on, cached in _products and filtered by the search box. New offers the products whose
 * switch is off in AddItemsDialog and turns the switch on for those chosen. Delete turns it off
 * for every selected row. Either change then reloads the list from the repository. Column headers
 * re-sort the shown rows, with the sort column and direction kept between clicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>
    ///     Interaction logic for Taxables.xaml
    /// </summary>
    public partial class Taxables : UserControl
    {
        public List<ProductView> _products;
        private readonly ValbeVan.Repository.Products _rep = new ValbeVan.Repository.Products();

        /// <summary>
        /// Assigning re-sorts by Description, so any column sort is lost whenever the list is
        /// reloaded or filtered.
        /// </summary>
        protected List<ProductView> Models
        {
            get { return (List<ProductView>) lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public Taxables()
        {
            InitializeComponent();
        }


        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                // Asks only for products whose IsTaxable switch is on; errors are swallowed, and
                // the previous list and cache stay as they were.
                _products = _rep.GetProductViews(ProductSwitchItem.IsTaxable, true);
                Models = _products.ToList();
                txtQ.Text = "";
                lst.Focus();
            }
            catch
            {
                // ignored
            }
        }


        /// <summary>
        /// Current sort column path and direction, passed by ref so OrderGridView can update them
        /// across header clicks.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending;


        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            var sorted = Common.OrderGridView(Models, (GridViewColumnHeader) sender, ref _path, ref _descending);
            lst.ItemsSource = null;
            // The sorted rows bypass the Models setter so that the Description ordering does not
            // replace the column sort.
            lst.ItemsSource = sorted;
        }


        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Case-insensitive substring match on Tags; if _products or a Tags value is null,
                // the exception is swallowed and the list is left unchanged.
                Models = _products.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch
            {
                // ignored
            }
        }

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Offers only products not yet taxable, so ones already on the list cannot be
                // added twice through this dialog.
                var products = _rep.GetProductViews(ProductSwitchItem.IsTaxable, false);
                var diag = new AddItemsDialog(products);
                diag.ShowDialog();

                if (diag.DialogResult.Value)
                {
                    // Turns the switch on for the Key of each chosen item, recording the current
                    // user's username with the change.
                    _rep.SwitchProductItem(ProductSwitchItem.IsTaxable, App.CurrentUser.Username, true, diag.SelectedItems.Select(x=> x.Key).ToArray());
                    RefreshList();
                }
            }
            catch(Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // Lazily enumerated; the selected rows are read when their UniversalIds are
                    // collected after confirmation.
                    var products  = lst.SelectedItems.Cast<ProductView>();

                    if (App.Alert(@"Are you sure you want to remove the selected product(s) from taxable items",
                            MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // One call turns off the taxable switch for every selected product.
                        _rep.SwitchProductItem(ProductSwitchItem.IsTaxable, App.CurrentUser.Username, false, products.Select(x=> x.UniversalId).ToArray());
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(@"Item could not be disabled, " + ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // For example, an ActualHeight of 400 gives the list 292; heights below 108 clamp to
            // 0.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
