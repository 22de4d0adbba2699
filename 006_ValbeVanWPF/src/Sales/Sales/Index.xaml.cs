/*
 * A point-of-sale screen that loads the store's sellable items into a grid and lets the cashier
 * build a Cart by grid selection, keypad, barcode scan and type-ahead, then hands that Cart to a
 * checkout dialog. Handlers change the Cart and then assign it back to the Cart property, which
 * re-applies display flags and rebinds the cart lists and totals. DisplayAndSerialize then
 * re-applies the promo, updates the pole display and saves a simple copy of the cart to a shared
 * cache. On load, Fresh picks one starting source: a recalled layaway, a previous transaction, or
 * the cached cart and/or a pending invoice. These are chosen by the global App ids, which are
 * reset to zero once used. Refresh swaps this control in its parent panel for a new instance of
 * the same type, so every field is rebuilt from scratch.
 */
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ValbeVan.Repository;
using ValbeVan.Common;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Common.Desktop.Storage;
using System.Threading;

namespace ValbeVan.WPF.Sales.Sales
{
    /// <summary>
    /// Interaction logic for Sales.xaml
    /// </summary>
    public partial class Index
    {
        /// <summary>
        /// Repository used for every read and write this screen makes: items, prices, promo,
        /// invoices, journals, layaways and store requests.
        /// </summary>
        private readonly Stocks _rep = new Stocks();
        /// <summary>
        /// Fixed when the instance is created. When true, a recalled manual or deal price is kept
        /// on its line, and selecting an item whose cart line was price-adjusted carries that price
        /// into TempProduct.
        /// </summary>
        private readonly bool _customPriceAllowed = App.Config.SetPriceAtSales || App.Config.EnableSalesPriceAdjustment;
        /// <summary>
        /// Copied from App.LabMode in the constructor, which then clears the global, so lab mode
        /// affects only this one instance of the screen.
        /// </summary>
        private readonly bool _labMode;
        /// <summary>
        /// Price profile used to load items. Zero or less means no profile, and GetPrices only
        /// returns price rows in that case (or when PriceLevelOverProfile is on). It is set from
        /// Common.GetProfileId, from a customer's profile, or to -1 when LoadProducts cannot find
        /// the profile.
        /// </summary>
        private int _profileId;
        /// <summary>
        /// Sort column state, which Common.OrderGridView reads and updates by ref on each header
        /// click, together with _descending.
        /// </summary>
        private string _path = string.Empty;
        /// <summary>
        /// Keys received in quick succession, assumed to come from a barcode scanner. _barcodeTimer
        /// clears them 100 ms after the last key.
        /// </summary>
        private string _barcode;
        private DispatcherTimer _barcodeTimer;
        /// <summary>
        /// Type-ahead prefix for the item grid. _typeTimer clears it one second after the last key.
        /// </summary>
        private string _txt;
        private DispatcherTimer _typeTimer;
        /// <summary>
        /// Passed unchanged to the cart's AddItem and AddFreeItem calls. Selection changes, keypad
        /// entry and adds set it back to false.
        /// </summary>
        private bool _replaceQty;
        private bool _descending;
        /// <summary>
        /// Full item list for the current store, profile and departments. The grid shows a filtered
        /// or sorted copy, so lookups by key or id go to this list.
        /// </summary>
        private List<StoreSalesItem> _salesItems;
        /// <summary>
        /// All price rows, loaded once in Fresh. GetPrices picks out one product's rows.
        /// </summary>
        private List<Price> _prices;
        private List<int> _depts;
        /// <summary>
        /// Promo rules, loaded once in Fresh and re-applied to the cart by PromoHandler after each
        /// change.
        /// </summary>
        private PromoModel _promo;
        /// <summary>
        /// Last customer passed to SetCustomer. A cancelled checkout restores this customer, or
        /// resets to an empty customer when it is null.
        /// </summary>
        private CustomerModel _currentCustomer;
        private Cart _cart;
        /// <summary>
        /// Sorts the grid by the clicked header. The sort state lives in _path and _descending
        /// between clicks.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e) { SalesItems = Common.OrderGridView(SalesItems, (GridViewColumnHeader)sender, ref _path, ref _descending); }

        /// <summary>
        /// Runs before Loaded. A pending layaway's profile is written to App.PriceProfileId before
        /// Common.GetProfileId is read into _profileId. The whole screen is disabled while the till
        /// is closed.
        /// </summary>
        public Index()
        {
            InitializeComponent();
            // Reloads the user by id, so role checks use current data instead of what was cached
            // at login.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.UserId);
            if (App.LayAwayId > 0) SetLayAwayProfile(App.LayAwayId);
            _profileId = Common.GetProfileId();
            IsEnabled = Common.TillIsOpen();
            _labMode = App.LabMode;
            // Clearing the global means a later instance, including one made by Refresh, starts in
            // normal mode unless the flag is set again.
            App.LabMode = false;
        }

        /// <summary>
        /// Any lookup error is alerted and swallowed, so construction goes on with the current
        /// price profile.
        /// </summary>
        private void SetLayAwayProfile(int layAwayId)
        {
            try
            {
                App.PriceProfileId = Shared.GetLayawyProfileId(layAwayId);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// The setter clears ItemsSource before setting it. This forces the grid to rebind even
        /// when the same list instance is assigned again, as ClearCheckedItems does with
        /// _salesItems.
        /// </summary>
        protected List<StoreSalesItem> SalesItems
        {
            get { return (List<StoreSalesItem>)dg.ItemsSource; }
            set
            {
                dg.ItemsSource = null;
                dg.ItemsSource = value;
                CollectionViewSource.GetDefaultView(dg.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Casts the Id of the selected ordering entry to the enum. It needs an entry selected,
        /// which Fresh ensures by setting index 0.
        /// </summary>
        private SaleSortItem SelectedSorting { get { return (SaleSortItem)((ListItem)cmbOrder.SelectedItem).Id; } }
        /// <summary>
        /// The item waiting to be added. SetSelectedItem builds it with quantity 1, and the keypad,
        /// price and request dialogs then change its Quantity and Price before AddToCart uses it.
        /// </summary>
        protected CartItem TempProduct { get; set; }
        /// <summary>
        /// Digits typed on the on-screen keypad, parsed into TempProduct.Quantity on each press.
        /// </summary>
        private string SQuantity { get; set; }
        /// <summary>
        /// Handlers change the cart in place and then assign it back (`var cart = Cart; ...; Cart =
        /// cart;`), because only this setter refreshes the bound lists and totals. Count text
        /// example: 1 item gives "1 item", 3 gives "3 items", 0 gives "0 item".
        /// </summary>
        protected Cart Cart
        {
            get { return _cart; }
            set
            {
                _cart = value;
                _cart.SetShowProfit(App.Config.ShowProfitOnSales && App.CurrentUser.HasRole(Roles.ViewProfitAndDiscount));
                _cart.SetShowPriceButton(App.Config.EnableSalesPriceAdjustment && App.CurrentUser.HasRole(Roles.AdjustSalesPrice));
                if (_labMode) _cart.SetLabMode();
                lstCart.ItemsSource = null;
                lstCart.ItemsSource = value.Items;
                CollectionViewSource.GetDefaultView(lstCart.ItemsSource).Refresh();
                stkFreebies.Visibility = value.HasFreeItems() ? Visibility.Visible : Visibility.Collapsed;
                lstFreebies.ItemsSource = null;
                lstFreebies.ItemsSource = value.FreeItems;
                CollectionViewSource.GetDefaultView(lstFreebies.ItemsSource).Refresh();
                txCount.Text = string.Format("{0} item{1}", value.Items.Count, value.Items.Count > 1 ? "s" : "");
                txProfit.Text = string.Format("{0:N2} profit", value.Profit);
                txTotal.Text = value.Gross.ToString("N2");
            }
        }

        /// <summary>
        /// Only Product lines get price rows, and only with no profile (_profileId &lt;= 0) or when
        /// PriceLevelOverProfile is on. The unbraced nested if means every other case falls through
        /// to the empty list. Example: profile 5 with PriceLevelOverProfile off gives no rows.
        /// </summary>
        private List<Price> GetPrices(int productId, CartItemType type)
        {
            if (type == CartItemType.Product)
                if (_profileId <= 0 || App.Config.PriceLevelOverProfile) return _prices.Where(x => x.ProductId == productId).ToList();
            return new List<Price>();
        }

        /// <summary>
        /// Sets menu and label visibility from config and roles, runs Fresh, and only then creates
        /// the barcode and type-ahead timers that the key handlers use. If a pending transfer
        /// notice asks for it, the screen is rebuilt through Refresh.
        /// </summary>
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_labMode) txTitle.Text = "LAB SALES FROM ";
                txStore.Text = App.AppSettings.Store.Name;
                // Reloads the user again, this time by username, before role-based visibility is
                // decided.
                App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
                lmViewPacked.Visibility = App.Config.MonitorPackedInvoices ? Visibility.Visible : Visibility.Collapsed;
                lmAddAsFree.Visibility = App.Config.AddFreeItemsToSales && App.CurrentUser.HasRole(Roles.SellFreeItems) ? Visibility.Visible : Visibility.Collapsed;
                txProfit.Visibility = App.Config.ShowProfitOnSales && App.CurrentUser.HasRole(Roles.ViewProfitAndDiscount) ? Visibility.Visible : Visibility.Collapsed;
                btnAdd.IsEnabled = App.CurrentUser.HasRole(Roles.Sell);
                Fresh();
                // The scanner buffer is cleared 100 ms after the last key, and the type-ahead
                // prefix one second after.
                _barcodeTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 100) };
                _barcodeTimer.Tick += BarcodeTimer_Tick;
                _typeTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 1) };
                _typeTimer.Tick += TypeTimer_Tick;
                txtQ.Focus();
                if (Common.ShowPendingTransferNotification(_rep)) Refresh();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void this_Unloaded(object sender, RoutedEventArgs e) { }

