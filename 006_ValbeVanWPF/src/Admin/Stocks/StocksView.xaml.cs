/*
 * Builds a supply refund for one supplier. Choosing a supplier, directly or through a receipt,
 * loads that supplier's refundable stock, and Filter narrows it by the selected store and the
 * search text. The user adds lines to a refund cart one product at a time through a dialog, or all
 * supply lines of a receipt at once. Handlers that change the cart in place assign it back to
 * Cart, because the setter is what rebinds the cart list and updates the count and total.
 * SetSupplier always starts a fresh cart, and submitting saves the cart with the supplier and the
 * selected store before resetting everything.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.WPF.Admin.Stocks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class Refund : UserControl
    {
        /// <summary>
        /// All refundable stock rows for the current supplier across every store; null while no
        /// supplier is chosen, which Filter treats as nothing to show.
        /// </summary>
        List<Data.SupplyRefundProduct> _stocks;
        SupplierView _supplier;
        SupplyRefundCart _cart;
        /// <summary>
        /// Null when nothing is selected or the selected item is not a Store.
        /// </summary>
        protected Store SelectedStore => cmbStores.SelectedItem as Store;

        protected void ShowStocks(List<Data.SupplyRefundProduct> value)
        {
            // Clearing ItemsSource first makes the list rebind even when the same list instance is
            // passed again.
            lstSupplies.ItemsSource = null;
            lstSupplies.ItemsSource = value;
            System.Windows.Data.CollectionViewSource.GetDefaultView(lstSupplies.ItemsSource).Refresh();
        }

        protected SupplyRefundCart Cart
        {
            get => _cart;
            // The setter rebinds even when given the same instance, so `Cart = Cart` is how
            // in-place changes reach the screen; value must not be null because its Items and
            // Total are read.
            set
            {
                _cart = value;
                lstCart.ItemsSource = null;
                lstCart.ItemsSource = value.Items;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lstCart.ItemsSource).Refresh();
                txCount.Text = $"No of Items: {value.Items.Count}";

                txTotal.Text = value.Total.ToString("N2");
            }
        }

        /// <summary>
        /// One repository instance serves every lookup and save in this control.
        /// </summary>
        Repository.Stocks _rep = new Repository.Stocks();


        public Refund()
        {
            try
            {
                this.InitializeComponent();
                Cart = new SupplyRefundCart();

                cmbStores.ItemsSource = _rep.GetStores(App.CurrentUser);
                // If this raises SelectionChanged, Filter returns at once because _stocks is still
                // null here.
                cmbStores.SelectedIndex = 0;

                // Sets the title, button text and disabled Submit for the no-supplier state.
                SetSupplier(null);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message );
            }
        }

        private void btnSelectSupplier_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var suppliers = _rep.GetSupplierViews();
                var dig = new RefundSupplierDialog(suppliers);
                dig.ShowDialog();
                // Only a confirmed dialog changes the supplier, and doing so also empties the
                // cart.
                if (dig.DialogResult.GetValueOrDefault())
                {
                    SetSupplier(dig.Supplier);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message );
            }
        }

        private void btnSelectInvoice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dig = new Sales.ReceiptDialog();
                dig.ShowDialog();
                if (dig.DialogResult.GetValueOrDefault())
                {
                  

                    // Throwing inside the try turns a missing supply into an alert through the
                    // catch below.
                    var suppy = _rep.GetSupply(dig.ReceiptNo) ?? throw new InvalidOperationException("Supply not found with " + dig.ReceiptNo);

                    // This has to run before the loop: it reloads _stocks, which the loop matches
                    // against, and replaces Cart, so running it afterwards would discard the added
                    // lines.
                    SetSupplier(_rep.GetSupplierView(suppy.TransactorId) ?? throw new InvalidOperationException("Supplier not found"));


                    List<string> notAdded = new List<string>();
                    // Only lines of type Supply are taken; other stock lines on the receipt are
                    // ignored.
                    foreach(var item in suppy.Stocks.Where(x => x.Type == StockTypes.Supply))
                    {
                        
                        // Matches the supplier's stock in the supply line's own store, whichever
                        // store is being shown.
                        var product = _stocks.FirstOrDefault(x => x.ProductId == item.ProductId && x.StoreId == item.StoreId);

                        // Lines with no matching stock row are collected by description and
                        // reported together after the loop.
                        if(product == null)
                        {
                            notAdded.Add(item.Description);
                            continue;
                        }
                        

                        // Each line starts at the quantity originally received (StockIn), with
                        // availability taken from the matched stock row.
                        Cart.AddItem(new SupplyRefundCartItem
                        {
                            ProductId = item.ProductId,
                            Price = item.Price,
                            Quantity = item.StockIn,
                            StoreId = item.StoreId,
                            Remarks = "",
                            Description =  item.Description,

                            AvailableQuantity = product.TotalQuantity,
                            AvailableInStore = product.Quantity

                        });
                    }

                    // Reassigning after the in-place AddItem calls refreshes the list, count and
                    // total once.
                    Cart = Cart;

                    if(notAdded.Count > 0)
                    {
                        App.Alert("These items could not be added:\n\n" + string.Join("\n", notAdded)  );
                    }

   
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message );
            }
        }



        private void bnClose_Click(object sender, RoutedEventArgs e)
        {
            SetSupplier(null);
        }

        /// <summary>
        /// Any supplier change, including to null, throws away the current cart; Submit is enabled
        /// only while a supplier is set.
        /// </summary>
        void SetSupplier(SupplierView supplier)
        {
            _supplier = supplier;
            Cart = new SupplyRefundCart();

            btnSubmit.IsEnabled = supplier != null;

            if (supplier == null)
            {

                _stocks = null;
          
                btnSelectSupplier.Content = "Select Supplier";
                // Shows an empty list so no rows from the previous supplier remain visible.
                ShowStocks(new List<Data.SupplyRefundProduct>());

                txTitle.Text = "SUPPLY REFUND - SELECT SUPPLIER".ToUpper();

                return;
            }

            btnSelectSupplier.Content = "Change Supplier";
            txTitle.Text = ("SUPPLY REFUND TO " + supplier.FullName).ToUpper();

            // Loads the supplier's stock for all stores; Filter then applies the store and search
            // text.
            _stocks = _rep.GetStocksForSupplyRefund(supplier.SupplierId);
            Filter();
        }



        private void cmbStores_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Filter();
        }

       

        private void txtQ_KeyUp(object sender, string e)
        {
            Filter();
        }

        /// <summary>
        /// Store and search filters stack: with store 2 selected and text "abc", only rows with
        /// StoreId 2 whose Tags.Search("abc") is true are shown; an empty search box skips the
        /// second filter.
        /// </summary>
        void Filter()
        {
            try
            {
                if (_stocks == null)
                {
                    return;
                }

                var result =  _stocks.AsQueryable();

                if (cmbStores.SelectedIndex >= 0)
                {
                    result = result.Where(x => x.StoreId == SelectedStore.StoreId);
                }

               
                if (!string.IsNullOrEmpty(txtQ.Text))
                {
                    result = result.Where(x => x.Tags.Search(txtQ.Text));
                }

                ShowStocks(result.ToList());
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message );
            }
        }



        /// <summary>
        /// Opens the refund dialog for the highlighted stock row, pre-filled with the first cart
        /// line that has the same ProductId if one exists.
        /// </summary>
        private void lmRefund_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstSupplies.SelectedIndex < 0)
                {
                    return;
                }

                var model = (Data.SupplyRefundProduct)lstSupplies.SelectedItem;
   
                var dig = new RefundDialog( model, _supplier );
                if(Cart.Items.Exists(x=> x.ProductId == model.ProductId))
                {
                    dig.SetItem(  Cart.Items.First(x=> x.ProductId == model.ProductId ));
                }

                dig.ShowDialog();
                if (dig.DialogResult.Value)
                {
                    var newCart = Cart;
                    newCart.AddItem(dig.Model);
                    Cart = newCart;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message );
            }
        }

        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each cart row's buttons carry that row's cart item as DataContext, which
                // identifies the line to change.
                var item = (SupplyRefundCartItem)((Button)e.Source).DataContext;
                var newCart = Cart;
                // Passes the line's AvailableInStore along with its key.
                newCart.IncreaseQty(item.Key, item.AvailableInStore);
                Cart = newCart;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message );
            }
        }

        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = (SupplyRefundCartItem)((Button)e.Source).DataContext;
                var newCart = Cart;
                newCart.DecreaseQty(item.Key);
                Cart = newCart;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message );
            }
        }

        private void btnItemX_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = (SupplyRefundCartItem)((Button)e.Source).DataContext;
                var newCart = Cart;
                newCart.RemoveItem(item.Key);
                Cart = newCart;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message );
            }
        }

        private void lmRemoveCartItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    var newCart = Cart;
                    // Removes by the selected position in the cart list, not by item key.
                    newCart.RemoveItem(lstCart.SelectedIndex);
                    Cart = newCart;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message );
            }
        }

        private void lmClearCart_Click(object sender, RoutedEventArgs e)
        {
            Cart = new SupplyRefundCart();
        }

        private void lmDetails_Click(object sender, RoutedEventArgs e)
        {
            var det = new RefundDetailsDialog();
            // The details dialog is bound straight to the cart's item list.
            det.lst.ItemsSource = Cart.Items;
            det.ShowDialog();
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Does nothing with an empty cart or no supplier.
                if (!Cart.Items.Any() || _supplier == null)
                {
                    return;
                }

                // Answering No to the confirmation aborts before anything is saved.
                if (App.Alert("You are about to return these products to\n" + _supplier.FullName + "\n\nAre you sure you want to continue?", MessageBoxButton.YesNo) == MessageBoxResult.No)
                    return;

                var cart = Cart;
                cart.Supplier = _supplier ;
                // The store saved with the cart is whichever store the combo box shows at submit
                // time, although each line also carries its own StoreId.
                cart.Store = SelectedStore;

                _rep.Save( cart, App.CurrentUser, App.CurrentPOS, out _);

                App.Alert("The refund was successfully, please be sure to update \nthe pending list when the products have been picked up by \nor sent to the supplier.");

                // Clears the search text, then SetSupplier(null) empties the cart and the stock
                // list for the next refund.
                txtQ.Text = "";

                SetSupplier(null);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message );
            }
        }

        private void lmPending_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The pending-refunds dialog gets the repository so it can act on the list itself.
                var dig = new PendingRefundDialog(_rep.GetPendingSupplyRefund(), _rep);
                dig.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message );
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reloads the current supplier's stock and reapplies the current store and search
                // filters.
                _stocks = _rep.GetStocksForSupplyRefund(_supplier.SupplierId);
                Filter();
            }
            catch (Exception ex)
            {
                App.Alert( ex.Message );
            }
        }

        /// <summary>
        /// Sizes both lists to fill the remaining height: with ActualHeight 900 and TopPanel 100,
        /// lstSupplies gets 900 - 145 = 755, never below 0. The cart column is 600 wide above 1600,
        /// 500 above 1280, otherwise 400, so exactly 1280 gives 400.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Skipped until layout has given the control a height.
            if (this.ActualHeight <= 0)
            {
                return;
            }

            lstSupplies.Height = Math.Max(0, this.ActualHeight - (TopPanel.ActualHeight + 45));
            lstCart.Height = Math.Max(0, this.ActualHeight - (CartBtnWrp.ActualHeight + CartTotalWrp.ActualHeight + 43));

            if (this.ActualWidth > 1600)
            {
                CartColumn.Width = new GridLength(600);
            }
            else if (this.ActualWidth > 1280)
            {
                CartColumn.Width = new GridLength(500);
            }
            else
            {
                CartColumn.Width = new GridLength(400);
            }
        }
    }
}
