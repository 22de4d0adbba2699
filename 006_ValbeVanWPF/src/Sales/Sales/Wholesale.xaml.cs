/*
 * A WPF screen for wholesale sales. It loads the store's wholesale items into the grid `dg`,
 * filters and sorts them, and builds a `Cart` from grid selection, the on-screen keypad, barcode
 * keystrokes and menu actions. On load the cart is rebuilt from one source: a recalled layaway, a
 * previous transaction, the saved wholesale cart, or a pending invoice. The source is chosen from
 * the `App`-level ids, and each id is cleared once it has been read. Every cart change is
 * reassigned through the `Cart` property to refresh the list and totals, then sent to the pole
 * display and saved. Checkout runs through `SalesDialog`, after which `Refresh` swaps this control
 * for a new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Desktop;
using ValbeVan.Common.Desktop.Storage;
using ValbeVan.WPF.Dialogs;
using Run = System.Windows.Documents.Run;

namespace ValbeVan.WPF.Sales.Sales
{
    public partial class Wholesale
    {
        /// <summary>
        /// Repository used for everything the screen reads or writes: store items, stock in other
        /// stores, transfer requests, layaways, journals and invoices.
        /// </summary>
        private readonly Stocks _rep = new Stocks();
        /// <summary>
        /// Keystrokes collected by `this_KeyUp` until Enter. They are discarded by
        /// `BarcodeTimer_Tick` when no key arrives within 100 ms, or after a code matches an item.
        /// </summary>
        private string _barcode;
        private DispatcherTimer _barcodeTimer;
        /// <summary>
        /// Read from config once, when the control is built. It decides whether an adjusted price
        /// on a cart line, a saved line or an invoice deal price is kept in place of the item's
        /// list price.
        /// </summary>
        private readonly bool _customPriceAllowed = App.Config.SetPriceAtSales || App.Config.EnableSalesPriceAdjustment;

        /// <summary>
        /// Type-ahead prefix for `dg_KeyUp`. `TypeTimer_Tick` empties it one second after the last
        /// key, and so does a prefix that matches no description.
        /// </summary>
        private string _txt;
        private DispatcherTimer _typeTimer;
        /// <summary>
        /// `_path` and `_descending` are passed by ref to `Common.OrderGridView`, so the last
        /// sorted column and its direction carry over from one header click to the next.
        /// </summary>
        private string _path = string.Empty;
        /// <summary>
        /// Passed to `Cart.AddItem`. `btn_Click` sets it to true after a keypad digit. Adds,
        /// selection changes and `DisplayTemp` set it back to false.
        /// </summary>
        private bool _replaceQty;
        /// <summary>
        /// Profile id handed to `Common.GetNewCart` each time a fresh cart is built.
        /// </summary>
        private readonly int _profileId;
        private bool _descending;
        /// <summary>
        /// Customer last applied through `SetCustomer`. A cancelled checkout uses it to put the
        /// customer display back.
        /// </summary>
        private CustomerModel _currentCustomer;

        public Wholesale()
        {
            InitializeComponent();
            // Reloads the signed-in user by id, so role checks made while the screen is built use
            // current data.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.UserId);
            // With the till closed the whole control is disabled. `Refresh` relies on this when
            // checkout finds the till closed.
            IsEnabled = Common.TillIsOpen();
        }

        /// <summary>
        /// GridView column header clicked
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Returns the list reordered by the clicked header and updates `_path` and
            // `_descending` for the next click.
            SalesItems = Common.OrderGridView(SalesItems, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }



        /// <summary>
        /// Sales List
        /// </summary>
        protected List<WholesaleItem> SalesItems
        {
            get
            {
                // The cast holds because the setter is the only place this code assigns
                // `dg.ItemsSource`, and it always assigns a `List<WholesaleItem>`.
                return (List<WholesaleItem>)dg.ItemsSource;
            }
            set
            {
                // Setting the source to null first makes the grid rebind even when the same list
                // instance is assigned again.
                dg.ItemsSource = null;
                dg.ItemsSource = value;
                CollectionViewSource.GetDefaultView(dg.ItemsSource).Refresh();
            }
        }

        private SaleSortItem SelectedSorting
        {
            // `cmbOrder` holds `ListItem` entries whose `Id` is a `SaleSortItem` value. With
            // nothing selected, the `as` cast yields null and reading `Id` throws.
            get { return (SaleSortItem)(cmbOrder.SelectedItem as ListItem).Id; }
        }

        /// <summary>
        /// Item that is selected, ready to be added to Cart
        /// </summary>
        protected CartItem TempProduct { get; set; }

        /// <summary>
        /// Keypad digits as typed. `btn_Click` converts the string into `TempProduct.Quantity`.
        /// </summary>
        private string SQuantity { get; set; }

        /// <summary>
        /// Full, unfiltered item list from `LoadProducts`. `SalesItems` holds only the filtered and
        /// sorted view. Key and product lookups for cart lines go against this list.
        /// </summary>
        private List<WholesaleItem> _salesItems;
        private List<int> _depts;

        private Cart _cart;

        /// <summary>
        /// Code that changes the cart must assign it back here, as in `Cart = cart`. The setter
        /// reapplies the profit and price-button flags, rebinds `lstCart` and rewrites the count,
        /// profit and total text.
        /// </summary>
        protected Cart Cart
        {
            get { return _cart; }
            set
            {
                _cart = value;
                _cart.SetShowProfit(App.Config.ShowProfitOnSales && App.CurrentUser.HasRole(Roles.SetCosts));
                _cart.SetShowPriceButton(App.Config.EnableSalesPriceAdjustment && App.CurrentUser.HasRole(Roles.SalesPriceAdjustment));
                lstCart.ItemsSource = null;
                lstCart.ItemsSource = value.Items;
                CollectionViewSource.GetDefaultView(lstCart.ItemsSource).Refresh();
                // Only a count above one adds "s". For example, 1 gives "1 item", 3 gives "3
                // items" and 0 gives "0 item".
                txCount.Text = $@"{value.Items.Count} item{(value.Items.Count > 1 ? "s" : "")}";
                txProfit.Text = $@"{value.Profit:N2} profit";
                txTotal.Text = value.Gross.ToString("N2");
            }
        }


        /// <summary>
        /// On control loaded, set focus on first QTY textbox and register the "keypad keys"
        /// </summary>
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                txStore.Text = App.AppSettings.Store.Name;
                // Reloads the user by username before the role-dependent visibility settings below
                // are applied.
                App.CurrentUser = Shared.GetUser(App.CurrentUser.Username); // update...
                lmViewPacked.Visibility = App.Config.MonitorPackedInvoices ? Visibility.Visible : Visibility.Collapsed;
                txProfit.Visibility = App.Config.ShowProfitOnSales && App.CurrentUser.HasRole(Roles.SetCosts) ? Visibility.Visible : Visibility.Collapsed;
                btnAdd.IsEnabled = App.CurrentUser.HasRole(Roles.Sales);
                // If `Fresh` throws, the outer catch skips the rest of this method, including
                // creation of the timers that `this_KeyUp` uses.
                Fresh();

                // register the barcode read timers
                _barcodeTimer = new DispatcherTimer();
                _barcodeTimer.Tick += BarcodeTimer_Tick;
                // Barcode keys must follow each other within 100 ms. A longer gap lets the tick
                // clear the buffer, so slow manual typing is not taken for a code.
                _barcodeTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);

                _typeTimer = new DispatcherTimer();
                _typeTimer.Tick += TypeTimer_Tick;
                // One-second window for the grid's type-ahead prefix.
                _typeTimer.Interval = new TimeSpan(0, 0, 0, 1);

                txtQ.Focus();

                // When the transfer notification reports true, `Refresh` swaps in a new instance
                // of the screen.
                if (Common.ShowPendingTransferNotification(_rep))
                    Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }

        /// <summary>
        /// Load all data on this context
        /// </summary>
        private void Fresh()
        {
            // Departments come from config when any configured id is positive, or else from the
            // app's default when that is positive. Otherwise the list stays empty. For example,
            // config [0, 0] with default 4 gives [4].
            _depts = new List<int>();
            if (App.Config.DefaultDepartmentIds.Any(x => x > 0))
                _depts.AddRange(App.Config.DefaultDepartmentIds);
            else if (App.AppSettings.DefaultDepartmentId > 0)
                _depts.Add(App.AppSettings.DefaultDepartmentId);

            // "All Categories" is the first entry, and `Filter` treats index 0 as no category
            // filter.
            cmbCategories.ItemsSource = Report.GetCategories(_depts.ToArray(), "All Categories");
            cmbCategories.SelectedIndex = 0;

            cmbOrder.ItemsSource = Shared.GetSortTypes();
            cmbOrder.SelectedIndex = 0;

            // The handlers are subscribed only after this first load. That keeps the
            // `SelectedIndex` assignments above from running `Filter` or `SortSalesItem` while
            // `_salesItems` is still null.
            LoadProducts();

            cmbCategories.SelectionChanged += cmbCategories_SelectionChanged;
            cmbOrder.SelectionChanged += cmbOrder_SelectionChanged;

            dg.SelectedIndex = -1;
            // A fresh cart is needed before any restore, because the restore methods add their
            // lines to the current `Cart`.
            Cart = Common.GetNewCart(_profileId);

            // Restore order: a recalled layaway comes first, then a previous transaction, and only
            // then the saved cart and any pending invoice.
            if (App.LayAwayId > 0)
            {
                RetrieveLayAway(App.LayAwayId);
            }
            else if (App.TransactionId > 0)
            {
                // A failed recall (a sold item no longer in the list) is reported here, so the
                // screen still loads and its key timers are created.
                try { RetrievePrevSales(App.TransactionId); } catch (Exception ex) { App.Alert("System could not retrieve your previous sales due to some errors: " + ex.Message); }
            }
            else
            {
                try
                {
                    SimpleCart simpleCart = Shared.WholesalesCart.Get();

                    // The saved cart belongs to an invoice and no other invoice is waiting.
                    // Passing true lets `RetrieveSimpleCart` reload that invoice instead of the
                    // saved lines.
                    if (simpleCart.InvoiceId > 0 && App.InvoiceId <= 0)
                    {
                        RetrieveSimpleCart(simpleCart, true);
                    }
                    else
                    {
                        // A pending invoice is loaded on its own. The saved cart is merged in
                        // first only when `MergePresaleItems` is on. With no invoice waiting, just
                        // the saved cart comes back.
                        int invoiceId = App.InvoiceId;

                        if (invoiceId <= 0 || App.Config.MergePresaleItems)
                            RetrieveSimpleCart(simpleCart, true);

                        if (invoiceId > 0)
                            RetrieveInvoice(invoiceId);
                    }
                }
                catch (Exception ex)
                {
                    App.Log($@"Error retrieving sales cart: {ex}", LogType.ErrorLog);
                    App.Alert("System could not retrieve your revious sales due to some errors: " + ex.Message);
                }
            }
            // Whatever was restored, the screen starts with no selected item and an empty search
            // box.
            TempProduct = null;
            DisplayTemp();
            ResetQBox();
        }

        /// <summary>
        /// Load products in current store
        /// </summary>
        private void LoadProducts()
        {
            // Loads the store's wholesale items for the chosen departments. The packed-invoice
            // flag and the assort-quantities role are passed as the repository's own options.
            _salesItems = _rep.GetStoreWholeSaleItems(App.AppSettings.Store.Id, App.Config.MonitorPackedInvoices, App.CurrentUser.HasRole(Roles.AssortQuantities), _depts.ToArray()).ToList();
            txPrice.Text = "Wholesale".ToUpper();
            // The first view is ordered by description. The sort combo is not applied until
            // `Filter` or a sort change runs.
            SalesItems = _salesItems.OrderBy(x => x.Description).ToList();
        }


        /// <summary>
        /// Clear the search box and show all items
        /// </summary>
        public void ClearSearch()
        {
            txtQ.Focus();
            txtQ.Text = string.Empty;
            // Null arguments are fine because the handler ignores them and only calls `Filter`. An
            // empty query matches every item, so the whole list in the selected category comes
            // back.
            txtQ_KeyUp(null, null);
        }

        /// <summary>
        /// Set this control's memory cart to current cart
        /// </summary>
        private void SetUniversalCart()
        {
            // Writes the current cart's simple form to the wholesale cart store that `Fresh` reads
            // on the next load.
            Shared.WholesalesCart.Save(Cart.SimpleCart);
        }

        /// <summary>
        ///  Reset QTY textbox to blank
        /// </summary>
        private void ResetQBox()
        {
            txtQ.Text = "";
        }

        /// <summary>
        /// Update and show current selected stock
        /// </summary>
        private void DisplayTemp()
        {
            // With no selected item the summary line is blanked.
            if (TempProduct == null)
            {
                txSelected.Text = "";
                return;
            }

            // Setting `Text` to empty removes the previous runs before the new ones are added. For
            // example, quantity 3 of "Rice 50kg" with gross 4500 shows "3 x Rice 50kg = 4,500.00".
            txSelected.Text = "";
            txSelected.Inlines.Add(new Run($@"{TempProduct.Quantity} x ") { FontWeight = FontWeights.Black });
            txSelected.Inlines.Add(new Run(TempProduct.Description + " ") { FontWeight = FontWeights.Medium });
            txSelected.Inlines.Add(new Run($@"= {TempProduct.Gross:N2}") { FontWeight = FontWeights.UltraBold });

            // Any display refresh drops the replace-quantity flag. That is why `btn_Click` sets
            // the flag only after calling this method.
            _replaceQty = false;
        }

        private void DisplayPole()
        {
            // Sends the line count and the tax-inclusive total to the pole display on the
            // configured port.
            Shared.DisplayOnPole("No of Items: " + Cart.Items.Count, "Total Amt: " + $@"{Cart.TotalWithTax:N2}", App.PoleDisplayPort);
        }

        /// <summary>
        /// Called after every cart change, so the pole display and the saved cart stay in step with
        /// what is on screen.
        /// </summary>
        private void DisplayAndSerialize()
        {
            DisplayPole();
            SetUniversalCart();
        }

        private void lblCustomer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dialog = new SelectCustomerDialog();
                dialog.ShowDialog();

                // `GetValueOrDefault` treats a null dialog result as a cancel.
                if (dialog.DialogResult.GetValueOrDefault())
                    SetCustomer(dialog.Customer);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void SetCustomer(CustomerModel customer)
        {
            // A null `customer` throws at `ToSimple` and is alerted by the caller's catch.
            _currentCustomer = customer;
            Cart.SetCustomer(customer.ToSimple());
            // An unnamed customer is shown as "Cash Customer".
            lblCustomer.Content = Cart.Customer.Name ?? "Cash Customer";
            // Shows the customer's balance, credit limit and remaining credit, in that order.
            txCustomerBalances.Text = $@"{customer.Balance:N2} ⦁ {customer.CreditLimit:N2} ⦁ {customer.GetCreditLimitLeft():N2}";
            lblResetCustomer.Visibility = customer.Id > 0 ? Visibility.Visible : Visibility.Collapsed;
            // Reassigning the same cart runs the setter again, so the list and totals redraw with
            // the new customer.
            Cart = Cart;
            DisplayAndSerialize();
        }

        private void lblResetCustomer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ResetCustomer();
        }

        /// <summary>
        /// Reset Cart Customer
        /// </summary>
        private void ResetCustomer()
        {
            // A blank model clears the cart customer. The reset link is shown only when a
            // customer's `Id` is positive.
            SetCustomer(new CustomerModel());
        }

        private void lmRecall_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new LayAwayDialog(_rep, LayawaySource.Wholesale);
                dialog.ShowDialog();
                if (dialog.DialogResult.GetValueOrDefault())
                {
                    // The ids are only stored here. `Refresh` creates a new instance whose `Fresh`
                    // reads `App.LayAwayId` and restores the layaway.
                    App.LayAwayId = dialog.LayAway.LayAwayId;
                    App.PriceProfileId = dialog.LayAway.ProfileId;
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            Filter();
        }

        private void cmbCategories_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Filter();
        }

        private void cmbOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sorts the full `_salesItems`, so the grid shows every item in the chosen order until
            // `Filter` runs again.
            SalesItems = Shared.SortSalesItem(_salesItems, SelectedSorting);
        }
        
        public void Filter()
        {
            try
            {
                // Items match when their `Tags` contain the lowercased query, plus the selected
                // category id when the index is above 0. Matches are ordered by description before
                // `SortSalesItem` applies the chosen order.
                SalesItems = cmbCategories.SelectedIndex > 0
                    ? Shared.SortSalesItem(_salesItems.Where(x => x.CategoryId == ((ListItem)cmbCategories.SelectedItem).Id && x.Tags.Contains(txtQ.Text.ToLower())).OrderBy(x => x.Description).ToList(),
                    SelectedSorting)
                    : Shared.SortSalesItem(_salesItems.Where(x => x.Tags.Contains(txtQ.Text.ToLower())).OrderBy(x => x.Description).
                    ToList(), SelectedSorting);
            }
            catch (Exception ex)
            {
                // If filtering fails, the grid falls back to the full item list and the error is
                // shown.
                SalesItems = _salesItems;
                App.Alert(ex.Message);
            }
        }



        private void txtQ_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ClearSearch();
        }

        /// <summary>
        /// On selection of item changed, set this item as selected item and display its description and price
        /// </summary>
        private void dg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index -1 means the selection was cleared, for example by
                // `lstCart_SelectionChanged` or a barcode add, and is ignored.
                if (dg.SelectedIndex >= 0)
                {
                    var product = (WholesaleItem)dg.SelectedItem;

                    // The keypad's decimal key is enabled only for items that allow fractional
                    // quantities.
                    btndot.IsEnabled = product.AllowFractions;

                    SetSelectedItem(product);
                    // If the item is already in the cart, its line is selected and scrolled into
                    // view. This can raise `lstCart_SelectionChanged`, which reselects the product
                    // in `dg`.
                    if (Cart.Items.Count(x => x.Key == TempProduct.Key) > 0)
                    {
                        var itm = Cart.Items.First(x => x.Key == TempProduct.Key);
                        lstCart.SelectedItem = itm;
                        lstCart.ScrollIntoView(itm);

                        // Keeps a line's adjusted price on the new selection, so adding the item
                        // again does not go back to the list price.
                        if (_customPriceAllowed && itm.PriceAdjusted)
                            TempProduct.Price = itm.Price;
                    }

                    // Clears the keypad buffer so the next digit starts a new quantity, not one
                    // appended to the last item's.
                    SQuantity = string.Empty;
                    _replaceQty = false;
                    DisplayTemp();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void SetSelectedItem(WholesaleItem itm)
        {
            // Builds the pending cart item at quantity 1 and the item's own price. It carries the
            // item's stock, cost, tax, category and wholesale-unit data, plus the configured tax
            // mode and rate. The item type is `Stock`.
            TempProduct = new CartItem(itm.ProductId, itm.Description, 1, itm.Price, false, itm.CostPrice,
                itm.StoreId, itm.Stock, itm.TotalStocks, false, itm.Taxable, itm.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode,
                App.Config.TaxRate, CartItemType.Stock, itm.ManufacturerId, itm.CategoryId, itm.DepartmentId,
                itm.Threshold, itm.WholeSaleId, itm.Name, 0);
        }

        /// <summary>
        /// On cart list item's selection changed, set this item as selected item and display its description and price
        /// </summary>
        private void lstCart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    // Clearing `dg` first makes the assignment below raise a selection change even
                    // when the same product was already selected.
                    dg.SelectedIndex = -1;
                    var itm = (CartItem)lstCart.SelectedItem;
                    // The cart line's `Key` is matched against each item's `key`. If the item is
                    // no longer loaded, `First` throws and the error is alerted.
                    var product = _salesItems.First(x => x.key == itm.Key);
                    dg.SelectedItem = product;
                    dg.ScrollIntoView(product);
                    _replaceQty = false;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// On click on any "number button", set QTY to be that number
        /// </summary>
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The digit is taken from the button's name: "btn" is removed and "dot" becomes
                // ".". For example, a press on "btn1" and then "btn2" makes "12", so the quantity
                // is 12.
                SQuantity += ((Button)sender).Name.Replace("btn", string.Empty).Replace("dot", ".");
                // A lone 0 is not a valid quantity for a whole-unit item, so it is raised to 1.
                if (SQuantity == "0" && !TempProduct.AllowFraction) SQuantity = "1";
                TempProduct.Quantity = Convert.ToDouble(SQuantity);
                DisplayTemp();
                // Set after `DisplayTemp`, which clears the flag. The empty catch means keypad
                // presses do nothing while no item is selected.
                _replaceQty = true;
            }
            catch
            {
                // ignored
            }
        }

        private void btnCE_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SQuantity = string.Empty;
                // CE returns the pending quantity to 1 and empties the digit buffer.
                TempProduct.Quantity = 1d;
                _replaceQty = false;
                DisplayTemp();
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Add selected item to cart, requesting it from other stores if enabled
        /// </summary>
        private void lmAdd_Click(object sender, RoutedEventArgs e)
        {
            // With auto-request on, the add goes through `AddAndRequest` with quantity 1. If
            // exactly one other store has stock, that creates a transfer request for 1 without a
            // dialog.
            if (App.Config.AutoRequestProductOnSales)
                AddAndRequest((WholesaleItem)dg.SelectedItem, 1);
            else AddToCart();
        }



        

        /// <summary>
        /// Price button on each list item is clicked. Add this item to cart or change its price (if enabled)
        /// </summary>
        private void AddFromList(object sender, RoutedEventArgs e)
        {
            try
            {
                // `e.Source` is the row's price button, and its `DataContext` is that row's item.
                // Selecting it replaces `TempProduct`, so the add uses quantity 1 and ignores any
                // keypad entry.
                var itm = (WholesaleItem)((Button)e.Source).DataContext;
                SetSelectedItem(itm);
                AddToCart();
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }

        /// <summary>
        /// On clicked on pricing menu, show pricing and possibly request pos
        /// </summary>
        private void lmAddPrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dg.SelectedIndex >= 0)
                {
                    var itm = (WholesaleItem)dg.SelectedItem;

                    // The price dialog gets the stored product and the item's quantity, with
                    // quantity checking on.
                    var dialog = new PricesDialog(_rep.GetProduct(itm.ProductId), itm.Quantity,
                        checkQty: true);
                    dialog.ShowDialog();
                    if (dialog.DialogResult.Value)
                    {
                        // `TempProduct` already refers to this row, because selecting the row ran
                        // `dg_SelectionChanged`.
                        TempProduct.Quantity = dialog.Quantity;
                        DisplayTemp();
                        if (App.Config.AutoRequestProductOnSales)
                            AddAndRequest(itm, dialog.Quantity);
                        else
                            AddToCart();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmViewPacked_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dg.SelectedIndex >= 0)
                {
                    var itm = (WholesaleItem)dg.SelectedItem;
                    // Shows the product name in capitals together with the packed items the
                    // repository holds for it.
                    var dialog = new PackedItemsDialog
                    {
                        txtProduct = { Text = itm.Description.ToUpper() },
                        lstPrices = { ItemsSource = _rep.GetPackedItems(itm.ProductId) }
                    };
                    dialog.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmAddNRequest_Click(object sender, RoutedEventArgs e)
        {
            if (dg.SelectedIndex >= 0)
                AddAndRequest((WholesaleItem)dg.SelectedItem);
        }

        private void AddAndRequest(WholesaleItem product, double qty = 0)
        {
            try
            {
                // Without the `SetPrice` role, nothing is requested or added and no message is
                // shown.
                if (!App.CurrentUser.HasRole(Roles.SetPrice)) return;

                // Only other stores with positive stock are considered. If there are none, the
                // request step is skipped and the item is added as it is.
                var stocks = _rep.GetProductStockInStores(product.ProductId).Where(x => x.StoreId != Cart.StoreId && x.Quantity > 0).ToList();
                if (stocks.Count() > 0)
                {
                    StoreRequest request;

                    // The dialog is needed when the user must pick among several stores, or when
                    // no quantity was given.
                    if (stocks.Count() > 1 || qty == 0)
                    {
                        var dialog = new RequestDialog(product, stocks, qty);
                        dialog.ShowDialog();
                        if (dialog.DialogResult.Value)
                        {
                            TempProduct.Quantity = dialog.Quantity;
                            TempProduct.AvailableQty = dialog.AvailableQuantity;
                            request = dialog.Request;
                        }
                        else return;
                    }
                    else
                    {
                        TempProduct.Quantity = qty;
                        // With one store and a known quantity, the request is built directly. For
                        // example, 4 here and 10 in the other store with qty 2 gives an available
                        // 14 and a request for 2 from that store.
                        TempProduct.AvailableQty = product.Quantity + stocks.First().Quantity;

                        request = new StoreRequest
                        {
                            FromStoreId = App.AppSettings.Store.Id,
                            ToStoreId = stocks.First().StoreId,
                            ProductId = product.ProductId,
                            Quantity = qty
                        };
                    }

                    // A request for zero, such as one returned by the dialog, is not saved. The
                    // item is still added.
                    if (request.Quantity > 0)
                        _rep.Save(request);
                }
                DisplayTemp();
                AddToCart();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmAddW_Click(object sender, RoutedEventArgs e)
        {
            AddToCart();
        }

        /// <summary>
        /// On add to cart button is clicked.... add selected item to cart
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddToCart();
            // Focus goes to the grid, so typing continues with type-ahead and barcode input.
            dg.Focus();
        }

        /// <summary>
        /// Add selected item to cart and update cart item count and amounts
        /// </summary>
        private void AddToCart()
        {
            try
            {
                // Without the `SetPrice` role the add is ignored. With no pending item there is
                // nothing to add.
                if (!App.CurrentUser.HasRole(Roles.SetPrice)) return;
                if (TempProduct == null)
                    return;

                // A price is asked for under the flexible price model, or when price setting at
                // sales is on and the user holds the adjustment role. Cancelling the dialog
                // cancels the add.
                if (App.Config.PriceModel == (int)PriceModels.Flexible ||
                    (App.Config.SetPriceAtSales && App.CurrentUser.HasRole(Roles.SalesPriceAdjustment)))         // change price value
                {
                    //prompt for price
                    var dialog = new PriceDialog();
                    // The prompt starts from the price of an existing line with the same product
                    // `Id` and `WholeSaleId`, so repeat adds keep a price already set.
                    if (Cart.Items.Count(x => x.Id == TempProduct.Id && x.WholeSaleId == TempProduct.WholeSaleId) > 0)
                        dialog.txtPrice.Text =
                            Cart.Items.First(x => x.Id == TempProduct.Id && x.WholeSaleId == TempProduct.WholeSaleId)
                                .Price.ToString();
                    else
                        dialog.txtPrice.Text = TempProduct.Price.ToString();
                    dialog.ShowDialog();
                    if (dialog.DialogResult.GetValueOrDefault())
                    {
                        TempProduct.Price = dialog.Price;
                    }
                    else return;
                }
                var cart = Cart;
                // The price list is always empty here. `_replaceQty` is passed as the keypad left
                // it. Negative stock is blocked unless config allows it.
                cart.AddItem(TempProduct, new List<Price>(), _replaceQty, !App.Config.AllowNegative, App.Config.NegativeStockType);

                Cart = cart;
                txtQ.Focus();
                txtQ.SelectAll();
                // The keypad flag applies to one add only.
                _replaceQty = false;
                DisplayAndSerialize();
                // Scrolls to the line holding the added item.
                lstCart.ScrollIntoView(Cart.Items.First(x => x.Key == TempProduct.Key));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Remove selected item from cart
        /// </summary>
        private void RemoveFromCart()
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.SetPrice)) return;
                if (lstCart.SelectedIndex >= 0)
                {
                    var cart = Cart;
                    // Removal is by position. This works because `lstCart` is bound straight to
                    // `Cart.Items`, so list index and item index match.
                    cart.RemoveItem(lstCart.SelectedIndex);
                    Cart = cart;
                    DisplayAndSerialize();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRemoveCartItem_Click(object sender, RoutedEventArgs e)
        {
            RemoveFromCart();
        }

        /// <summary>
        /// On plus clicked on a cart item, increase the quantity
        /// </summary>
        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.SetPrice)) return;
                var itm = (CartItem)((Button)e.Source).DataContext; //give the model
                var cart = Cart;
                // For stock lines, the item's store quantity and total stocks are passed from
                // `_salesItems`. Other line types pass 0 for both.
                cart.IncreaseQty(itm.Key, new List<Price>(), !App.Config.AllowNegative, App.Config.NegativeStockType,
                    itm.Type == CartItemType.Stock ? _salesItems.First(x => x.key == itm.Key).Quantity : 0,
                    itm.Type == CartItemType.Stock ? _salesItems.First(x => x.key == itm.Key).TotalStocks : 0);
                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// On minus clicked on a cart item, decrease the quantity
        /// </summary>
        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.SetPrice)) return;
                var itm = (CartItem)((Button)e.Source).DataContext; //give the model
                var cart = Cart;
                // Stock lines are priced from the item list, and other lines keep their own price.
                cart.DecreaseQty(itm.Key, itm.Type == CartItemType.Stock ? _salesItems.First(x => x.key == itm.Key).Price : itm.Price, new List<Price>());
                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// On change price clicked on a cart item, change its price to a specified value
        /// </summary>
        private void btnChangePrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the config flag is checked here. Whether the button is visible also depends
                // on the role, through `SetShowPriceButton` in the `Cart` setter.
                if (App.Config.EnableSalesPriceAdjustment)
                {
                    var itm = (CartItem)((Button)e.Source).DataContext;
                    var dialog = new PriceAdjustmentDialog(itm.Price, itm.Quantity, itm.Cost);
                    dialog.ShowDialog();
                    if (dialog.DialogResult.GetValueOrDefault())
                    {
                        var cart = Cart;
                        cart.Items.First(x => x.Key == itm.Key).Price = dialog.Price;
                        // Marking the line adjusted lets `dg_SelectionChanged` and
                        // `RetrieveSimpleCart` keep this price when custom prices are allowed.
                        cart.Items.First(x => x.Key == itm.Key).PriceAdjusted = true;
                        Cart = cart;
                        DisplayAndSerialize();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// On remove cart item clicked, remove item from cart
        /// </summary>
        private void btnItemX_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.SetPrice)) return;
                var itm = (CartItem)((Button)e.Source).DataContext; //give the model
                var cart = Cart;
                // Removes by key, unlike `RemoveFromCart`, which removes by list position.
                cart.RemoveItem(itm.Key);
                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        



        /// <summary>
        /// Clear cart for new sales
        /// </summary>
        private void lmClearCart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The empty cart is saved too, so the next load does not bring the old lines back.
                Cart = Common.GetNewCart(_profileId);
                ItemsWrapper.Focus();
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        //show discount dialog and get discount
        private void lmDiscount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    var model = (CartItem)lstCart.SelectedItem; //give the model
                    // The dialog works from the selected line's gross amount.
                    var dialog = new DiscountDialog(model.Gross, true);
                    dialog.ShowDialog();
                    if (dialog.DialogResult.Value)
                    {
                        var cart = Cart;
                        // The percentage applies to the selected line only. The dialog's user is
                        // recorded as the one who gave the discount, and any coupons are dropped.
                        cart.Items.First(x => x.Key == model.Key).PercentDiscount = dialog.Discount;
                        cart.Discounter = dialog.User;
                        cart.Coupons = new List<Coupon>();
                        Cart = cart;
                        DisplayAndSerialize();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// On lay away is clicked, save it
        /// </summary>
        private void lmLayAway_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.SetPrice)) return;
                // An empty cart cannot be parked.
                if (Cart.Items.Count() == 0)
                    throw new InvalidOperationException("Please add some products to cart");
                // The cart's own layaway id is sent, so a recalled layaway is saved under that
                // same id. The JSON body is what `RetrieveLayAway` reads back.
                _rep.Save(new LayAway
                {
                    LayAwayId = Cart.LayawayId,
                    StaffId = App.CurrentUser.UserId,
                    EnteredOn = Shared.Now,
                    Source = LayawaySource.Wholesale,
                    ProfileId = App.PriceProfileId,
                    Tag = Shared.GenerateLayAwayTag(),
                    Amount = Cart.Gross,
                    Label = "",
                    JsonData = Shared.ObjectToString(Cart.SimpleCart)
                });

                // Clearing the saved cart stops the parked items from also being restored by the
                // next `Fresh`.
                Shared.WholesalesCart.Save(new SimpleCart());
                App.Alert("Items successfully saved to cache");
                Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void RetrieveLayAway(int layAwayId)
        {
            // Without the `Sales` role nothing is restored and `App.LayAwayId` stays set.
            if (!App.CurrentUser.HasRole(Roles.Sales)) return;

            LayAway lay = _rep.GetLayAway(layAwayId);

            if (!string.IsNullOrEmpty(lay.JsonData))
            {
                SimpleCart cart = Shared.StringToObject<SimpleCart>(lay.JsonData);
                // Stamping the id lets a later save reuse it. Passing false stops an invoice id
                // inside the stored cart from replacing the layaway's own lines.
                cart.LayawayId = lay.LayAwayId;
                // Its warning (lines that could not come back) is shown here, so the screen still
                // loads and the id below is cleared.
                try { RetrieveSimpleCart(cart, false); } catch (Exception ex) { App.Alert(ex.Message); }

                // The id is cleared only once a layaway with a body has been processed.
                App.LayAwayId = 0;
            }
        }

        private void RetrievePrevSales(int transactionId)
        {
            // Cleared first, so a failed recall is not tried again on the next load.
            App.TransactionId = 0;
            var cart = Cart;
            foreach (var itm in _rep.GetJournal(transactionId).Stocks)
            {
                // Each journal line is matched by product and wholesale unit. A missing match
                // throws, and the caller in `Fresh` alerts it.
                var product = _salesItems.First(x => x.ProductId == itm.ProductId && x.WholeSaleId == itm.StockWholeSale.WholeSaleId);
                // The journal line's stock value is passed as both stock figures.
                cart.AddItem(new CartItem(product.ProductId, product.Product, itm.Quantity, product.Price, false,
                    product.CostPrice, product.StoreId, itm.StockValue, itm.StockValue, false, product.Taxable, product.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode,
                    App.Config.TaxRate, CartItemType.Stock, product.ManufacturerId, product.CategoryId, product.DepartmentId,
                    product.Threshold, product.WholeSaleId, product.Name, 0), new List<Price>(), _replaceQty, !App.Config.AllowNegative,
                    App.Config.NegativeStockType);
            }

            Cart = cart;
            DisplayAndSerialize();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reloads the item list from the repository without touching the cart.
                ClearSearch();
                LoadProducts();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void RetrieveInvoice(int invoiceId)
        {
            try
            {
                var invoice = _rep.GetInvoice(invoiceId);

                // Falls back to the "admin" user when the invoice has no processor id.
                var staff = invoice.ProcessorId > 0 ? Shared.GetUser(invoice.ProcessorId) : Shared.GetUser("admin");

                var cart = Cart;
                cart.InvoiceId = invoice.InvoiceId;
                cart.PreSaleCode = invoice.InvoiceNo;
                cart.Preseller = staff;
                cart.DispenserId = invoice.PickerId;
                cart.CheckerIds = invoice.CheckerIds;
                cart.PickingItems = invoice.PickingItems;

                // A registered customer goes through `SetCustomer`, which also refreshes and saves
                // the cart. Otherwise the invoice's customer name is used, or "Cash Customer" when
                // that name is empty.
                if (invoice.CustomerId > 0)
                    SetCustomer(Shared.GetCustomerModel(invoice.CustomerId));
                else
                    cart.SetCustomer(new SimpleCustomer { Id = 0, Name = string.IsNullOrEmpty(invoice.Customer) ? "Cash Customer" : invoice.Customer });

                bool notAdded = false;
                foreach (var itm in invoice.InvoiceItems)
                {
                    try
                    {
                        // Invoice lines whose product and wholesale unit are not in the loaded
                        // list are dropped, and alerted once the invoice is shown.
                        var product = _salesItems.First(x => x.ProductId == itm.ProductId && x.WholeSaleId == itm.WholeSaleId);

                        // When custom prices are allowed and the invoice line has a positive deal
                        // price, that price is used and marked adjusted. For example, deal 9.50
                        // against a list price of 10 gives 9.50. With the setting off, the line
                        // gets 10.
                        cart.AddItem(new CartItem(product.ProductId, product.Product, itm.Quantity,
                            _customPriceAllowed && itm.DealPrice > 0 ? itm.DealPrice : product.Price, _customPriceAllowed && itm.DealPrice > 0, product.CostPrice,
                            product.StoreId,
                            itm.StockValue, itm.StockValue, false,
                            product.Taxable, product.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode,
                            App.Config.TaxRate, CartItemType.Stock, product.ManufacturerId, product.CategoryId, product.DepartmentId,
                            product.Threshold, product.WholeSaleId, product.Name, 0), new List<Price>(), _replaceQty, !App.Config.AllowNegative,
                            App.Config.NegativeStockType);
                    }
                    catch
                    {
                        notAdded = true;
                    }
                }

                if (invoice.InvoiceItems.Any(x => x.BoxId.HasValue))
                {
                    // Lines with a box are grouped by box id, and each group becomes one entry
                    // whose text joins its product ids. For example, box 3 holding products 11 and
                    // 12 gives (3, "11,12").
                    cart.InvoiceBoxes = invoice.InvoiceItems.Where(x => x.BoxId.HasValue).GroupBy(x => x.BoxId).Select(x =>
                        new ListItem(x.Key.Value, string.Join(",", x.Select(a => a.ProductId)))).ToList();
                }

                Cart = cart;
                DisplayAndSerialize();
                if (notAdded)
                    App.Alert("WARNING: Some items in this invoice could not be retrieved\nbecause they are not in the current list of items displayed");
            }
            catch
            {
                throw;
            }
            finally
            {
                App.InvoiceId = 0; // set to 0 to notify as not read.. ensure that the invoice does not loaded over and over again
            }
        }

        private void RetrieveSimpleCart(SimpleCart simpleCart, bool applyInvoiceOverride)
        {
            // A cart with no lines is ignored entirely, including its invoice id and customer.
            if (!simpleCart.Items.Any()) return;
            try
            {
                // The saved cart stands for an invoice, so that invoice is reloaded instead. If
                // reloading fails, the empty catch lets the saved lines be restored below.
                if (simpleCart.InvoiceId > 0 & applyInvoiceOverride)
                {
                    RetrieveInvoice(simpleCart.InvoiceId);
                    return;
                }
            }
            catch { }

            var cart = Cart;
            cart.InvoiceId = simpleCart.InvoiceId;
            cart.LayawayId = simpleCart.LayawayId;
            // The cart takes the saved price profile.
            cart.ProfileId = simpleCart.PriceProfileId;

            if (simpleCart.CustomerId > 0)
                SetCustomer(Shared.GetCustomerModel(simpleCart.CustomerId));

            var notAdded = false;
            foreach (var itm in simpleCart.Items)
            {
                try
                {
                    WholesaleItem product = _salesItems.First(x => x.ProductId == itm.ProductId && x.WholeSaleId == itm.WholeSaleId);


                    // Both stock figures are worked out as quantity × threshold. For example, 3
                    // units with threshold 12 gives 36.
                    cart.AddItem(new CartItem(product.ProductId, product.Description, itm.Quantity,
                        _customPriceAllowed && itm.PriceAdjusted ? itm.Price : product.Price, _customPriceAllowed && itm.PriceAdjusted, product.CostPrice,
                        product.StoreId, itm.Quantity * product.Threshold, itm.Quantity * product.Threshold, false,
                        product.Taxable, product.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode,
                        App.Config.TaxRate, CartItemType.Stock, product.ManufacturerId,
                        product.CategoryId, product.DepartmentId, product.Threshold, product.WholeSaleId, product.Name, 0),
                        new List<Price>(), _replaceQty, !App.Config.AllowNegative,
                        App.Config.NegativeStockType);
                }
                catch
                {
                    // Lines that fail are skipped, but the rest of the cart is still applied
                    // before the warning is raised; the exception reaches the caller's catch in
                    // Fresh or RetrieveLayAway.
                    notAdded = true;
                }
            }
            Cart = cart;
            // Only the pole display is updated. The stored cart is rewritten on the next change.
            DisplayPole();
            if (notAdded)
                throw new InvalidOperationException("WARNING: Some items in your previous sales could not be retrieved\nbecause they are not in the current list of items displayed");
        }

        /// <summary>
        /// Check out after verifying this current cart, get customer details/credit sales authorization and save the cart
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                #region validation

                if (Cart.Items.Count() == 0)
                    throw new InvalidOperationException("Please add some products to cart");

                // When `Customer` is null, the lifted comparison `null <= 0` is false, so this
                // check does not throw.
                if (App.Config.EnforceCustomer && Cart.Customer?.Id <= 0)
                    throw new InvalidOperationException("You must select a registered customer to complete this transaction");

                // Reloads the user before the till check. If the till is closed, `Refresh` brings
                // up a new instance, which its constructor disables.
                App.CurrentUser = Shared.GetUser(App.CurrentUser.UserId);
                if (!Common.TillIsOpen())
                {
                    Refresh();
                    return;
                }

                #endregion

                //reset discount
                Cart.PercentageDiscount = 0;
                // The cart-level discount and coupons are reset before checkout. Per-line
                // discounts stay in place.
                Cart.Coupons = new List<Coupon>();

                // Any watched item needs approval from a user with the `SalesAuthorization` role.
                // That user is recorded on the cart, and cancelling stops the checkout.
                if (Cart.Items.Count(x => x.Watched) > 0)
                {
                    var userDialog = new UserDialog(Roles.SalesAuthorization)
                    {
                        Title = "Authorize Sales",
                        txHeading = { Text = "This sales contains items under watch list, and therefore requires authorization,\nplease enter an administrative username and password to authorize sales." }
                    };
                    userDialog.ShowDialog();
                    if (userDialog.DialogResult.Value)
                        Cart.WatchlistAuthorizer = userDialog.User;
                    else throw new InvalidOperationException("Sales cannot continue without authorization");
                }

                // Any exception raised by these checks goes to the catch below, so the sales
                // dialog never opens.
                Shared.SalesCostsOk(Cart.Items);

                Shared.CheckStocks(Cart, App.CurrentUser, App.Config.NegativeStockType);
                // The final argument is passed as false to `SalesDialog`.
                var salesDialog = new SalesDialog(_rep, Cart, App.CurrentUser, false);
                salesDialog.ShowDialog();
                if (salesDialog.DialogResult.Value)
                {
                    App.Alert("Sales successful on " + salesDialog.ReceiptNo);
                    Refresh();
                }
                else
                {
                    // After a cancelled payment, the remembered customer is applied again, or a
                    // blank one if none was set. This also refreshes and saves the cart.
                    if (_currentCustomer == null)
                        ResetCustomer();
                    else SetCustomer(_currentCustomer);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        public void Refresh()
        {
            // The profile is reset and an empty cart is saved before the screen is replaced.
            App.PriceProfileId = -1;
            Cart = Common.GetNewCart(_profileId);
            DisplayAndSerialize();
            // The parent must be a `StackPanel`. The new instance takes the container's height,
            // and its `Loaded` handler runs `Fresh`, which reads any `App` ids set before this
            // call.
            var container = (StackPanel)Parent;
            var uc = (UserControl)Activator.CreateInstance(GetType());
            uc.Height = container.ActualHeight;
            container.Children.Clear();
            container.Children.Add(uc);
        }

        #region "Bar Code Readers Event handlers"

        private void this_KeyUp(object sender, KeyEventArgs e)
        {
            // Function keys go to `CatchFNKeys` and never reach the barcode buffer or its timer.
            if (Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
            {
                CatchFNKeys(e.Key.ToString());
                return; //take care of function keys
            }

            // The timer is stopped and then started again at the end, so the buffer is cleared 100
            // ms after the last key.
            _barcodeTimer.Stop();
            // Enter with collected keys looks for an item whose `Code` matches exactly. Without a
            // match, the buffer simply runs out on the timer.
            if ((e.Key.ToString().ToLower() == "return") && !string.IsNullOrEmpty(_barcode))
            {
                var matches = _salesItems.Where(x => x.Code == _barcode);
                if (matches.Count() > 0)
                {
                    #region Bar Code capture is done

                    dg.SelectedIndex = -1;
                    var itm = matches.First();
                    SetSelectedItem(itm);
                    SQuantity = string.Empty;
                    DisplayTemp();
                    AddToCart();
                    // Marks the Enter key as handled once it has completed a barcode add.
                    e.Handled = true;
                    _barcode = string.Empty;
                    dg.Focus();

                    #endregion
                }
            }
            else
                _barcode += e.Key.ToString().Replace("D", string.Empty);

            _barcodeTimer.Start();
        }



        private void BarcodeTimer_Tick(object sender, EventArgs e)
        {
            _barcode = "";
            _barcodeTimer.Stop();
        }

        private void dg_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Function keys do not take part in type-ahead.
                if (Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
                {
                    return;
                }
                _txt += e.Key.ToString().ToLower();
                // Searches the current filtered view for the first description that starts with
                // the prefix. For example, "b" then "r" within a second looks for "br". With no
                // match, `First` throws and the catch starts a new prefix.
                var itm = SalesItems.First(x => x.Description.ToLower().StartsWith(_txt));
                _typeTimer.Stop();
                // Setting null first makes the same item raise a selection change again.
                dg.SelectedItem = null;
                dg.SelectedItem = itm;
                dg.ScrollIntoView(itm);
                _replaceQty = false;
                _typeTimer.Start();
            }
            catch (Exception)
            {
                _txt = string.Empty;
            }
        }

        private void TypeTimer_Tick(object sender, EventArgs e)
        {
            _txt = string.Empty;
            _typeTimer.Stop();
        }

        #endregion

        private void CatchFNKeys(string key)
        {
            switch (key.ToLower())
            {
                // F3 empties the search box and shows all items in the selected category.
                case "f3": // search text box..
                    txtQ.Focus();
                    txtQ.Text = string.Empty;
                    txtQ_KeyUp(null, null);
                    break;
                // F8 adds only while the Add button is enabled, which needs the `Sales` role.
                // Clearing the flag first means the add does not replace the quantity.
                case "f8":
                    if (!btnAdd.IsEnabled) return;
                    _replaceQty = false;
                    btnAdd_Click(this, null);
                    dg.Focus();
                    break;
                case "f12":
                    // F12 checks out only while the Submit button is enabled. The null event
                    // arguments go unused by the handler.
                    if (!btnSubmit.IsEnabled) return;
                    btnSubmit_Click(this, null);
                    break;
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Fixed margins are subtracted from the control's height, with a floor at 0.
            ItemsWrapper.Height = Math.Max(0, ActualHeight - (TopPanel.ActualHeight + 92));
            lstCart.Height = Math.Max(0, ActualHeight - (CartBtnWrp.ActualHeight + CartTotalWrp.ActualHeight + 43));

            // The thresholds are strict. For example, a width of 1920 gives 600, 1440 gives 500,
            // and exactly 1280 gives 400.
            if (ActualWidth > 1600)
                CartColumn.Width = new GridLength(600);
            else if (ActualWidth > 1280)
                CartColumn.Width = new GridLength(500);
            else CartColumn.Width = new GridLength(400);
        }
    }
}