        /// <summary>
        /// The department filter is the configured default list when it holds any positive id,
        /// otherwise the single default department, otherwise empty. Both combos get index 0 before
        /// their handlers are attached, so the initial selection does not trigger Filter or a sort.
        /// Prices, promo, items and a new cart must exist before any recall route runs, because
        /// every route matches lines against _salesItems and _prices.
        /// </summary>
        private void Fresh()
        {
            _depts = new List<int>();
            if (App.Config.DefaultDepartmentIds.Exists(x => x > 0)) _depts.AddRange(App.Config.DefaultDepartmentIds);
            else if (App.AppSettings.DefaultDepartmentId > 0) _depts.Add(App.AppSettings.DefaultDepartmentId);
            cmbCategories.ItemsSource = Report.GetCategories(_depts.ToArray(), "All Categories");
            cmbCategories.SelectedIndex = 0;
            cmbOrder.ItemsSource = Shared.GetSortTypes();
            cmbOrder.SelectedIndex = 0;
            cmbCategories.SelectionChanged += cmbCategories_SelectionChanged;
            cmbOrder.SelectionChanged += cmbOrder_SelectionChanged;
            _prices = _rep.GetPrices();
            _promo = _rep.GetPromo(App.Config);
            LoadProducts();
            Cart = Common.GetNewCart(_profileId);
            App.Log("[SALES-INIT] Fresh sales start - User: " + App.CurrentUser?.Username + ", POS: " + App.CurrentPOS?.Description + ", Store: " + App.AppSettings?.Store?.Name);
            App.Log($"[SALES-INIT] Global State - LayawayId: {App.LayAwayId}; TransactionId: {App.TransactionId}; InvoiceId: {App.InvoiceId}; PriceProfileId: {App.PriceProfileId}");
            App.Log($"[SALES-INIT] Config - MergePresaleItems: {App.Config.MergePresaleItems}, AllowNegative: {App.Config.AllowNegative}, NegativeStockType: {App.Config.NegativeStockType}");
            App.Log($"[SALES-INIT] Profile - _profileId: {_profileId}");
            // Routes are tried in priority order: pending layaway, then previous transaction, then
            // the cached cart with or without a pending invoice. Only one of the first two runs.
            if (App.LayAwayId > 0) 
            {
                App.Log($"[SALES-INIT] Route: RetrieveLayAway - LayAwayId: {App.LayAwayId}");
                RetrieveLayAway(App.LayAwayId);
            }
            else if (App.TransactionId > 0) 
            {
                App.Log($"[SALES-INIT] Route: RetrievePrevSales - TransactionId: {App.TransactionId}");
                // A failed recall (a sold item no longer in the list) is reported here, so the
                // screen still loads and its key timers are created.
                try { RetrievePrevSales(App.TransactionId); } catch (Exception ex) { App.Alert("System could not retrieve your previous sales due to some errors: " + ex.Message); }
            }
            else
            {
                try
                {
                    App.Log("[SALES-INIT] Route: Cart Retrieval Path");
                    var itm = Shared.SalesCart.Get();
                    // DIAGNOSTIC LOGGING: Log the cart object that was loaded
                    App.Log($"[SALES-INIT] Cache Retrieved - InvoiceId: {itm.InvoiceId}, CustomerId: {itm.CustomerId}, CustomerName: {itm.CustomerName}, Items: {itm.Items.Count}, ProfileId: {itm.PriceProfileId}");
                    App.Log($"[SALES-INIT] Global InvoiceId at cache check: {App.InvoiceId}");
                    // The cached cart names an invoice and none is pending globally. Passing true
                    // makes RetrieveSimpleCart reload that invoice instead of restoring the cached
                    // lines.
                    if (itm.InvoiceId > 0 && App.InvoiceId <= 0)
                    {
                        App.Log($"[SALES-INIT] Decision: RetrieveSimpleCart(applyInvoiceOverride=true) - Cache has InvoiceId {itm.InvoiceId}, Global InvoiceId is {App.InvoiceId}");
                        RetrieveSimpleCart(itm, true); // Process invoice from cart object
                    }
                    else
                    {
                        // Fallback to global if cart object doesn't have it
                        var invoiceId = App.InvoiceId;
                        // With no pending invoice the cached cart is restored alone. With invoice
                        // 7 pending and MergePresaleItems off, the cache is skipped and only
                        // invoice 7 loads into the new cart. With MergePresaleItems on, cached
                        // lines are restored first and invoice 7's lines are added on top.
                        var apply = invoiceId <= 0 || App.Config.MergePresaleItems;
                        App.Log($"[SALES-INIT] Decision Branch - invoiceId: {invoiceId}, MergePresaleItems: {App.Config.MergePresaleItems}");
                        if (apply)
                        {
                            App.Log($"[SALES-INIT] Executing: RetrieveSimpleCart(applyInvoiceOverride=true) - invoiceId: {invoiceId}");
                            RetrieveSimpleCart(itm, apply);
                        }
                        if (invoiceId > 0) 
                        {
                            App.Log($"[SALES-INIT] Executing: RetrieveInvoice - InvoiceId: {invoiceId}");
                            RetrieveInvoice(invoiceId);
                        }
                    }
                    App.Log($"[SALES-INIT] Cart retrieval completed - Final Cart Items: {Cart.Items.Count}, InvoiceId: {Cart.InvoiceId}, CustomerId: {Cart.Customer?.Id}, CustomerName: {Cart.Customer?.Name}");
                }
                catch (Exception ex)
                {
                    App.Log("[SALES-INIT] ERROR retrieving sales cart: " + ex);
                    App.Alert("System could not retrieve your revious sales due to some errors: " + ex.Message);
                }
            }
            App.Log("[SALES-INIT] Fresh sales completed");
            // Clears any pending selection so the keypad has nothing to act on until an item is
            // picked.
            TempProduct = null;
            DisplayTemp();
            ResetQBox();
        }

