/*
 * A WPF panel for building a proforma sale from a product list, in retail or trade mode depending
 * on App.ProformaSource. On load, Fresh picks the departments, fills the category and sort boxes,
 * loads products and prices, and then restores either the invoice in App.InvoiceId or the cart
 * saved for this mode. A product chosen by list selection, type-ahead, a scanned barcode or a row
 * button is staged in TempProduct. Keypad buttons set its quantity, and AddToCart merges it into
 * the cart. Most cart changes reassign the Cart property, which redraws the cart list and totals,
 * and then call DisplayAndSerialize to update the pole display and save the cart. Submitting opens
 * ProformaDialog with the invoice being edited, and on success Refresh swaps this control for a
 * new instance.
 */
using ValbeVan.Backup;
using ValbeVan.Common;
using ValbeVan.Common.Desktop.Storage;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Models;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using ValbeVan.Common.Desktop.Utilities;

namespace ValbeVan.WPF.Sales.Sales
{
    using ListItem = ValbeVan.Entities.ListItem;
    public partial class Proforma : UserControl
    {
        #region Initialisation

        /// <summary>
        /// Repository behind every load in this panel: products, prices, invoices and packed items.
        /// It is also handed to ProformaDialog and to the pending-transfer check.
        /// </summary>
        readonly Stocks _rep = new Stocks();
        /// <summary>
        /// Price profile in force. It comes from Common.GetProfileId, becomes -1 when LoadProducts
        /// finds no profile description, and is replaced by the customer's profile in retail mode.
        /// GetPrices returns price levels only while it is zero or less, unless
        /// PriceLevelOverProfile is set.
        /// </summary>
        int _profileId;
        /// <summary>
        /// Read once when the control is built. It decides whether adjusted or deal prices survive
        /// when an item is reselected or restored from an invoice or a saved cart.
        /// </summary>
        readonly bool _customPriceAllowed = App.Config.SetPriceAtSales || App.Config.EnableSalesPriceAdjustment;
        /// <summary>
        /// Barcode buffer built from keystrokes in this_KeyUp. The 100 ms timer below empties it
        /// after any pause, so only fast input ending in Return is looked up as a code.
        /// </summary>
        string _barcode;
        DispatcherTimer _barcodeTimer;
        /// <summary>
        /// Type-ahead text for the product list, cleared one second after the last key by
        /// _typeTimer.
        /// </summary>
        string _txt;
        DispatcherTimer _typeTimer;
        /// <summary>
        /// True only when the last action was keypad entry, because DisplayTemp resets it and
        /// btn_Click sets it again afterwards. It is passed to Cart.AddItem to control how the
        /// staged quantity is applied.
        /// </summary>
        bool _replaceQty;
        /// <summary>
        /// Invoice being edited, or 0 for a new one. It is sent to ProformaDialog together with
        /// _previousInvoiceNo.
        /// </summary>
        int _previousInvoiceId;
        /// <summary>
        /// Starts as a generated code and is replaced by the invoice number when an invoice is
        /// retrieved. It is blanked when the user chooses to start a new invoice after clearing the
        /// cart.
        /// </summary>
        string _previousInvoiceNo = Shared.GenerateCode();
        /// <summary>
        /// Sort column and direction, kept between header clicks through the ref arguments of
        /// Common.OrderGridView.
        /// </summary>
        string _path = string.Empty;
        bool _descending;