        /// <summary>
        /// Without a profile the label reads RETAIL PRICE. A profile id that no longer resolves is
        /// replaced by -1, so the reload falls back to retail pricing. The grid gets the full list
        /// sorted by description, so any search or category filter shown before is dropped.
        /// </summary>
        private void LoadProducts()
        {
            txPrice.Text = "Retail Price".ToUpper();
            if (_profileId > 0)
            {
                var profile = _rep.GetProfileDescriptionOrDefault(_profileId);
                if (profile == null) _profileId = -1; else txPrice.Text = (profile.Description + " Price").ToUpper();
            }
            _salesItems = _rep.GetRetailItems(App.AppSettings.Store.Id, App.Config.MonitorPackedInvoices,
                _profileId, _labMode, App.CurrentUser.HasRole(Roles.LoadNegativeStocks), _depts.ToArray());
            SalesItems = _salesItems.OrderBy(x => x.Description).ToList();
        }

        /// <summary>
        /// Writes the cart's simple form to the shared cache that Fresh reads back on the next
        /// load.
        /// </summary>
        private void SetUniversalCart()
        {
            App.Log($"[CART-SAVE] Saving cart to cache - Items: {Cart.Items.Count}, InvoiceId: {Cart.InvoiceId}, CustomerId: {Cart.Customer?.Id}, Thread: {Thread.CurrentThread.ManagedThreadId}");
            Shared.SalesCart.Save(Cart.SimpleCart);
            App.Log("[CART-SAVE] Cart saved successfully");
        }

        private void ResetQBox()
        {
            txtQ.Text = "";
        }

        /// <summary>
        /// Builds the pending line from three runs of different weights. Example: quantity 2 of an
        /// item with gross 5 reads "2 x &lt;description&gt; = 5.00". Setting Text to "" first
        /// removes the previous runs.
        /// </summary>
        private void DisplayTemp()
        {
            if (TempProduct == null)
            {
                txSelected.Text = "";
                return;
            }
            txSelected.Text = "";
            txSelected.Inlines.Add(new System.Windows.Documents.Run(string.Format("{0} x ", TempProduct.Quantity)) { FontWeight = FontWeights.Black });
            txSelected.Inlines.Add(new System.Windows.Documents.Run(TempProduct.Description + " ") { FontWeight = FontWeights.Medium });
            txSelected.Inlines.Add(new System.Windows.Documents.Run($"= {TempProduct.Gross:N2}") { FontWeight = FontWeights.UltraBold });
            _replaceQty = false;
        }

        /// <summary>
        /// Shows the line count and the tax-inclusive total on the pole display port.
        /// </summary>
        private void DisplayPole()
        {
            Shared.DisplayOnPole(string.Format("No of Items: {0}", Cart.Items.Count), string.Format("Total: {0:N2}", Cart.TotalWithTax), App.PoleDisplayPort);
        }

        /// <summary>
        /// Unchecks the multi-select boxes after a combo is added. It then reassigns the full list,
        /// so any active filter is also cleared.
        /// </summary>
        private void ClearCheckedItems()
        {
            _salesItems.Where(x => x.IsSelected).ToList().ForEach(x => { x.IsSelected = false; return; });
            SalesItems = _salesItems;
        }

        /// <summary>
        /// Order matters: the promo is recomputed from the current lines before the pole shows
        /// totals and before the cart is cached, so both reflect the promo result.
        /// </summary>
        private void DisplayAndSerialize()
        {
            Cart = PromoHandler.UpdatePromo(Cart, _promo, _salesItems);
            DisplayPole();
            SetUniversalCart();
        }

        /// <summary>
        /// A chosen layaway is handed over through the globals. Refresh builds a new instance whose
        /// constructor and Fresh then take the layaway route.
        /// </summary>
        private void lmRecall_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new LayAwayDialog(_rep, LayawaySource.Sales);
                dialog.ShowDialog();
                if (dialog.DialogResult.GetValueOrDefault())
                {
                    App.LayAwayId = dialog.LayAway.LayAwayId;
                    App.PriceProfileId = dialog.LayAway.ProfileId;
                    Refresh();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        private void lblCustomer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dialog = new SelectCustomerDialog();
                dialog.ShowDialog();
                if (dialog.DialogResult.GetValueOrDefault()) SetCustomer(dialog.Customer);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Also used with an empty CustomerModel to reset to a cash customer. The customer's
        /// profile, or the default when they have none, decides which price list LoadProducts
        /// reloads. Each product line and free item is then repriced from the reloaded list,
        /// keeping its own price when the item is no longer listed. Finally the cart is rebound,
        /// re-promoted and cached.
        /// </summary>
        private void SetCustomer(CustomerModel customer)
        {
            _currentCustomer = customer;
            Cart.SetCustomer(customer.ToSimple());
            lblCustomer.Content = Cart.Customer.Name ?? "Cash Customer";
            txCustomerBalances.Text = $"{customer.Balance:N2} ⦁ {customer.CreditLimit:N2} ⦁ {customer.GetCreditLimitLeft():N2}";
            lblResetCustomer.Visibility = customer.Id > 0 ? Visibility.Visible : Visibility.Collapsed;
            // Example: a customer with profile 3 loads profile-3 items. A customer with a null or
            // zero profile goes back to Common.GetProfileId.
            _profileId = customer.PriceProfileId > 0 ? customer.PriceProfileId.Value : Common.GetProfileId();
            LoadProducts();
            foreach (var item in Cart.Items.Where(x => x.Type == CartItemType.Product))
                Cart.UpdateItemPrice(item.Key, GetPrices(item.Id, item.Type), _salesItems.FirstOrDefault(x => x.key == item.Key)?.Price ?? item.Price);
            foreach (var item in Cart.FreeItems)
                Cart.UpdateFreeItemPrice(item.Key, _salesItems.FirstOrDefault(x => x.key == item.Key)?.Price ?? item.Price);
            Cart = Cart;
            DisplayAndSerialize();
        }

        private void lblResetCustomer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { ResetCustomer(); }

        private void ResetCustomer() { SetCustomer(new CustomerModel()); }

        private void txtQ_KeyUp(object sender, KeyEventArgs e) { Filter(); }

        private void cmbCategories_SelectionChanged(object sender, SelectionChangedEventArgs e) { Filter(); }

        /// <summary>
        /// Sorts the whole loaded list, so an active search or category filter is not kept when the
        /// order changes.
        /// </summary>
        private void cmbOrder_SelectionChanged(object sender, SelectionChangedEventArgs e) { SalesItems = Shared.SortSalesItem(_salesItems, SelectedSorting); }

        /// <summary>
        /// Index 0 of the category combo is the "All Categories" entry added in Fresh, so filtering
        /// by category only starts at index 1. Matching is a substring test of the lower-cased
        /// search text against each item's Tags. Results are sorted by description and then by the
        /// chosen order. On any error the full list is shown and the message alerted.
        /// </summary>
        public void Filter()
        {
            try
            {
                SalesItems = Shared.SortSalesItem(cmbCategories.SelectedIndex > 0
                    ? _salesItems.Where(x => x.CategoryId == ((ListItem)cmbCategories.SelectedItem).Id && x.Tags.Contains(txtQ.Text.ToLower())).OrderBy(x => x.Description).ToList()
                    : _salesItems.Where(x => x.Tags.Contains(txtQ.Text.ToLower())).OrderBy(x => x.Description).ToList(), SelectedSorting);
            }
            catch (Exception ex) { SalesItems = _salesItems; App.Alert(ex.Message); }
        }

        private void txtQ_MouseDoubleClick(object sender, MouseButtonEventArgs e) { ClearSearch(); }

        /// <summary>
        /// Builds TempProduct from the chosen row with quantity 1. The keypad's decimal point is
        /// enabled only for items that allow fractions. When the item is already in the cart, that
        /// line is selected and scrolled to, and a manually adjusted line price is carried over so
        /// re-adding keeps it.
        /// </summary>
        private void dg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (dg.SelectedIndex >= 0)
                {
                    var itm = (StoreSalesItem)dg.SelectedItem;
                    btndot.IsEnabled = itm.AllowFractions;
                    SetSelectedItem(itm);
                    if (Cart.Items.Any(x => x.Key == TempProduct.Key))
                    {
                        var ci = Cart.Items.First(x => x.Key == TempProduct.Key);
                        lstCart.SelectedItem = ci;
                        lstCart.ScrollIntoView(ci);
                        // Only applies when custom pricing is enabled and the existing line was
                        // flagged as adjusted.
                        if (_customPriceAllowed && ci.PriceAdjusted) TempProduct.Price = ci.Price;
                    }
                    SQuantity = string.Empty;
                    _replaceQty = false;
                    DisplayTemp();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void SetSelectedItem(StoreSalesItem itm)
        {
            TempProduct = new CartItem(itm.Id, itm.Description, 1, itm.Price, false, itm.CostPrice, itm.StoreId, itm.Quantity, itm.TotalStocks, itm.AllowFractions, itm.Taxable, itm.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, itm.CartItemType, itm.ManufacturerId, itm.CategoryId, itm.DepartmentId, 0);
        }

        /// <summary>
        /// Clears the grid selection and then reselects the matching product. This raises
        /// dg_SelectionChanged, which rebuilds TempProduct from it. Combo lines have no grid row
        /// and are skipped. A line whose key is missing from the loaded list makes First throw, and
        /// that is alerted.
        /// </summary>
        private void lstCart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    dg.SelectedIndex = -1;
                    var itm = (CartItem)lstCart.SelectedItem;
                    if (itm.Type == CartItemType.Combo) return;
                    _replaceQty = false;
                    var product = _salesItems.First(x => x.key == itm.Key);
                    dg.SelectedItem = product; dg.ScrollIntoView(product);
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Same hand-off as for cart lines, but starting from the free-items list.
        /// </summary>
        private void lstFreebies_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstFreebies.SelectedIndex >= 0)
                {
                    dg.SelectedIndex = -1;
                    var itm = (CartItem)lstFreebies.SelectedItem;
                    if (itm.Type == CartItemType.Combo) return;
                    _replaceQty = false;
                    var product = _salesItems.First(x => x.key == itm.Key);
                    dg.SelectedItem = product; dg.ScrollIntoView(product);
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// The digit comes from the button's name: "btn7" gives "7" and "btndot" gives ".".
        /// Example: pressing 1 then 2 gives "12", which is quantity 12. A lone "0" on an item
        /// without fractions becomes "1". Parse errors, or having no TempProduct, are swallowed.
        /// The text is kept even then, so "." followed by "5" still yields 0.5.
        /// </summary>
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SQuantity += ((Button)sender).Name.Replace("btn", string.Empty).Replace("dot", ".");
                if (SQuantity == "0" && !TempProduct.AllowFraction) SQuantity = "1";
                TempProduct.Quantity = Convert.ToDouble(SQuantity);
                DisplayTemp();
                _replaceQty = false;
            }
            catch { }
        }

        /// <summary>
        /// Clears keypad entry and resets the pending quantity to 1.
        /// </summary>
        private void btnCE_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SQuantity = string.Empty;
                TempProduct.Quantity = 1;
                _replaceQty = false;
                DisplayTemp();
            }
            catch { }
        }

        /// <summary>
        /// With auto-request on, the selected row is added at quantity 1 through the stock-request
        /// path.
        /// </summary>
        private void lmAdd_Click(object sender, RoutedEventArgs e)
        {
            if (App.Config.AutoRequestProductOnSales) AddAndRequest((StoreSalesItem)dg.SelectedItem, 1);
            else AddToCart();
        }

        /// <summary>
        /// Handles a row's own add button. The row comes from the button's DataContext, not from
        /// the grid selection, and failures alert the full exception text.
        /// </summary>
        private void AddFromList(object sender, RoutedEventArgs e)
        {
            try
            {
                var itm = (StoreSalesItem)((Button)e.Source).DataContext;
                SetSelectedItem(itm);
                AddToCart();
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }

        /// <summary>
        /// Only Product rows open the price list dialog. The quantity chosen there replaces the
        /// pending quantity before the add, which goes through the request path when auto-request
        /// is on.
        /// </summary>
        private void lmAddPrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dg.SelectedIndex >= 0)
                {
                    var itm = (StoreSalesItem)dg.SelectedItem;
                    if (itm.CartItemType != CartItemType.Product) return;
                    var dialog = new PricesDialog(_rep.GetProduct(itm.Id), itm.Quantity, !App.Config.AutoRequestProductOnSales);
                    dialog.ShowDialog();
                    if (dialog.DialogResult.Value)
                    {
                        TempProduct.Quantity = dialog.Quantity;
                        DisplayTemp();
                        if (App.Config.AutoRequestProductOnSales) AddAndRequest(itm, dialog.Quantity);
                        else AddToCart();
                    }
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Lists the packed items recorded for the selected Product row. The menu entry is only
        /// visible when MonitorPackedInvoices is on.
        /// </summary>
        private void lmViewPacked_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dg.SelectedIndex >= 0)
                {
                    var itm = (StoreSalesItem)dg.SelectedItem;
                    if (itm.CartItemType != CartItemType.Product) return;
                    var dialog = new PackedItemsDialog();
                    dialog.txtProduct.Text = itm.Description.ToUpper();
                    dialog.lstPrices.ItemsSource = _rep.GetPackedItems(itm.Id);
                    dialog.ShowDialog();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Adds the pending item as a free line. It needs the Sell role and a Product row selected,
        /// and the stock-limit flags come from config just as for paid lines.
        /// </summary>
        private void lmAddAsFree_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.Sell)) return;
                if (dg.SelectedIndex >= 0)
                {
                    if (((StoreSalesItem)dg.SelectedItem).CartItemType != CartItemType.Product) return;
                    var cart = Cart;
                    cart.AddFreeItem(TempProduct, _replaceQty, !App.Config.AllowNegative, App.Config.NegativeStockType); Cart = cart;
                    txtQ.Focus();
                    txtQ.SelectAll();
                    _replaceQty = false;
                    DisplayAndSerialize();
                    lstFreebies.ScrollIntoView(Cart.FreeItems.First(x => x.Key == TempProduct.Key));
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Stock figures for the limit check come from the loaded list for products, and are zero
        /// for other item types.
        /// </summary>
        private void btnFreePlus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.Sell)) return;
                var itm = (CartItem)((Button)e.Source).DataContext;
                var cart = Cart;
                cart.IncreaseFreeQty(itm.Key, !App.Config.AllowNegative, App.Config.NegativeStockType,
                    itm.Type == CartItemType.Product ? _salesItems.First(x => x.key == itm.Key).Quantity : 0,
                    itm.Type == CartItemType.Product ? _salesItems.First(x => x.key == itm.Key).TotalStocks : 0);
                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void btnFreeMinus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.Sell)) return;
                var itm = (CartItem)((Button)e.Source).DataContext;
                var cart = Cart;
                cart.DecreaseFreeQty(itm.Key);
                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void btnFreeItemX_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.Sell)) return;
                var itm = (CartItem)((Button)e.Source).DataContext;
                var cart = Cart;
                cart.RemoveFreeItem(itm.Key);
                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lmAddNRequest_Click(object sender, RoutedEventArgs e)
        {
            if (dg.SelectedIndex >= 0) AddAndRequest((StoreSalesItem)dg.SelectedItem);
        }

        /// <summary>
        /// Looks for other stores holding this product. With none, the item is simply added. With
        /// several stores, or with no quantity given (lmAddNRequest passes 0), RequestDialog picks
        /// the store and quantity, and cancelling stops the add. With one store and a quantity, a
        /// request to that store is saved directly.
        /// </summary>
        private void AddAndRequest(StoreSalesItem product, double qty = 0)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.Sell)) return;
                var stocks = _rep.GetProductStockInStores(product.Id).Where(x => x.StoreId != Cart.StoreId && x.Quantity > 0).ToList();
                if (stocks.Any())
                {
                    if (stocks.Count > 1 || qty == 0)
                    {
                        var dialog = new RequestDialog(product, stocks, qty);
                        dialog.ShowDialog();
                        if (dialog.DialogResult.Value)
                        {
                            TempProduct.Quantity = dialog.Quantity;
                            TempProduct.AvailableQty = dialog.AvailableQuantity;
                            var req = dialog.Request;
                            if (req.Quantity > 0) _rep.Save(req);
                        }
                        else return;
                    }
                    else
                    {
                        TempProduct.Quantity = qty;
                        // Example: 3 on hand here, 10 at the other store, quantity 5. The line is
                        // allowed up to 13, and a request for 5 is saved.
                        TempProduct.AvailableQty = product.Quantity + stocks.First().Quantity;
                        var req = new StoreRequest
                        {
                            FromStoreId = App.AppSettings.Store.Id,
                            ToStoreId = stocks.First().StoreId,
                            ProductId = product.Id,
                            Quantity = qty
                        };
                        if (req.Quantity > 0) _rep.Save(req);
                    }
                }
                DisplayTemp();
                AddToCart();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// When more than one Product row is checked and the user confirms, the checked items go
        /// into ComboDialog at quantity 1 each and the result is added as one combo line.
        /// Declining, or checking one item or none, falls through to a normal single add of
        /// TempProduct.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.Sell)) return;
                if (_salesItems.Count(x => x.IsSelected && x.CartItemType == CartItemType.Product) > 1
                    && App.Alert("You have selected multiple items, are you trying to sell a combo?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    var dialog = new ComboDialog(
                        _salesItems.Where(x => x.IsSelected && x.CartItemType == CartItemType.Product).Select(x =>
                        new ComboItemModel
                        {
                            ProductId = x.Id,
                            AvailableQuantity = x.Quantity,
                            TotalAvailableQuantity = x.TotalStocks,
                            AllowFractions = x.AllowFractions,
                            Description = x.Description,
                            Unit = x.Unit,
                            Price = x.Price,
                            Cost = x.CostPrice,
                            Quantity = 1
                        }).ToList(), _rep.GetRecentComboDescriptions());
                    dialog.ShowDialog();
                    if (dialog.DialogResult.GetValueOrDefault())
                    {
                        var cart = Cart;
                        cart.AddItem(dialog.Model, !App.Config.AllowNegative, App.Config.NegativeStockType);
                        Cart = cart;
                        txtQ.Focus();
                        txtQ.SelectAll();
                        _replaceQty = false;
                        ClearCheckedItems();
                        DisplayAndSerialize();
                    }
                }
                else
                if (App.Config.AutoRequestProductOnSales) AddAndRequest((StoreSalesItem)dg.SelectedItem, TempProduct.Quantity);
                else AddToCart();
                ItemsWrapper.Focus();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Needs the Sell role and a pending item. Under the Flexible price model, or when prices
        /// are set at sale time by a user allowed to adjust them, a price dialog runs first, and
        /// cancelling it adds nothing. The line is then added with its price rows and stock rules,
        /// the search box is refocused for the next scan, and the cart is re-promoted and cached.
        /// </summary>
        private void AddToCart()
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.Sell)) return;
                if (TempProduct == null) return;
                if (App.Config.PriceModel == (int)PriceModels.Flexible || (App.Config.SetPriceAtSales && App.CurrentUser.HasRole(Roles.AdjustSalesPrice)))
                {
                    var dialog = new PriceDialog();
                    // An existing cart line's price is proposed first.
                    if (Cart.Items.Any(x => x.Id == TempProduct.Id)) dialog.txtPrice.Text = Cart.Items.First(x => x.Id == TempProduct.Id).Price.ToString();
                    else dialog.txtPrice.Text = TempProduct.Price.ToString();
                    dialog.ShowDialog();
                    if (dialog.DialogResult.GetValueOrDefault()) TempProduct.Price = dialog.Price;
                    else return;
                }
                var cart = Cart;
                cart.AddItem(TempProduct, GetPrices(TempProduct.Id, TempProduct.Type), _replaceQty, !App.Config.AllowNegative, App.Config.NegativeStockType); Cart = cart;
                txtQ.Focus();
                txtQ.SelectAll();
                _replaceQty = false;
                DisplayAndSerialize();
                lstCart.ScrollIntoView(Cart.Items.First(x => x.Key == TempProduct.Key));
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Removes by list position, unlike the per-line buttons, which remove by key.
        /// </summary>
        private void RemoveFromCart()
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.Sell)) return;
                if (lstCart.SelectedIndex >= 0)
                {
                    var cart = Cart;
                    cart.RemoveItem(lstCart.SelectedIndex);
                    Cart = cart;
                    DisplayAndSerialize();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lmRemoveCartItem_Click(object sender, RoutedEventArgs e)
        {
            RemoveFromCart();
        }

        /// <summary>
        /// Raises a line's quantity. The price rows and current stock figures are passed so the
        /// cart can apply its limits, with zero stock given for non-products.
        /// </summary>
        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.Sell)) return;
                var itm = (CartItem)((Button)e.Source).DataContext;
                var cart = Cart;
                cart.IncreaseQty(itm.Key, GetPrices(itm.Id, itm.Type), !App.Config.AllowNegative, App.Config.NegativeStockType,
                    itm.Type == CartItemType.Product ? _salesItems.First(x => x.key == itm.Key).Quantity : 0,
                    itm.Type == CartItemType.Product ? _salesItems.First(x => x.key == itm.Key).TotalStocks : 0);
                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// For products the current list price is passed, and for other types the line's own price.
        /// </summary>
        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.Sell)) return;
                var itm = (CartItem)((Button)e.Source).DataContext;
                var cart = Cart;
                cart.DecreaseQty(itm.Key, itm.Type == CartItemType.Product ? _salesItems.First(x => x.key == itm.Key).Price : itm.Price, GetPrices(itm.Id, itm.Type));
                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Only works when price adjustment is enabled. The new price is marked PriceAdjusted,
        /// which later keeps it on reselection and on cache restore while custom pricing stays
        /// enabled.
        /// </summary>
        private void btnChangePrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (App.Config.EnableSalesPriceAdjustment)
                {
                    var itm = (CartItem)((Button)e.Source).DataContext;

                    var dialog = new PriceAdjustmentDialog(itm.Price, itm.Quantity, itm.Cost);
                    dialog.ShowDialog();
                    if (dialog.DialogResult.GetValueOrDefault())
                    {
                        var cart = Cart;
                        cart.Items.First(x => x.Key == itm.Key).Price = dialog.Price;
                        cart.Items.First(x => x.Key == itm.Key).PriceAdjusted = true;
                        Cart = cart;
                        DisplayAndSerialize();
                    }
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void btnItemX_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.Sell)) return;
                var itm = (CartItem)((Button)e.Source).DataContext;
                var cart = Cart;
                cart.RemoveItem(itm.Key);
                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Starts an empty cart under the current profile and caches it, so a reload does not bring
        /// back the cleared lines.
        /// </summary>
        private void lmClearCart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cart = Common.GetNewCart(_profileId);
                ItemsWrapper.Focus();
                DisplayAndSerialize();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Opens the discount dialog on the selected line's gross.
        /// </summary>
        private void lmDiscount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    var itm = (CartItem)lstCart.SelectedItem;
                    var dialog = new DiscountDialog(itm.Gross, true);
                    dialog.ShowDialog();
                    if (dialog.DialogResult.Value)
                    {
                        var cart = Cart;
                        // The discount goes onto the selected line. Any coupons are dropped and the
                        // discount's authorizer is recorded.
                        cart.Items.First(x => x.Key == itm.Key).PercentDiscount = dialog.Discount;
                        cart.Discounter = dialog.User;
                        cart.Coupons = new List<Coupon>();
                        Cart = cart;
                        DisplayAndSerialize();
                    }
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Needs the Sell role and at least one line. The cart is stored as JSON under its current
        /// layaway id, with the current global price profile, a generated tag and the gross amount.
        /// The cache is then emptied and the screen rebuilt.
        /// </summary>
        private void lmLayAway_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.CurrentUser.HasRole(Roles.Sell)) return;
                if (!Cart.Items.Any()) throw new InvalidOperationException("Please add some products to cart");
                _rep.Save(new ValbeVan.Entities.LayAway
                {
                    LayAwayId = Cart.LayawayId,
                    StaffId = App.CurrentUser.UserId,
                    EnteredOn = Shared.Now,
                    Source = LayawaySource.Sales,
                    ProfileId = App.PriceProfileId,
                    Tag = Shared.GenerateLayAwayTag(),
                    Amount = Cart.Gross,
                    Label = "",
                    JsonData = Shared.ObjectToString(Cart.SimpleCart)
                });
                // Emptying the cache stops the rebuilt screen from restoring the held items a
                // second time.
                Shared.SalesCart.Save(new SimpleCart());
                App.Alert("Items successfully saved to cache");
                Refresh();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Does nothing without the Sell role. The stored JSON is turned back into a simple cart
        /// and given the layaway's id, so a later hold passes that id back to Save. The global id
        /// is cleared only when stored data was found.
        /// </summary>
        private void RetrieveLayAway(int layAwayId)
        {
            App.Log($"[LAYAWAY-RETRIEVE] Start - LayAwayId: {layAwayId}");
            if (!App.CurrentUser.HasRole(Roles.Sell)) return;
            var lay = _rep.GetLayAway(layAwayId);
            App.Log($"[LAYAWAY-RETRIEVE] Layaway loaded - LayAwayId: {lay.LayAwayId}, StaffId: {lay.StaffId}, Amount: {lay.Amount}, Tag: {lay.Tag}, HasJsonData: {!string.IsNullOrEmpty(lay.JsonData)}");
            if (!string.IsNullOrEmpty(lay.JsonData))
            {
                var cart = Shared.StringToObject<SimpleCart>(lay.JsonData);
                cart.LayawayId = lay.LayAwayId;
                App.Log($"[LAYAWAY-RETRIEVE] Deserialized cart - Items: {cart.Items.Count}, InvoiceId: {cart.InvoiceId}");
                // A held cart is restored as is; an invoice Id inside it is not reloaded. Its warning
                // (lines that could not come back) is shown as the cached cart's is, and the hold is let go.
                try { RetrieveSimpleCart(cart, false); } catch (Exception ex) { App.Alert(ex.Message); }
                App.Log($"[LAYAWAY-RETRIEVE] Resetting global App.LayAwayId from {App.LayAwayId} to 0");
                App.LayAwayId = 0;
            }
            App.Log("[LAYAWAY-RETRIEVE] Complete");
        }

        /// <summary>
        /// The global id is cleared before any lookup, so a failed recall is not retried on the
        /// next load. Only Product and Service lines are taken. Each is priced at the current list
        /// price, and its quantity doubles as both available and total stock. An item missing from
        /// the list makes First throw and ends the recall.
        /// </summary>
        private void RetrievePrevSales(int transactionId)
        {
            App.Log($"[TRANSACTION-RETRIEVE] Start - TransactionId: {transactionId}");
            App.Log($"[TRANSACTION-RETRIEVE] Resetting global App.TransactionId from {App.TransactionId} to 0");
            App.TransactionId = 0;
            var cart = Cart;
            var journal = _rep.GetJournal(transactionId);
            App.Log($"[TRANSACTION-RETRIEVE] Journal loaded - TransactionId: {transactionId}, AllItems: {journal.AllItems.Count}");
            int itemsAdded = 0;
            foreach (var ci in journal.AllItems.Where(x => x.Type == CartItemType.Product || x.Type == CartItemType.Service))
            {
                var product = _salesItems.First(x => x.Id == ci.Id && x.CartItemType == ci.Type);
                cart.AddItem(new CartItem(product.Id, product.Description, ci.Quantity, product.Price, false, product.CostPrice, product.StoreId, ci.Quantity, ci.Quantity,
                    product.AllowFractions, product.Taxable, product.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, product.CartItemType, ci.ManufacturerId, ci.CategoryId, ci.DepartmentId, 0),
                    GetPrices(product.Id, ci.Type),
                    _replaceQty, !App.Config.AllowNegative, App.Config.NegativeStockType);
                itemsAdded++;
            }
            App.Log($"[TRANSACTION-RETRIEVE] Items added: {itemsAdded}");
            Cart = cart;
            DisplayAndSerialize();
            App.Log($"[TRANSACTION-RETRIEVE] Complete - Cart Items: {Cart.Items.Count}");
        }

        /// <summary>
        /// Clears the search and reloads items from the repository under the current profile.
        /// </summary>
        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ClearSearch();
                LoadProducts();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Copies the invoice's presale metadata onto the cart. The preseller is the processor, or
        /// the "admin" user when there is none. A registered customer is set before the lines are
        /// added, because SetCustomer reloads items under that customer's profile and the lines are
        /// priced from that list. Lines that fail to match are skipped and counted. Failures are
        /// logged and rethrown, and the global invoice id is cleared in every case.
        /// </summary>
        private void RetrieveInvoice(int invoiceId)
        {
            try
            {
                App.Log($"[INVOICE-RETRIEVE] Start - InvoiceId: {invoiceId}, Thread: {Thread.CurrentThread.ManagedThreadId}");
                var invoice = _rep.GetInvoice(invoiceId);
                App.Log($"[INVOICE-RETRIEVE] Invoice loaded - InvoiceNo: {invoice.InvoiceNo}, CustomerId: {invoice.CustomerId}, Customer: {invoice.Customer}, ProcessorId: {invoice.ProcessorId}, Items: {invoice.InvoiceItems.Count}");
                App.Log($"[INVOICE-RETRIEVE] Invoice details - PickerId: {invoice.PickerId}, CheckerIds: {invoice.CheckerIds}, Location: {invoice.Location}");
                var preseller = invoice.ProcessorId > 0 ? Shared.GetUser(invoice.ProcessorId) : Shared.GetUser("admin");
                App.Log($"[INVOICE-RETRIEVE] Preseller: {preseller?.Username}");
                var cart = Cart;
                cart.InvoiceId = invoiceId;
                cart.PreSaleCode = invoice.InvoiceNo;
                cart.Preseller = preseller;
                cart.DispenserId = invoice.PickerId;
                cart.CheckerIds = invoice.CheckerIds;
                cart.PickingItems = invoice.PickingItems;
                cart.Location = invoice.Location;
                if (invoice.CustomerId > 0)
                {
                    App.Log($"[INVOICE-RETRIEVE] Setting customer from invoice - CustomerId: {invoice.CustomerId}");
                    SetCustomer(Shared.GetCustomerModel(invoice.CustomerId));
                }
                else 
                {
                    App.Log($"[INVOICE-RETRIEVE] No valid customer, using default - Customer: {invoice.Customer}");
                    cart.SetCustomer(new SimpleCustomer { Id = 0, Name = string.IsNullOrEmpty(invoice.Customer) ? "Cash Customer" : invoice.Customer });
                }
                int itemsAdded = 0, itemsSkipped = 0;
                foreach (var itm in invoice.InvoiceItems)
                {
                    try
                    {
                        var product = _salesItems.First(x => x.Id == itm.ProductId && x.CartItemType == itm.CartItemType);
                        // With custom pricing enabled, a positive deal price replaces the list
                        // price, and the line is flagged as adjusted.
                        cart.AddItem(new CartItem(product.Id, product.Description, itm.Quantity, _customPriceAllowed && itm.DealPrice > 0 ? itm.DealPrice : product.Price,
                            _customPriceAllowed && itm.DealPrice > 0, product.CostPrice, product.StoreId, itm.Quantity, itm.Quantity,
                            product.AllowFractions, product.Taxable, product.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, product.CartItemType, product.ManufacturerId, product.CategoryId, product.DepartmentId, 0),
                                GetPrices(product.Id, itm.CartItemType),
                                    _replaceQty, !App.Config.AllowNegative, App.Config.NegativeStockType);
                        itemsAdded++;
                    }
                    catch (Exception itemEx)
                    {
                        // One bad line does not stop the load. Failures are counted, logged and
                        // alerted once the invoice is shown.
                        itemsSkipped++;
                        App.Log($"[INVOICE-RETRIEVE] WARNING - Failed to add item: ProductId: {itm.ProductId}, CartItemType: {itm.CartItemType}, Error: {itemEx.Message}");
                    }
                }
                App.Log($"[INVOICE-RETRIEVE] Items processed - Added: {itemsAdded}, Skipped: {itemsSkipped}");
                if (invoice.InvoiceItems.Any(x => x.BoxId.HasValue))
                {
                    // Groups boxed lines by box. Example: box 4 holding products 10 and 12 becomes
                    // a ListItem with id 4 and text "10,12".
                    cart.InvoiceBoxes = invoice.InvoiceItems.Where(x => x.BoxId.HasValue).GroupBy(x => x.BoxId).
                        Select(x => new ListItem(x.Key.Value, string.Join(",", x.Select(a => a.ProductId)))).ToList();
                    App.Log($"[INVOICE-RETRIEVE] Invoice boxes created: {cart.InvoiceBoxes.Count}");
                }
                Cart = cart;
                App.Log($"[INVOICE-RETRIEVE] Cart updated - Items: {Cart.Items.Count}, Total: {Cart.Gross:N2}");
                DisplayAndSerialize();
                if (itemsSkipped > 0)
                    App.Alert("WARNING: Some items in this invoice could not be retrieved\nbecause they are not in the current list of items displayed");
                App.Log($"[INVOICE-RETRIEVE] Complete - InvoiceId: {invoiceId}");
            }
            catch (Exception ex)
            {
                App.Log($"[INVOICE-RETRIEVE] ERROR - InvoiceId: {invoiceId}, Error: {ex}");
                throw;
            }
            finally
            {
                App.Log($"[INVOICE-RETRIEVE] Resetting global App.InvoiceId from {App.InvoiceId} to 0");
                App.InvoiceId = 0;
            }
        }

        /// <summary>
        /// A cart with no lines returns at once, so its free items and customer are not restored
        /// either. When an override is asked for and an invoice id is present, the invoice is
        /// reloaded in place of the cached lines. If that fails, the cached lines are used instead.
        /// After restoring lines and free items, the cart is bound, re-promoted and shown on the
        /// pole display without being cached again. If any line failed, an exception is thrown at
        /// the very end, after the partial cart is already visible.
        /// </summary>
        private void RetrieveSimpleCart(SimpleCart simpleCart, bool applyInvoiceOverride)
        {
            App.Log($"[CART-RETRIEVE] Start - applyInvoiceOverride: {applyInvoiceOverride}, Thread: {Thread.CurrentThread.ManagedThreadId}");
            App.Log($"[CART-RETRIEVE] SimpleCart - InvoiceId: {simpleCart.InvoiceId}, LayawayId: {simpleCart.LayawayId}, CustomerId: {simpleCart.CustomerId}, CustomerName: {simpleCart.CustomerName}, Items: {simpleCart.Items.Count}, FreeItems: {simpleCart.FreeItems.Count}");
            // Early return for empty carts - let this propagate cleanly
            if (!simpleCart.Items.Any())
            {
                App.Log("[CART-RETRIEVE] No items in cart, exiting");
                return;
            }
            try
            {
                // Both operands are bool, so the non-short-circuit & gives the same result as &&.
                if (simpleCart.InvoiceId > 0 & applyInvoiceOverride)
                {
                    App.Log($"[CART-RETRIEVE] Delegating to RetrieveInvoice - InvoiceId: {simpleCart.InvoiceId}");
                    RetrieveInvoice(simpleCart.InvoiceId);
                    return;
                }
            }
            catch (Exception ex)
            {
                App.Log($"[CART-RETRIEVE] WARNING - Failed to retrieve invoice {simpleCart.InvoiceId}, proceeding with cart items. Error: {ex.Message}");
                // Continue processing simpleCart.Items without return
            }
            App.Log($"[CART-RETRIEVE] Processing cart items - Count: {simpleCart.Items.Count}");
            var cart = Cart;
            cart.InvoiceId = simpleCart.InvoiceId;
            cart.LayawayId = simpleCart.LayawayId;
            cart.ProfileId = simpleCart.PriceProfileId;
            App.Log($"[CART-RETRIEVE] Cart properties set - InvoiceId: {cart.InvoiceId}, LayawayId: {cart.LayawayId}, ProfileId: {cart.ProfileId}");
            // SetCustomer reloads _salesItems under the customer's profile, so the lines below are
            // matched against that list.
            if (simpleCart.CustomerId > 0)
            {
                App.Log($"[CART-RETRIEVE] Setting customer - CustomerId: {simpleCart.CustomerId}");
                SetCustomer(Shared.GetCustomerModel(simpleCart.CustomerId));
            }
            bool notAdded = false;
            int itemsAdded = 0, itemsSkipped = 0;
            foreach (var itm in simpleCart.Items)
            {
                try
                {
                    // Combo handling with error capture
                    if (itm.CartItemType == CartItemType.Combo)
                    {
                        // Combo parts are matched to current products by id. A part no longer in
                        // the list is left out of the combo, not counted as a failure. Available
                        // quantities are zero and the stock check flag is false, so the limit is
                        // not enforced here.
                        var ids = itm.ComboItems.Select(o => o.ProductId).ToList();
                        var items = _salesItems.Where(x => x.CartItemType == CartItemType.Product && ids.Contains(x.Id)).ToList();
                        cart.AddItem(new ComboModel
                        {
                            Description = itm.Description,
                            StoreId = App.AppSettings.Store.Id,
                            Price = itm.Price,
                            Quantity = itm.Quantity,
                            Items = items.Select(x => new ComboItemModel
                            {
                                Quantity = itm.ComboItems.First(o => o.ProductId == x.Id).Quantity,
                                AllowFractions = x.AllowFractions,
                                AvailableQuantity = 0,
                                TotalAvailableQuantity = 0,
                                Cost = x.CostPrice,
                                Description = x.Description,
                                ProductId = x.Id,
                                Price = x.Price,
                                Unit = x.Unit,
                            }).ToList()
                        }, false, App.Config.NegativeStockType);
                        itemsAdded++;
                        App.Log($"[CART-RETRIEVE] Added combo item: {itm.Description}");
                    }
                    else
                    {
                        var product = _salesItems.First(x => x.Id == itm.ProductId && x.CartItemType == itm.CartItemType);
                        // A cached manual price survives only when custom pricing is still
                        // enabled. Otherwise the current list price applies. Under NegativeStockType Limited
                        // the line is held to the total stock, as in a fresh sale, so the promo's free units fit beside it.
                        cart.AddItem(new CartItem(product.Id, product.Description, itm.Quantity,
                            _customPriceAllowed && itm.PriceAdjusted ? itm.Price : product.Price,
                            _customPriceAllowed && itm.PriceAdjusted, product.CostPrice, product.StoreId, itm.Quantity, product.TotalStocks,
                            product.AllowFractions, product.Taxable, product.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, product.CartItemType, product.ManufacturerId, product.CategoryId, product.DepartmentId, 0),
                            GetPrices(product.Id, itm.CartItemType),
                                _replaceQty, !App.Config.AllowNegative, App.Config.NegativeStockType);
                        itemsAdded++;
                    }
                }
                catch (Exception ex)
                {
                    notAdded = true;
                    itemsSkipped++;
                    App.Log($"[CART-RETRIEVE] WARNING - Failed to add item: ProductId: {itm.ProductId}, CartItemType: {itm.CartItemType}, Error: {ex.Message}");
                }
            }
            App.Log($"[CART-RETRIEVE] Regular items processed - Added: {itemsAdded}, Skipped: {itemsSkipped}");
            int freeItemsAdded = 0, freeItemsSkipped = 0;
            foreach (var itm in simpleCart.FreeItems)
            {
                try
                {
                    var product = _salesItems.First(x => x.Id == itm.ProductId && x.CartItemType == itm.CartItemType);
                    // Free lines use their own quantity as both available and total stock.
                    cart.AddFreeItem(new CartItem(product.Id, product.Description, itm.Quantity,
                        _customPriceAllowed && itm.PriceAdjusted ? itm.Price : product.Price,
                        _customPriceAllowed && itm.PriceAdjusted, product.CostPrice, product.StoreId, itm.Quantity, itm.Quantity,
                        product.AllowFractions, product.Taxable, product.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, product.CartItemType, product.ManufacturerId, product.CategoryId, product.DepartmentId, 0),
                        _replaceQty, !App.Config.AllowNegative, App.Config.NegativeStockType);
                    freeItemsAdded++;
                }
                catch (Exception ex)
                {
                    notAdded = true;
                    freeItemsSkipped++;
                    App.Log($"[CART-RETRIEVE] WARNING - Failed to add free item: ProductId: {itm.ProductId}, CartItemType: {itm.CartItemType}, Error: {ex.Message}");
                }
            }
            App.Log($"[CART-RETRIEVE] Free items processed - Added: {freeItemsAdded}, Skipped: {freeItemsSkipped}");
            Cart = cart;
            // The held cart keeps no automatic free units; the promo gives them for the restored lines, as for a fresh sale.
            Cart = PromoHandler.UpdatePromo(cart, _promo, _salesItems);
            App.Log($"[CART-RETRIEVE] Final cart state - Items: {Cart.Items.Count}, FreeItems: {Cart.FreeItems.Count}, Total: {Cart.Gross:N2}, InvoiceId: {Cart.InvoiceId}");
            DisplayPole();
            if (notAdded)
            {
                App.Log("[CART-RETRIEVE] WARNING - Some items could not be retrieved");
                throw new InvalidOperationException("WARNING: Some items in your previous sales could not be retrieved\nbecause they are not in the current list of items displayed");
            }
            App.Log("[CART-RETRIEVE] Complete");
        }

        /// <summary>
        /// Checks run in this order: at least one line, a registered customer when EnforceCustomer
        /// is on, and a fresh user record. A closed till rebuilds the screen and stops. Cart-level
        /// percentage discount and coupons are cleared before checkout. Line discounts stay.
        /// Watched items need an admin login. The date, cost and stock checks follow, and anything
        /// they throw is alerted.
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!Cart.Items.Any()) throw new InvalidOperationException("Please add some products to cart");
                if (App.Config.EnforceCustomer)
                {
                    if (Cart.Customer?.Id <= 0) throw new InvalidOperationException("You must select a registered customer to complete this transaction");
                }
                App.CurrentUser = Shared.GetUser(App.CurrentUser.UserId);
                if (!Common.TillIsOpen())
                {
                    Refresh();
                    return;
                }
                Cart.PercentageDiscount = 0;
                Cart.Coupons = new List<Coupon>();
                if (Cart.Items.Any(x => x.Watched))
                {
                    var userDialog = new UserDialog(Roles.Admin, false, "")
                    {
                        Title = "Authorize Sales",
                        txHeading = { Text = "This sales contains items under watch list, and therefore requires authorization,\nplease enter an administrative username and password to authorize sales." }
                    };
                    userDialog.ShowDialog();
                    if (userDialog.DialogResult.Value) Cart.WatchlistAuthorizer = userDialog.User;
                    else throw new InvalidOperationException("Sales cannot continue without authorization");
                }
                Shared.CheckDateTime();
                Shared.SalesCostsOk(Cart.Items);
                Shared.CheckStocks(Cart, App.CurrentUser, App.Config.NegativeStockType);
                var dialog = new SalesDialog(_rep, Cart, App.CurrentUser, false);
                dialog.ShowDialog();
                if (dialog.DialogResult.Value)
                {
                    App.Alert("Sales successful on " + dialog.ReceiptNo);
                    Refresh();
                }
                else if (_currentCustomer == null) ResetCustomer(); else SetCustomer(_currentCustomer);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Resets the global price profile and caches an empty cart, so the new instance starts
        /// empty unless a recall global is set. It then replaces itself in the parent with a new
        /// instance of the same type at the same height. The parent must be a StackPanel for the
        /// cast to succeed.
        /// </summary>
        public void Refresh()
        {
            App.PriceProfileId = -1;
            Cart = Common.GetNewCart(_profileId);
            DisplayAndSerialize();
            var parent = (StackPanel)Parent;
            var pageContent = (UserControl)Activator.CreateInstance(GetType());
            pageContent.Height = parent.ActualHeight;
            parent.Children.Clear();
            parent.Children.Add(pageContent);
        }

        public void ClearSearch()
        {
            txtQ.Focus();
            txtQ.Text = string.Empty;
            // Calls the key-up handler directly to re-run Filter with the empty text.
            txtQ_KeyUp(null, null);
        }

        /// <summary>
        /// Function keys go to CatchFNKeys. Other keys build the scanner buffer, and "D" is
        /// stripped from key names so D1–D9 become digits. The timer restarts on each key, so the
        /// buffer survives only while keys come less than 100 ms apart. Example: D4, D2, Return
        /// from a scanner gives "42", and the first item with Code "42" is selected and added.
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
                var matches = _salesItems.Where(x => x.Code == _barcode);
                if (matches.Any())
                {
                    dg.SelectedIndex = -1;
                    var itm = matches.First();
                    SetSelectedItem(itm);
                    SQuantity = string.Empty;
                    DisplayTemp();
                    AddToCart();

                    e.Handled = true;
                    _barcode = string.Empty;
                    // Moves focus to the grid once a scanned item has been added.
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
        /// Runs 100 ms after the last key and drops a partial scan or manual keystrokes.
        /// </summary>
        private void BarcodeTimer_Tick(object sender, EventArgs e)
        {
            _barcode = "";
            _barcodeTimer.Stop();
        }

        /// <summary>
        /// Appends each key's lower-cased name to the prefix and selects the first visible item
        /// whose description starts with it. No match throws, and the prefix is then cleared. The
        /// selection is set to null first, so picking the same item again still raises
        /// dg_SelectionChanged and resets the pending quantity to 1. Example: "s" then "u" within a
        /// second looks for descriptions starting with "su".
        /// </summary>
        private void dg_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (Tools.FNKeys.Contains(e.Key.ToString().ToLower())) { return; }
                _txt += e.Key.ToString().ToLower();
                var item = SalesItems.First(x => x.Description.ToLower().StartsWith(_txt));
                _typeTimer.Stop();
                dg.SelectedItem = null;
                dg.SelectedItem = item; dg.ScrollIntoView(item);
                _replaceQty = false;
                _typeTimer.Start();
            }
            catch { _txt = string.Empty; }
        }

        private void TypeTimer_Tick(object sender, EventArgs e)
        {
            _txt = string.Empty;
            _typeTimer.Stop();
        }

        /// <summary>
        /// F8 adds and F12 submits, but only while their buttons are enabled. F3 clears the search.
        /// The handlers are called with null event args, which they do not read.
        /// </summary>
        private void CatchFNKeys(string key)
        {
            switch (key.ToLower())
            {
                case "f8":
                    if (!btnAdd.IsEnabled) break;
                    _replaceQty = false;
                    btnAdd_Click(this, null);
                    dg.Focus();
                    break;
                case "f12":
                    if (!btnSubmit.IsEnabled) break;
                    btnSubmit_Click(this, null);
                    break;
                case "f3":
                    ClearSearch();
                    break;
            }
        }

        /// <summary>
        /// Panel heights follow the window and are clamped at zero. The cart column is 600 wide
        /// above 1600, 500 above 1280, otherwise 400. Example: a width of 1440 gives 500.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ItemsWrapper.Height = Math.Max(0, ActualHeight - (TopPanel.ActualHeight + 92));
            scrlCart.Height = Math.Max(0, ActualHeight - (CartBtnWrp.ActualHeight + CartTotalWrp.ActualHeight + 43));
            if (ActualWidth > 1600) CartColumn.Width = new GridLength(600);
            else if (ActualWidth > 1280) CartColumn.Width = new GridLength(500);
            else CartColumn.Width = new GridLength(400);
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            // The scroll step is scaled by the inverse of the scrollable height. Example: Delta
            // 120 with ScrollableHeight 600 gives 40, and a positive delta (wheel up) moves the
            // offset up.
            var scrollAmount = e.Delta / scrollViewer.ScrollableHeight * 200d;
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - scrollAmount);
            e.Handled = true;
        }
    }
}