        /// <summary>
        /// Sorts the list as currently shown, so a search or category filter in force is kept while
        /// sorting.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            SalesItems = Common.OrderGridView(SalesItems, (GridViewColumnHeader)sender, ref _path, ref _descending);

        }
        /// <summary>
        /// Shown product list. The setter nulls ItemsSource first, so assigning the same list
        /// object still rebinds and refreshes the grid.
        /// </summary>
        protected List<WholesaleItem> SalesItems
        {
            get => (List<WholesaleItem>)dg.ItemsSource;
            set
            {
                dg.ItemsSource = null;
                dg.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(dg.ItemsSource).Refresh();
            }
        }
        /// <summary>
        /// Selected sort option read from the combo's ListItem Id. It needs a selection, which
        /// Fresh sets to index 0.
        /// </summary>
        SaleSortItem SelectedSorting => (SaleSortItem)(cmbOrder.SelectedItem as ListItem).Id;
        /// <summary>
        /// Item staged for adding. It stays null until a product is selected, and AddToCart does
        /// nothing while it is null.
        /// </summary>
        protected CartItem TempProduct { get; set; }
        /// <summary>
        /// Digits typed on the keypad for the staged item. It is reset when a new item is selected
        /// or CE is pressed.
        /// </summary>
        string SQuantity { get; set; }
        /// <summary>
        /// Full product list from LoadProducts. SalesItems holds the filtered and sorted view, and
        /// all lookups by key or product id go to this list.
        /// </summary>
        List<WholesaleItem> _salesItems;
        /// <summary>
        /// Loaded only in retail mode. In trade mode it stays empty, so GetPrices never finds
        /// levels.
        /// </summary>
        List<Price> _prices;
        List<int> _depts;
        Cart _cart;
        /// <summary>
        /// The setter applies the profit and price-button flags, rebinds lstCart and rewrites the
        /// count, profit and total. Code therefore changes the cart and then assigns it back,
        /// sometimes as Cart = Cart, purely to refresh the display. The count reads "1 item" for
        /// one entry and "3 items" for three.
        /// </summary>
        protected Cart Cart
        {
            get => _cart;
            set
            {
                _cart = value;
                // Profit is shown only in retail mode, when the config allows it and the user has
                // the role.
                _cart.SetShowProfit(App.ProformaSource == ProformaSource.Retail && App.Config.ShowProfitOnSales && App.CurrentUser.HasRole(Roles.SeeProfitValueOnSales));
                _cart.SetShowPriceButton(App.Config.EnableSalesPriceAdjustment && App.CurrentUser.HasRole(Roles.CanChangeSalesPriceAtSales));
                lstCart.ItemsSource = null;
                lstCart.ItemsSource = value.Items;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lstCart.ItemsSource).Refresh();
                txCount.Text = string.Format("{0} item{1}", value.Items.Count, value.Items.Count > 1 ? "s" : "");
                txProfit.Text = string.Format("{0:N2} profit", value.Profit);
                txTotal.Text = value.Gross.ToString("N2");
            }
        }

        /// <summary>
        /// Reloads the current user by id and reads the price profile. In retail mode it also
        /// widens the pack column and shows the pack button.
        /// </summary>
        public Proforma()
        {
            InitializeComponent();
            App.CurrentUser = Shared.GetUser(App.CurrentUser.UserId);
            _profileId = Common.GetProfileId();
            if (App.ProformaSource == ProformaSource.Retail)
            {
                colPack.Width = new GridLength(1.5, GridUnitType.Star);
                btnPack.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// Example: with _profileId 3 and PriceLevelOverProfile false, the result is an empty list,
        /// so only the list price applies. With _profileId 0 and a Product item, every Price row
        /// for that product id is returned. Free and other item types always get an empty list.
        /// </summary>
        List<Price> GetPrices(int productId, CartItemType type)
        {
            return type == CartItemType.Product && (_profileId <= 0 || App.Config.PriceLevelOverProfile)
                   ? _prices.Where(x => x.ProductId == productId).ToList()
                   : new List<Price>();
        }

        #endregion

        #region Event Handlers

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                txStore.Text = App.AppSettings.Store.Name;
                // Reloads the user by username so the role checks below use current roles.
                App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
                if (App.ProformaSource == ProformaSource.Retail)
                {
                    lmViewPacked.Visibility = App.Config.MonitorPackedInvoices ? Visibility.Visible : Visibility.Collapsed;
                }

                txProfit.Visibility = App.Config.ShowProfitOnSales && App.CurrentUser.HasRole(Roles.SeeProfitValueOnSales)
                                      ? Visibility.Visible : Visibility.Collapsed;

                // Fresh runs before the timers exist; this_KeyUp and dg_KeyUp stop and start these
                // timers, so they have to be created here before key handling.
                Fresh();

                _barcodeTimer = new DispatcherTimer();
                _barcodeTimer.Tick += new EventHandler(BarcodeTimer_Tick);
                _barcodeTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                _typeTimer = new DispatcherTimer();
                _typeTimer.Tick += new EventHandler(TypeTimer_Tick);
                _typeTimer.Interval = new TimeSpan(0, 0, 0, 1);

                txtQ.Focus();
                // When the notification reports a pending transfer, the whole panel is rebuilt
                // through Refresh.
                if (Common.ShowPendingTransferNotification(_rep)) Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Resets the panel for a new sale and restores any earlier work. The department filter
        /// uses the config's DefaultDepartmentIds when any is positive, otherwise the app's single
        /// default when positive, otherwise an empty array. For example, with config ids {0, 4, 7}
        /// all three ids are added, including the 0.
        /// </summary>
        void Fresh()
        {
            _previousInvoiceId = 0;
            _depts = new List<int>();
            if (App.Config.DefaultDepartmentIds.Any(x => x > 0))
            {
                _depts.AddRange(App.Config.DefaultDepartmentIds);
            }
            else if (App.AppSettings.DefaultDepartmentId > 0)
            {
                _depts.Add(App.AppSettings.DefaultDepartmentId);
            }

            cmbCategories.ItemsSource = Report.GetCategories(_depts.ToArray(), "All Categories");
            cmbCategories.SelectedIndex = 0;
            cmbOrder.ItemsSource = Shared.GetSortTypes();
            cmbOrder.SelectedIndex = 0;
            // The selection handlers are attached only after the combos are filled and products
            // are loaded. Otherwise setting SelectedIndex above would run Filter or sorting
            // against a null _salesItems.
            LoadProducts();

            cmbCategories.SelectionChanged += cmbCategories_SelectionChanged;
            cmbOrder.SelectionChanged += cmbOrder_SelectionChanged;
            _prices = App.ProformaSource == ProformaSource.Retail ? _rep.GetPrices() : new List<Price>();

            TempProduct = null;
            DisplayTemp();
            ResetQBox();

            dg.SelectedIndex = -1;
            // A cart already assigned here is what RetrieveInvoice and RetrieveSimpleCart add to.
            // App.InvoiceId takes priority over the saved cart.
            Cart = Common.GetNewCart(_profileId);
            try
            {
                if (App.InvoiceId > 0)
                {
                    RetrieveInvoice(App.InvoiceId);
                }
                else
                {
                    // A separate saved cart is kept for each mode. SetUniversalCart writes the
                    // same store.
                    SimpleCart cart = App.ProformaSource == ProformaSource.Retail
                                      ? Shared.ProformaRetailCart.Get()
                                      : Shared.ProformaWholesaleCart.Get();
                    if (cart.Items.Any())
                    {
                        RetrieveSimpleCart(cart);
                    }
                }
            }
            catch (Exception ex)
            {
                App.Log(string.Format("Error retrieving sales cart: {0}", ex), LogType.Error);
                App.Alert("System could not retrieve your revious sales due to some errors: " + ex.Message);
            }
        }

        /// <summary>
        /// Sets the price column heading and loads the product list for the store, mode, profile,
        /// user role and departments. In trade mode the heading stays WHOLESALE. In retail mode it
        /// becomes RETAIL PRICE, or the profile description plus PRICE when a profile is found.
        /// </summary>
        void LoadProducts()
        {
            txPrice.Text = "Wholesale".ToUpper();

            if (App.ProformaSource == ProformaSource.Retail)
            {
                txPrice.Text = "Retail Price".ToUpper();
                if (_profileId > 0)
                {
                    ListItem item = _rep.GetProfileDescriptionOrDefault(_profileId);
                    if (item == null)
                    {
                        // An unknown profile is marked -1, so GetPrices treats it as no profile
                        // and the heading stays RETAIL PRICE.
                        _profileId = -1;
                    }
                    else
                    {
                        txPrice.Text = (item.Description + " Price").ToUpper();
                    }
                }
            }

            _salesItems = _rep.GetProformaItems(App.AppSettings.Store.Id, App.ProformaSource, App.Config.MonitorPackedInvoices, _profileId, App.CurrentUser.HasRole(Roles.SeeQtyOnItems), false, _depts.ToArray());
            // The displayed copy is ordered by description, while _salesItems keeps the repository
            // order.
            SalesItems = _salesItems.OrderBy(x => x.Description).ToList();
        }

        /// <summary>
        /// Saves the cart's simple form to the store for the current mode. Fresh reads it back the
        /// next time the panel loads.
        /// </summary>
        void SetUniversalCart()
        {
            if (App.ProformaSource == ProformaSource.Retail)
            {
                Shared.ProformaRetailCart.Save(Cart.SimpleCart);
                return;
            }
            Shared.ProformaWholesaleCart.Save(Cart.SimpleCart);
        }

        void ResetQBox()
        {
            txtQ.Text = "";
        }

        /// <summary>
        /// Calls the key handler directly to rerun Filter. With empty text every item in the
        /// selected category matches again.
        /// </summary>
        public void ClearSearch()
        {
            txtQ.Focus(); txtQ.Text = string.Empty;
            txtQ_KeyUp(null, null);
        }

        /// <summary>
        /// Writes the staged line as three bold runs, for example "2 x Tea 250g = 480.00" for
        /// quantity 2 at 240.00. Setting Text to empty first removes the runs from the previous
        /// item.
        /// </summary>
        void DisplayTemp()
        {
            if (TempProduct == null)
            {
                txSelected.Text = string.Empty; return;
            }

            txSelected.Text = "";
            txSelected.Inlines.Add(new Run(string.Format("{0} x ", TempProduct.Quantity)) { FontWeight = FontWeights.Black });
            txSelected.Inlines.Add(new Run(TempProduct.Description + " ") { FontWeight = FontWeights.Medium });
            txSelected.Inlines.Add(new Run(string.Format("= {0:N2}", TempProduct.Gross)) { FontWeight = FontWeights.UltraBold });
            _replaceQty = false;
        }
        /// <summary>
        /// Sends item count and TotalWithTax to the customer pole display on the configured port.
        /// </summary>
        void DisplayPole()
        {
            Shared.DisplayOnPole(string.Format("No of Items: {0}", Cart.Items.Count()), string.Format("Total Amt: {0:N2}", Cart.TotalWithTax), App.PoleDisplayPort);
        }

        /// <summary>
        /// Unticks every checked product in the full list and rebinds it. Any exception is ignored.
        /// </summary>
        void ClearCheckedItems()
        {
            try
            {
                _salesItems
                   .Where(x => x.IsSelected)
                   .ToList()
                   .ForEach(x => x.IsSelected = false);
                SalesItems = _salesItems;
            }
            catch { }
        }
        /// <summary>
        /// Called after cart changes so the pole display and the saved cart match the cart on
        /// screen.
        /// </summary>
        private void DisplayAndSerialize()
        {
            DisplayPole();
            SetUniversalCart();
        }

        #endregion

        #region Receipt Functions

        private void lblCustomer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SelectCustomerDialog dialog = new SelectCustomerDialog();
                dialog.ShowDialog();
                if (dialog.DialogResult == true)
                {
                    SetCustomer(dialog.Customer);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Applies the customer to the cart and shows "balance ⦁ credit limit ⦁ credit left". The
        /// reset link appears only for a customer with Id above 0. In retail mode the customer's
        /// price profile (0 when none) is used to reload products. Then every product and free item
        /// in the cart is repriced from the reloaded list, keeping its current price when its key
        /// is no longer listed.
        /// </summary>
        private void SetCustomer(CustomerModel customer)
        {
            Cart.SetCustomer(customer);
            lblCustomer.Content = Cart.Customer.Name;

            txCustomerBalances.Text = string.Format("{0:N2} ⦁ {1:N2} ⦁ {2:N2}", customer.Balance, customer.CreditLimit, customer.GetCreditLimitLeft());
            lblResetCustomer.Visibility = customer.Id > 0 ? Visibility.Visible : Visibility.Collapsed;
            if (App.ProformaSource == ProformaSource.Retail)
            {
                // Example: a customer with PriceProfileId 4 sets _profileId to 4. GetPrices then
                // returns no levels unless PriceLevelOverProfile is on.
                _profileId = customer.PriceProfileId > 0 ? (int)customer.PriceProfileId : 0;
                LoadProducts();
                foreach (CartItem item in Cart.Items.Where(x => x.Type == CartItemType.Product))
                {
                    Cart.UpdateItemPrice(item.Key, GetPrices(item.Id, item.Type), _salesItems.FirstOrDefault(x => x.key == item.Key)?.Price ?? item.Price);
                }

                foreach (CartItem item in Cart.FreeItems)
                {
                    Cart.UpdateFreeItemPrice(item.Key, _salesItems.FirstOrDefault(x => x.key == item.Key)?.Price ?? item.Price);
                }
            }
            // Self-assignment only triggers the Cart setter, so the cart list and totals show the
            // new prices.
            Cart = Cart;
            DisplayAndSerialize();
        }

        private void lblResetCustomer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ResetCustomer();
        }

        /// <summary>
        /// Applies a new CustomerModel through SetCustomer. In retail mode this also reloads
        /// products and reprices the cart.
        /// </summary>
        private void ResetCustomer()
        {
            SetCustomer(new CustomerModel());
        }



        #endregion

        #region Sales Items ListView Handlers

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            Filter();
        }

        private void cmbCategories_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Filter();
        }

        /// <summary>
        /// Sorts the whole product list, so the current search text and category are not applied
        /// until Filter runs again.
        /// </summary>
        private void cmbOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SalesItems = Shared.SortSalesItem(_salesItems, SelectedSorting);
        }

        /// <summary>
        /// Index 0 is the "All Categories" entry, so only a higher index filters by category. Items
        /// match when their Tags contain the lowercased search text, and empty text matches
        /// everything. Results are ordered by description and then by the chosen sort. On any error
        /// the full list is shown and the message is alerted.
        /// </summary>
        public void Filter()
        {
            try
            {
                SalesItems = cmbCategories.SelectedIndex > 0
                   ? Shared.SortSalesItem(_salesItems.Where(x => x.CategoryId == ((ListItem)cmbCategories.SelectedItem).Id && x.Tags.Contains(txtQ.Text.ToLower())).OrderBy(x => x.Description).ToList(), SelectedSorting)
                   : Shared.SortSalesItem(_salesItems.Where(x => x.Tags.Contains(txtQ.Text.ToLower())).OrderBy(x => x.Description).ToList(), SelectedSorting);
            }
            catch (Exception ex)
            {
                SalesItems = _salesItems; App.Alert(ex.Message);
            }

        }

        private void txtQ_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ClearSearch();

        }

        /// <summary>
        /// Enables the decimal key only for items that allow fractions and stages the selected
        /// product with quantity 1. If the product is already in the cart, that row is selected and
        /// scrolled into view. When custom prices are allowed, an adjusted cart price replaces the
        /// list price on the staged item.
        /// </summary>
        private void dg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (dg.SelectedIndex >= 0)
                {
                    WholesaleItem ws = (WholesaleItem)dg.SelectedItem;
                    btndot.IsEnabled = ws.AllowFractions;
                    SetSelectedItem(ws);

                    if (Cart.Items.Any(x => x.Key == TempProduct.Key))
                    {
                        CartItem item = Cart.Items.First(x => x.Key == TempProduct.Key);
                        lstCart.SelectedItem = item;
                        lstCart.ScrollIntoView(item);
                        if (_customPriceAllowed && item.PriceAdjusted)
                        {
                            TempProduct.Price = item.Price;
                        }

                    }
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

        /// <summary>
        /// Builds the staged item from a list row with quantity 1, the row's price and the tax mode
        /// and rate from config.
        /// </summary>
        private void SetSelectedItem(WholesaleItem itm)
        {
            TempProduct = new CartItem(itm.ProductId, itm.Description, 1, itm.Price, false, itm.CostPrice, itm.StoreId, itm.Quantity, itm.TotalStocks, itm.AllowFractions, itm.Taxable, itm.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, itm.CartItemType, itm.ManufacturerId, itm.CategoryId, itm.DepartmentId, itm.Threshold, itm.WholeSaleId, itm.Name, 0);
        }
        #endregion

        #region Cart ListView Handlers

        /// <summary>
        /// Selecting a cart row clears the product selection and then selects the matching product.
        /// That fires dg_SelectionChanged, which stages it again. Free items stop here. A product
        /// missing from the list makes First throw, and the message is alerted.
        /// </summary>
        private void lstCart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    dg.SelectedIndex = -1;
                    CartItem itm = (CartItem)lstCart.SelectedItem;
                    if (itm.Type == CartItemType.Free)
                    {
                        return;
                    }
                    _replaceQty = false;
                    WholesaleItem ws = _salesItems.First(x => x.key == itm.Key);
                    dg.SelectedItem = ws;
                    dg.ScrollIntoView(ws);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion

        #region Buttons Events

        /// <summary>
        /// Keypad buttons are named like btn7 or btndot, so the name yields "7" or ".", which is
        /// appended to SQuantity. Pressing 1 then 2 gives "12", or quantity 12. A lone "0" becomes
        /// "1" for items that disallow fractions. Errors such as a text that will not convert or no
        /// staged item are swallowed, leaving the quantity unchanged.
        /// </summary>
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SQuantity += ((Button)sender).Name.Replace("btn", string.Empty).Replace("dot", ".");
                if (SQuantity == "0" && !TempProduct.AllowFraction)
                {
                    SQuantity = "1";
                }
                TempProduct.Quantity = Convert.ToDouble(SQuantity);
                DisplayTemp();
                _replaceQty = true;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Clears the keypad text and puts the staged quantity back to 1.
        /// </summary>
        private void btnCE_Click(object sender, RoutedEventArgs e)
        {
            SQuantity = string.Empty;
            if (TempProduct == null) return;
            TempProduct.Quantity = 1d;
            _replaceQty = false;
            DisplayTemp();
        }

        private void lmAdd_Click(object sender, RoutedEventArgs e)
        {
            AddToCart();
        }
        /// <summary>
        /// Adds the row whose button was pressed, using the row item bound to that button.
        /// </summary>
        private void AddFromList(object sender, RoutedEventArgs e)
        {
            try
            {
                WholesaleItem ws = (WholesaleItem)((Button)e.Source).DataContext;
                SetSelectedItem(ws);
                AddToCart();
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }

        /// <summary>
        /// Only products open the price dialog. The quantity picked there replaces the staged
        /// quantity before it is added. The staged item comes from the earlier list selection.
        /// </summary>
        private void lmAddPrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dg.SelectedIndex >= 0)
                {
                    WholesaleItem item = (WholesaleItem)dg.SelectedItem;
                    if (item.CartItemType != CartItemType.Product) return;
                    PricesDialog dialog = new PricesDialog(_rep.GetProduct(item.ProductId), item.Quantity, false);
                    dialog.ShowDialog();
                    if (dialog.DialogResult == true)
                    {
                        TempProduct.Quantity = dialog.Quantity;
                        DisplayTemp();
                        AddToCart();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Shows the packed entries for the selected product in a dialog, with the product name in
        /// capitals.
        /// </summary>
        private void lmViewPacked_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dg.SelectedIndex >= 0)
                {
                    WholesaleItem item = (WholesaleItem)dg.SelectedItem;
                    if (item.CartItemType != CartItemType.Product) return;

                    PackedItemsDialog dialog = new PackedItemsDialog { txtProduct = { Text = item.Description.ToUpper() }, lstPrices = { ItemsSource = _rep.GetPackedItems(item.ProductId) } };
                    dialog.ShowDialog();
                }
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

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddToCart();
            ItemsWrapper.Focus();
        }

        /// <summary>
        /// Under the flexible price model the user confirms or edits the price first, and
        /// cancelling adds nothing. After the add, the search box is focused with its text selected
        /// so the next scan or search replaces it. The keypad flag is cleared and the cart is
        /// saved. Scrolling uses First, so if the item's key is not in the cart afterwards the
        /// exception is alerted.
        /// </summary>
        private void AddToCart()
        {
            try
            {
                if (TempProduct == null) return;

                if (App.Config.PriceModel == (int)PriceModels.Flexible)
                {
                    PriceDialog priceDialog = new PriceDialog
                    {
                        txtPrice =
                        {
                            Text = TempProduct.Price.ToString()
                        }
                    };
                    priceDialog.ShowDialog();
                    if (priceDialog.DialogResult == true)
                    {
                        TempProduct.Price = priceDialog.Price;
                    }
                    else
                    {
                        return;
                    }
                }

                Cart cart = Cart;
                cart.AddItem(TempProduct, GetPrices(TempProduct.Id, TempProduct.Type), _replaceQty, false, App.Config.NegativeStockType);
                Cart = cart;
                txtQ.Focus();
                txtQ.SelectAll();
                _replaceQty = false;
                DisplayAndSerialize();
                lstCart.ScrollIntoView(Cart.Items.First(x => x.Key == TempProduct.Key));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Removes by the selected row's position, which matches the cart's Items list because
        /// lstCart is bound directly to it.
        /// </summary>
        private void RemoveFromCart()
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    Cart cart = Cart;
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
        /// For products, the list's quantity and total stock figures for the same key go to
        /// IncreaseQty. Other item types pass 0 for both.
        /// </summary>
        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CartItem cartItem = (CartItem)((Button)e.Source).DataContext;

                Cart cart = Cart;

                cart.IncreaseQty(cartItem.Key, GetPrices(cartItem.Id, cartItem.Type), false, App.Config.NegativeStockType,
                    cartItem.Type == CartItemType.Product ? _salesItems.First(x => x.key == cartItem.Key).Quantity : 0d,
                    cartItem.Type == CartItemType.Product ? _salesItems.First(x => x.key == cartItem.Key).TotalStocks : 0d);

                Cart = cart;

                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// For products, the current list price is passed to DecreaseQty. Other item types pass
        /// their own cart price.
        /// </summary>
        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CartItem cartItem = (CartItem)((Button)e.Source).DataContext;

                Cart cart = Cart;

                cart.DecreaseQty(cartItem.Key,
                     cartItem.Type == CartItemType.Product
                     ? _salesItems.First(x => x.key == cartItem.Key).Price
                     : cartItem.Price, GetPrices(cartItem.Id, cartItem.Type));

                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Works only when price adjustment is enabled. The new price is marked PriceAdjusted,
        /// which keeps it when the item is reselected or restored from the saved cart, provided
        /// custom prices are allowed.
        /// </summary>
        private void btnChangePrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (App.Config.EnableSalesPriceAdjustment)
                {
                    CartItem item = (CartItem)((Button)e.Source).DataContext;
                    PriceAdjustmentDialog dialog = new PriceAdjustmentDialog(item.Price, item.Quantity, item.Cost);
                    dialog.ShowDialog();
                    if (dialog.DialogResult == true)
                    {
                        Cart cart = Cart;
                        cart.Items.First(x => x.Key == item.Key).Price = dialog.Price;
                        cart.Items.First(x => x.Key == item.Key).PriceAdjusted = true;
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
        /// Removes the cart entry identified by the pressed button's Uid.
        /// </summary>
        private void btnItemX_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                Cart cart = Cart;
                cart.RemoveItem(btn.Uid);
                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Starts an empty cart but keeps the current customer. When an existing invoice was being
        /// edited, answering Yes also resets the customer and clears the invoice id and number. The
        /// next submit then passes 0 and an empty number to ProformaDialog.
        /// </summary>
        private void lmClearCart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SimpleCustomer customer = Cart.Customer;
                Cart = Common.GetNewCart(_profileId);
                Cart.SetCustomer(customer);
                ItemsWrapper.Focus();
                DisplayAndSerialize();
                if (_previousInvoiceId > 0 && App.Alert("You were editing an existing invoice, would you like to start a new invoice?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    ResetCustomer();
                    _previousInvoiceId = 0; _previousInvoiceNo = "";
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Opens the earlier invoices dialog and rebuilds the panel when it closes with OK.
        /// </summary>
        private void lmHistory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window dialog = new PreSalesDialog(InvoiceTypes.SalesInvoice);
                dialog.ShowDialog();
                if (dialog.DialogResult == true) Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// Clears the search and reloads products from the repository with the current profile and
        /// departments.
        /// </summary>
        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ClearSearch(); LoadProducts();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// App.InvoiceId is cleared first, so the same invoice is not reopened on a later load even
        /// if this fails. A wholesale invoice in retail mode, or a non-wholesale one in trade mode,
        /// is ignored without a message. Otherwise the customer, invoice id and number are taken
        /// over and each line is rebuilt from the matching product.
        /// </summary>
        void RetrieveInvoice(int invoiceId)
        {
            App.InvoiceId = 0;
            try
            {
                Cart cart = Cart;
                Invoice invoice = _rep.GetInvoice(invoiceId);
                if ((App.ProformaSource == ProformaSource.Retail && invoice.IsWholeSale) || (App.ProformaSource == ProformaSource.Trade && !invoice.IsWholeSale))
                {
                    return;
                }
                cart.SetCustomer(new SimpleCustomer(invoice.CustomerId, invoice.Customer));
                _previousInvoiceId = invoice.InvoiceId;
                _previousInvoiceNo = invoice.InvoiceNo;
                bool notAdded = false;
                foreach (InvoiceItem itm in invoice.InvoiceItems)
                {
                    try
                    {
                        // Lines are matched by product and wholesale id, with a null wholesale id
                        // treated as 0. Lines with no match in the current list throw and are
                        // skipped (and alerted once the invoice is shown) by the inner catch, so
                        // one missing product does not stop the rest from loading.
                        WholesaleItem product = _salesItems.First(x => x.ProductId == itm.ProductId && x.WholeSaleId == (itm.WholeSaleId ?? 0));
                        // Example: with custom prices allowed, a deal price of 150 against a list
                        // price of 160 gives 150, flagged as adjusted. A deal price of 0 gives
                        // 160, not adjusted. Both stock arguments take the line's StockValue, and
                        // the line's ItemId is passed as the last argument.
                        cart.AddItem(new CartItem(
                                                     product.ProductId,
                                                     product.Product,
                                                     itm.Quantity,
                                                     _customPriceAllowed && itm.DealPrice > decimal.Zero ? itm.DealPrice : product.Price, _customPriceAllowed && itm.DealPrice > decimal.Zero,
                                                     product.CostPrice,
                                                     product.StoreId,
                                                     itm.StockValue,
                                                     itm.StockValue,
                                                     false,
                                                     product.Taxable,
                                                     product.Watched,
                                                     (TaxCalculationModes)App.Config.TaxCalculationMode,
                                                     App.Config.TaxRate,
                                                     CartItemType.Product, product.ManufacturerId,
                                                     product.CategoryId,
                                                     product.DepartmentId,
                                                     product.Threshold,
                                                     product.WholeSaleId,
                                                     product.Name, itm.ItemId),
                                          GetPrices(product.ProductId, itm.CartItemType), _replaceQty, !App.Config.AllowNegative, App.Config.NegativeStockType);
                    }
                    catch { notAdded = true; }
                }
                // Assigns the cart back and saves it before the warning, so items that did load
                // remain even if some did not.
                Cart = cart;
                DisplayAndSerialize();
                if (notAdded)
                    App.Alert("WARNING: Some items in this invoice could not be retrieved\nbecause they are not in the current list of items displayed");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// A saved cart tied to an invoice reloads that invoice rather than the saved lines.
        /// Otherwise each line is rebuilt from the current product list. Stock is quantity times
        /// Threshold, for example 3 × 12 = 36. There is no catch inside the loop, so a product
        /// missing from the list makes First throw and stops the restore at that line, with an
        /// alert. Only the pole display is updated here, without saving the cart again.
        /// </summary>
        void RetrieveSimpleCart(SimpleCart simpleCart)
        {
            try
            {
                if (simpleCart.InvoiceId > 0)
                {
                    RetrieveInvoice(simpleCart.InvoiceId); return;
                }

                Cart cart = Cart;
                foreach (SimpleCartItem itm in simpleCart.Items)
                {
                    WholesaleItem product = _salesItems.First(x => x.ProductId == itm.ProductId && x.WholeSaleId == itm.WholeSaleId);
                    cart.AddItem(new CartItem(product.ProductId, product.Description, itm.Quantity, _customPriceAllowed && itm.PriceAdjusted ? itm.Price : product.Price, _customPriceAllowed&& itm.PriceAdjusted, product.CostPrice, product.StoreId, itm.Quantity * product.Threshold, itm.Quantity * product.Threshold,
                                                 false, product.Taxable, product.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate,
                                                 CartItemType.Product, product.ManufacturerId, product.CategoryId, product.DepartmentId, product.Threshold, product.WholeSaleId, product.Name, 0),
                                          GetPrices(product.ProductId, itm.CartItemType), _replaceQty, !App.Config.AllowNegative, App.Config.NegativeStockType);
                }

                Cart = cart;
                DisplayPole();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        #endregion

        #region Handling Action
        /// <summary>
        /// An empty cart throws so its message reaches the user through the alert. The dialog
        /// receives the repository, the cart and the invoice being edited. On success the new
        /// invoice number is shown and the panel is rebuilt.
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!Cart.Items.Any()) throw new InvalidOperationException("Please add some products to cart");
                ProformaDialog dialog = new ProformaDialog(_rep, Cart, _previousInvoiceId, _previousInvoiceNo);
                dialog.ShowDialog();
                if (dialog.DialogResult == true)
                {
                    App.Alert("Successfully saved on " + dialog.InvoiceNo);
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

        }


        /// <summary>
        /// Resets App.PriceProfileId to -1 and saves an empty cart, so nothing is restored on
        /// reload. It then replaces this control in its parent with a new instance of the same type
        /// at the parent's height, whose Loaded handler runs Fresh again. The parent must be a
        /// StackPanel, or the cast throws.
        /// </summary>
        public void Refresh()
        {
            App.PriceProfileId = -1;
            Cart = Common.GetNewCart(_profileId);


            DisplayAndSerialize();
            StackPanel parent = (StackPanel)Parent;
            UserControl newPane = (UserControl)Activator.CreateInstance(GetType());
            newPane.Height = parent.ActualHeight;
            parent.Children.Clear();
            parent.Children.Add(newPane);
        }
        /// <summary>
        /// Function keys go to CatchFNKeys. Other keys build the barcode, with "D" removed so the
        /// digit key D5 adds "5". On Return with a buffer, the first product whose Code equals it
        /// is staged with quantity 1 and added, and the buffer is cleared. A code with no match
        /// stays in the buffer until the timer clears it. The timer restarts after each key, so a
        /// 100 ms pause discards partial input.
        /// </summary>
        private void this_KeyUp(object sender, KeyEventArgs e)
        {
            if (Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
            {
                CatchFNKeys(e.Key.ToString());
                return;
            }
            _barcodeTimer.Stop();
            if (e.Key.ToString().ToLower() == "return" && !string.IsNullOrEmpty(_barcode))
            {
                IEnumerable<WholesaleItem> matches = _salesItems.Where(x => x.Code == _barcode);
                if (matches.Count() > 0)
                {
                    dg.SelectedIndex = -1;
                    WholesaleItem ws = matches.First();
                    TempProduct = new CartItem(ws.ProductId, ws.Description, 1, ws.Price, false, ws.CostPrice,
                                               ws.StoreId, ws.Stock, ws.TotalStocks, false, ws.Taxable,
                                               ws.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, CartItemType.Product, ws.ManufacturerId, ws.CategoryId, ws.DepartmentId, ws.Threshold, ws.WholeSaleId, ws.Name, 0);
                    SQuantity = string.Empty;
                    DisplayTemp();
                    AddToCart();
                    e.Handled = true;
                    _barcode = string.Empty;
                    dg.Focus();
                }
            }
            else
            {
                _barcode += e.Key.ToString().Replace("D", string.Empty);
            }
            _barcodeTimer.Start();
        }

        /// <summary>
        /// Fires 100 ms after the last key, clearing the partial barcode and stopping itself until
        /// the next key.
        /// </summary>
        private void BarcodeTimer_Tick(object sender, EventArgs e)
        {
            _barcode = "";
            _barcodeTimer.Stop();
        }

        /// <summary>
        /// Type-ahead for the product grid. The lowercased key name is appended and the first shown
        /// item whose description starts with it is selected. For example, keys S then U select the
        /// first description starting with "su". With no match, First throws and the buffer resets.
        /// Nulling the selection first makes SelectionChanged fire even for the same item, so the
        /// product is staged again.
        /// </summary>
        private void dg_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (Tools.FNKeys.Contains(e.Key.ToString().ToLower())) return;
                _txt += e.Key.ToString().ToLower();
                WholesaleItem ws = SalesItems.First(x => x.Description.ToLower().StartsWith(_txt));
                _typeTimer.Stop();
                dg.SelectedItem = null;
                dg.SelectedItem = ws;
                dg.ScrollIntoView(ws);
                _typeTimer.Start();
            }
            catch (Exception)
            {
                _txt = string.Empty;
            }
        }

        /// <summary>
        /// Fires one second after the last type-ahead key and empties the buffer.
        /// </summary>
        private void TypeTimer_Tick(object sender, EventArgs e)
        {
            _txt = string.Empty;
            _typeTimer.Stop();
        }

        /// <summary>
        /// F8 adds the staged item with the keypad flag cleared and returns focus to the grid. F12
        /// submits, and F3 clears the search. Other function keys do nothing.
        /// </summary>
        void CatchFNKeys(string key)
        {

            switch (key.ToLower())
            {

                case "f8":
                    _replaceQty = false;
                    btnAdd_Click(this, null); dg.Focus();
                    break;
                case "f12":
                    btnSubmit_Click(this, null);
                    break;
                case "f3":
                    txtQ.Focus(); txtQ.Text = string.Empty;
                    txtQ_KeyUp(null, null);
                    break;
            }
        }
        #endregion

        #region RearrangeUI

        /// <summary>
        /// Fits the product and cart lists to the panel using fixed allowances of 92 and 43 pixels,
        /// never going below 0. The cart column is 600 wide above 1600, 500 above 1280 and 400
        /// otherwise. For example, a width of 1400 gives 500.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ItemsWrapper.Height = Math.Max(0, ActualHeight - (TopPanel.ActualHeight + 92));
            lstCart.Height = Math.Max(0, ActualHeight - (CartBtnWrp.ActualHeight + CartTotalWrp.ActualHeight + 43));
            if (ActualWidth > 1600)
            {
                CartColumn.Width = new GridLength(600);
            }
            else if (ActualWidth > 1280)
            {
                CartColumn.Width = new GridLength(500);
            }
            else
            {
                CartColumn.Width = new GridLength(400);
            }
        }
        #endregion

    }
}
