/*
 * Runs a point-of-sale pre-sale screen: a filterable product grid feeds a selected item
 * (TempProduct), whose quantity comes from an on-screen keypad, into a Cart shown in a side list,
 * and submitting saves the cart as an invoice. Every cart change follows one pattern: read Cart,
 * mutate it, assign it back so the Cart setter rebinds the list and totals, then
 * DisplayAndSerialize updates the pole display and saves the cart to the shared presales store. On
 * load, Fresh restores either the invoice in App.InvoiceId or the saved cart. Two DispatcherTimers
 * reset the keyboard buffers used for barcode scanning and grid type-ahead.
 */
using ValbeVan.Common;
using ValbeVan.Common.Desktop.Storage;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Permit;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace ValbeVan.WPF.Sales.Sales
{
    using ListItem = ValbeVan.Entities.ListItem;
    public partial class PreSales : UserControl
    {
        /// <summary>
        /// Repository used for product lists, prices, invoices and saving.
        /// </summary>
        private readonly Stocks _rep = new Stocks();
        /// <summary>
        /// Fixed when the control is created: when true, a restored or reselected line keeps its
        /// manually adjusted price instead of the list price.
        /// </summary>
        private readonly bool _customPriceAllowed = App.Config.SetPriceAtSales ||
                                                    App.Config.EnableSalesPriceAdjustment;
        /// <summary>
        /// Price profile used to load product prices; 0 or less means no profile, and LoadProducts
        /// sets it to -1 when the profile cannot be found.
        /// </summary>
        private int _profileId;
        /// <summary>
        /// Keystrokes collected by this_KeyUp between Return presses; cleared by BarcodeTimer_Tick
        /// when no key arrives within 100 ms.
        /// </summary>
        private string _barcode;
        /// <summary>
        /// Stopped on every key and restarted afterwards, so it only fires once input pauses.
        /// </summary>
        private DispatcherTimer _barcodeTimer;
        /// <summary>
        /// Type-ahead text for the product grid, built in dg_KeyUp and cleared after one second of
        /// no typing.
        /// </summary>
        private string _txt;
        /// <summary>
        /// Clears _txt after one second of no typing in the grid.
        /// </summary>
        private DispatcherTimer _typeTimer;
        /// <summary>
        /// Passed to Cart.AddItem as its replace flag; set to true only by keypad entry and reset
        /// to false by DisplayTemp, selection changes and AddToCart.
        /// </summary>
        private bool replaceQty;
        /// <summary>
        /// Id, number and customer of an invoice reopened by RetrieveInvoice; they stay at 0 and
        /// empty for a new sale and are copied into the model on submit.
        /// </summary>
        private int _oldInvoiceId = 0;
        private string _oldInvoiceNo = "";
        private string _oldInvoiceCustomer = "";
        /// <summary>
        /// Sort column and direction kept between header clicks by Common.OrderGridView.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending;

        public PreSales()
        {
            InitializeComponent();
            // The current user is reloaded so role checks made later in this control use fresh
            // data.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.UserId);
            _profileId = Common.GetProfileId();
        }

        /// <summary>
        /// Full unfiltered product list from the last LoadProducts; filters and sorts build new
        /// lists from it, and cart code looks products up here by key or id.
        /// </summary>
        protected List<StoreSalesItem> _salesItems;

        /// <summary>
        /// The list currently shown in the grid, which may be a filtered and sorted subset of
        /// _salesItems.
        /// </summary>
        protected List<StoreSalesItem> SalesItems
        {
            get => (List<StoreSalesItem>)dg.ItemsSource;
            set
            {
                // Nulling the source first forces a rebind even when the same list instance is
                // assigned again, as ClearCheckedItems does.
                dg.ItemsSource = null;
                dg.ItemsSource = value;
                CollectionViewSource.GetDefaultView(dg.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// All product price tiers from the repository, loaded once in Fresh and filtered per
        /// product by GetPrices.
        /// </summary>
        private List<Price> _prices;
        /// <summary>
        /// Department ids used to load categories and products; empty when neither config nor app
        /// settings name a department.
        /// </summary>
        private List<int> _depts;
        private Cart _cart;

        private SaleSortItem SelectedSorting
        {
            // Casts the selected option's Id to the sort enum, so cmbOrder must have a selection.
            get => (SaleSortItem)(cmbOrder.SelectedItem as ListItem).Id;
        }

        /// <summary>
        /// The product pending addition, built from a grid row or a scanned barcode with quantity 1
        /// and changed by the keypad.
        /// </summary>
        protected CartItem TempProduct { get; set; }

        /// <summary>
        /// Digits typed on the keypad for the current item; cleared whenever a new item is
        /// selected.
        /// </summary>
        private string SQuantity { get; set; }

        /// <summary>
        /// Assigning a cart, even the same instance, applies the profit and price-button flags,
        /// rebinds the cart list and rewrites the count, profit and total labels.
        /// </summary>
        protected Cart Cart
        {
            get => _cart;
            set
            {
                _cart = value;
                // Profit is shown only when config allows it and the user has the ViewProfits
                // role; the price button needs both the config flag and the AllowPriceAdjustments
                // role.
                _cart.SetShowProfit(App.Config.ShowProfitOnSales &&
                                    App.CurrentUser.HasRole(Roles.ViewProfits));
                _cart.SetShowPriceButton(App.Config.EnableSalesPriceAdjustment &&
                                         App.CurrentUser.HasRole(Roles.AllowPriceAdjustments));
                // Same null-then-set rebind as SalesItems, so a mutated cart that is reassigned
                // redraws its lines.
                lstCart.ItemsSource = null;
                lstCart.ItemsSource = value.Items;
                CollectionViewSource.GetDefaultView(lstCart.ItemsSource).Refresh();
                // For example, 3 lines give "3 items" and a single line gives "1 item".
                txCount.Text = $"{value.Items.Count} item{(value.Items.Count > 1 ? "s" : "")}";
                txProfit.Text = $"{value.Profit:N2} profit";
                txTotal.Text = value.Gross.ToString("N2");
            }
        }

        /// <summary>
        /// Returns price tiers only for product lines, and only when there is no active profile or
        /// config lets price levels override profiles; for example, with _profileId 3 and
        /// PriceLevelOverProfile false, the list is empty.
        /// </summary>
        private List<Price> GetPrices(int productId, CartItemType type)
        {
            if (type == CartItemType.Product)
            {
                if (_profileId <= 0 || App.Config.PriceLevelOverProfile)
                {
                    return _prices.Where(x => x.ProductId == productId).ToList();
                }
            }
            // An empty list is returned instead of null, so the cart methods can take the result
            // directly.
            return new List<Price>();
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Reorders the displayed list by the clicked column and toggles the stored path and
            // direction by reference.
            SalesItems = Common.OrderGridView(SalesItems, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        #region Other Events

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                txStore.Text = App.AppSettings.Store.Name;
                App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
                // The packed-items menu entry appears only when packed invoices are monitored.
                lmViewPacked.Visibility = App.Config.MonitorPackedInvoices ? Visibility.Visible : Visibility.Collapsed;
                txProfit.Visibility = App.Config.ShowProfitOnSales && App.CurrentUser.HasRole(Roles.ViewProfits)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                // Fresh runs before the timers are created, so no barcode or type-ahead handling
                // happens while the cart is restored.
                Fresh();
                // Barcode buffer timeout of 100 ms, short enough that only scanner-speed input
                // builds a code.
                _barcodeTimer = new DispatcherTimer();
                _barcodeTimer.Tick += BarcodeTimer_Tick;
                _barcodeTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                // Type-ahead reset after one second.
                _typeTimer = new DispatcherTimer();
                _typeTimer.Tick += TypeTimer_Tick;
                _typeTimer.Interval = new TimeSpan(0, 0, 0, 1);
                txtQ.Focus();
                // When the pending-transfer notification reports true, the whole control is
                // rebuilt through Refresh.
                if (Common.ShowPendingTransferNotification(_rep))
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Fresh()
        {
            // Explicit default departments from config take priority; otherwise the single default
            // from app settings is used, if positive.
            _depts = new List<int>();
            if (App.Config.DefaultDepartmentIds.Any(x => x > 0))
            {
                _depts.AddRange(App.Config.DefaultDepartmentIds);
            }
            else if (App.AppSettings.DefaultDepartmentId > 0)
            {
                _depts.Add(App.AppSettings.DefaultDepartmentId);
            }
            // The first category entry is the "All Categories" placeholder, which Filter treats as
            // no category filter.
            cmbCategories.ItemsSource = Report.GetCategories(_depts.ToArray(), "All Categories");
            cmbCategories.SelectedIndex = 0;
            cmbOrder.ItemsSource = Shared.GetSortTypes();
            cmbOrder.SelectedIndex = 0;
            LoadProducts();
            // Selection handlers are attached only after both combos have their initial selection
            // and products are loaded, so setup does not trigger Filter or a resort.
            cmbCategories.SelectionChanged += cmbCategories_SelectionChanged;
            cmbOrder.SelectionChanged += cmbOrder_SelectionChanged;
            // Price tiers must be loaded before any cart restore below, because AddItem calls
            // GetPrices.
            _prices = _rep.GetPrices();
            TempProduct = null;
            DisplayTemp();
            ResetQBox();
            dg.SelectedIndex = -1;
            // A new empty cart is assigned before restoring, so restored lines are added to a
            // fresh cart.
            Cart = Common.GetNewCart(_profileId);
            try
            {
                // A pending invoice id takes priority over the saved cart.
                if (App.InvoiceId > 0)
                {
                    RetrieveInvoice(App.InvoiceId);
                }
                else
                {
                    // Cart saved by a previous DisplayAndSerialize, restored only if it has items.
                    SimpleCart simpleCart = Shared.PresalesCart.Get();
                    if (simpleCart.Items.Any())
                        RetrieveSimpleCart(simpleCart);
                }
            }
            catch (Exception ex)
            {
                App.Log($"Error retrieving sales cart: {ex}");
                App.Alert("System could not retrieve your revious sales due to some errors: " + ex.Message);
            }
        }

        private void LoadProducts()
        {
            // The price column header defaults to retail and is renamed after the price profile
            // when one is found.
            txPrice.Text = ("Retail Price").ToUpper();
            if (_profileId > 0)
            {
                // An unknown profile sets _profileId to -1, so products load with default prices
                // and GetPrices treats the sale as having no profile.
                ListItem profile = _rep.GetProfileDescriptionOrDefault(_profileId);
                if (profile == null)
                    _profileId = -1;
                else
                    txPrice.Text = (profile.Description + " Price").ToUpper();
            }
            // Cost prices are loaded only for users with the CreateWholesales role.
            _salesItems = _rep.GetRetailItems(App.AppSettings.Store.Id,
                App.Config.MonitorPackedInvoices,
                _profileId, retrieveCostPrice: App.CurrentUser.HasRole(Roles.CreateWholesales),
                depts: _depts.ToArray());
            // The grid starts sorted by description, ignoring the search box and category until
            // Filter runs again.
            SalesItems = _salesItems.OrderBy(x => x.Description).ToList();
        }

        public void ClearSearch()
        {
            txtQ.Focus();
            txtQ.Text = string.Empty;
            // Calls the key handler with null arguments to rerun Filter on the empty search.
            txtQ_KeyUp(null, null);
        }

        private void SetUniversalCart()
        {
            // Saves the cart's SimpleCart form, which Fresh reads back on the next load.
            Shared.PresalesCart.Save(Cart.SimpleCart);
        }

        private void ResetQBox()
        {
            txtQ.Text = "";
        }

        private void DisplayTemp()
        {
            // With no pending product the summary is blanked and replaceQty is left as it is.
            if (TempProduct == null)
            {
                txSelected.Text = string.Empty;
                return;
            }
            // Rebuilds the summary as three runs; for example, quantity 2 of "Soap" at gross 50
            // shows "2 x Soap = 50.00".
            txSelected.Text = "";
            txSelected.Inlines.Add(new Run($"{TempProduct.Quantity} x ") { FontWeight = FontWeights.Black });
            txSelected.Inlines.Add(new Run(TempProduct.Description + " ") { FontWeight = FontWeights.Medium });
            txSelected.Inlines.Add(new Run($"= {TempProduct.Gross:N2}") { FontWeight = FontWeights.UltraBold });
            // Any call here clears the replace flag, so btn_Click sets it only after calling
            // DisplayTemp.
            replaceQty = false;
        }

        private void DisplayPole()
        {
            // Sends line count and tax-inclusive total to the pole display on the configured port.
            Shared.DisplayOnPole(
                $"No of Items: {Cart.Items.Count}",
                $"Total Amt: {Cart.TotalWithTax:N2}", App.PoleDisplayPort);
        }

        private void ClearCheckedItems()
        {
            try
            {
                // Unticks every selected product and rebinds the full list; any error is
                // swallowed.
                _salesItems.Where(x => x.IsSelected).ToList().ForEach(x => { x.IsSelected = false; });
                SalesItems = _salesItems;
            }
            catch
            {
                // ignored
            }
        }

        private void DisplayAndSerialize()
        {
            // Pole display first, then the saved cart, so the store always matches what was shown.
            DisplayPole();
            SetUniversalCart();
        }

        #endregion Other Events

        #region Customer

        private void lblCustomer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SelectCustomerDialog dlg = new SelectCustomerDialog();
                dlg.ShowDialog();
                // A closed or cancelled dialog yields false through GetValueOrDefault, leaving the
                // customer unchanged.
                if (dlg.DialogResult.GetValueOrDefault())
                {
                    SetCustomer(dlg.Customer);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void SetCustomer(CustomerModel customer)
        {
            Cart.SetCustomer(customer.ToSimple());
            // A customer without a name shows as "Cash Customer".
            lblCustomer.Content = Cart.Customer.Name ?? "Cash Customer";
            txCustomerBalances.Text =
                $"{customer.Balance:N2} ⦁ {customer.CreditLimit:N2} ⦁ {customer.GetCreditLimitLeft():N2}";
            lblResetCustomer.Visibility =
                customer.Id > 0 ? Visibility.Visible : Visibility.Collapsed;
            // A null or non-positive PriceProfileId gives profile 0, so the products reload at
            // default prices.
            _profileId = customer.PriceProfileId > 0 ? customer.PriceProfileId.Value : 0;
            // Products are reloaded with the customer's profile before repricing, so the lookups
            // below read the new prices.
            LoadProducts();

            // Each product line gets the new tiers and the reloaded list price; if the product is
            // no longer listed, it keeps its current price.
            foreach (CartItem item in Cart.Items.Where(x => x.Type == CartItemType.Product))
            {
                Cart.UpdateItemPrice(item.Key, GetPrices(item.Id, item.Type),
                    _salesItems.FirstOrDefault(x => x.key == item.Key)?.Price ?? item.Price);
            }

            // Free lines take the reloaded list price too, with the same fallback.
            foreach (CartItem item in Cart.FreeItems)
            {
                Cart.UpdateFreeItemPrice(item.Key,
                    _salesItems.FirstOrDefault(x => x.key == item.Key)?.Price ?? item.Price);
            }

            // Self-assignment runs the Cart setter to redraw lines and totals after the in-place
            // price changes.
            Cart = Cart;
            DisplayAndSerialize();
        }

        private void lblResetCustomer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ResetCustomer();
        }

        private void ResetCustomer()
        {
            // A new CustomerModel clears the customer, and SetCustomer then reprices the cart from
            // its profile value.
            SetCustomer(new CustomerModel());
        }

        #endregion Customer

        #region Filters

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
            // Resorts the full product list; the current search text and category are not
            // reapplied here.
            SalesItems = Shared.SortSalesItem(_salesItems, SelectedSorting);
        }

        public void Filter()
        {
            try
            {
                // Index 0 is "All Categories", so a category filter applies only at index 1 or
                // above; the search is lowercased before matching Tags, so "Pan" looks for "pan".
                // Results are ordered by description and then by the chosen sort.
                SalesItems = Shared.SortSalesItem(
                    cmbCategories.SelectedIndex > 0
                        ? _salesItems.Where(x =>
                            x.CategoryId == ((ListItem)cmbCategories.SelectedItem).Id &&
                            x.Tags.Contains(txtQ.Text.ToLower()))
                            .OrderBy(x => x.Description).ToList()
                        : _salesItems.Where(x => x.Tags.Contains(txtQ.Text.ToLower()))
                            .OrderBy(x => x.Description).ToList(),
                    SelectedSorting);
            }
            catch (Exception ex)
            {
                // On any error the grid falls back to the full unfiltered list.
                SalesItems = _salesItems;
                App.Alert(ex.Message);
            }
        }

        private void txtQ_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ClearSearch();
        }

        #endregion Filters

        #region Cart Events

        private void dg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index -1 comes from programmatic clears such as lstCart_SelectionChanged and is
                // ignored.
                if (dg.SelectedIndex >= 0)
                {
                    StoreSalesItem itm = (StoreSalesItem)dg.SelectedItem;
                    // The decimal-point key works only for items sold in fractions.
                    btndot.IsEnabled = itm.AllowFractions;
                    SetSelectedItem(itm);
                    // When the product is already in the cart, the matching cart line is selected
                    // and scrolled into view so both lists point at the same item.
                    if (Cart.Items.Any(x => x.Key == TempProduct.Key))
                    {
                        CartItem cartItem = Cart.Items.First(x => x.Key == TempProduct.Key);
                        lstCart.SelectedItem = cartItem;
                        lstCart.ScrollIntoView(cartItem);
                        // An adjusted cart price is carried into TempProduct, so adding the item
                        // again does not reset it to the list price.
                        if (_customPriceAllowed && cartItem.PriceAdjusted)
                        {
                            TempProduct.Price = cartItem.Price;
                        }
                    }
                    // A new item starts with an empty keypad entry and additive quantity.
                    SQuantity = string.Empty;
                    replaceQty = false;
                    DisplayTemp();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void SetSelectedItem(StoreSalesItem itm)
        {
            TempProduct = new CartItem(itm.Id, itm.Description, 1.0, itm.Price, false, itm.CostPrice, itm.StoreId,
                itm.Quantity, itm.TotalStocks, itm.AllowFractions, itm.Taxable, itm.Watched,
                (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, itm.CartItemType, itm.ManufacturerId,
                itm.CategoryId, itm.DepartmentId);
        }

        private void lstCart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    // Clearing the grid selection first makes the reselect below raise
                    // dg_SelectionChanged even if the same product was already selected.
                    dg.SelectedIndex = -1;
                    CartItem itm = ((CartItem)lstCart.SelectedItem);

                    // Free lines have no grid row to sync to.
                    if (itm.Type == CartItemType.Free)
                    {
                        return;
                    }

                    replaceQty = false;
                    // First throws when the product is not in the loaded list, and the catch turns
                    // that into an alert.
                    StoreSalesItem item = _salesItems.First(x => x.key == itm.Key);
                    dg.SelectedItem = item;
                    dg.ScrollIntoView(item);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion Cart Events

        #region Buttons Events

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Keypad buttons are named "btn" plus a digit or "dot"; for example, btn1 then
                // btn2 gives "12", and btndot then btn5 gives ".5", which converts to 0.5.
                SQuantity = SQuantity + ((Button)sender).Name.Replace("btn", string.Empty).Replace("dot", ".");
                // A leading zero on a whole-unit item becomes 1, so the quantity never starts at
                // zero.
                if (SQuantity == "0" && !TempProduct.AllowFraction)
                {
                    SQuantity = "1";
                }
                TempProduct.Quantity = Convert.ToDouble(SQuantity);
                DisplayTemp();
                // Set after DisplayTemp, which clears the flag, so the next add passes true as the
                // replace flag.
                replaceQty = true;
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
                // Clear entry resets to a quantity of 1 rather than zero.
                TempProduct.Quantity = 1.0;
                replaceQty = false;
                DisplayTemp();
            }
            catch
            {
                // ignored
            }
        }

        private void lmAdd_Click(object sender, RoutedEventArgs e)
        {
            AddToCart();
        }

        private void AddFromList(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button sits in a grid row, so its DataContext is that row's product, which
                // is added at quantity 1.
                StoreSalesItem itm = (StoreSalesItem)((Button)e.Source).DataContext;
                SetSelectedItem(itm);
                AddToCart();
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }

        private void lmAddPrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dg.SelectedIndex >= 0)
                {
                    StoreSalesItem salesItem = ((StoreSalesItem)dg.SelectedItem);

                    // Price tiers and packed items exist only for product rows; other item types
                    // are ignored.
                    if (salesItem.CartItemType != CartItemType.Product)
                    {
                        return;
                    }

                    // The dialog picks a quantity for the product against the row's stock
                    // quantity; that quantity replaces TempProduct's before the add.
                    PricesDialog dlg = new PricesDialog(_rep.GetProduct(salesItem.Id), salesItem.Quantity, true);
                    dlg.ShowDialog();
                    // Value throws when the result is null, and the outer catch alerts it.
                    if (dlg.DialogResult.Value)
                    {
                        TempProduct.Quantity = dlg.Quantity;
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

        private void lmViewPacked_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dg.SelectedIndex >= 0)
                {
                    StoreSalesItem itm = ((StoreSalesItem)dg.SelectedItem);
                    if (itm.CartItemType != CartItemType.Product)
                    {
                        return;
                    }

                    // Shows the product name and its packed items from the repository; nothing is
                    // changed.
                    PackedItemsDialog dlg = new PackedItemsDialog
                    {
                        txtProduct = { Text = itm.Description.ToUpper() },
                        lstPrices = { ItemsSource = _rep.GetPackedItems(itm.Id) }
                    };
                    dlg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmGeneratePrescription_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dg.SelectedIndex >= 0)
                {
                    StoreSalesItem itm = ((StoreSalesItem)dg.SelectedItem);
                    DosageDialog dlg = new DosageDialog();
                    dlg.ShowDialog();
                    if (!dlg.DialogResult.GetValueOrDefault())
                    {
                        return;
                    }
                    // Prints a label for the selected row at its list price with the chosen
                    // dosage, a zero quantity and the current username, on the barcode printer.
                    Shared.PrintPrescription(new BarcodeData
                    {
                        CompanyName = App.Config.CompanyName,
                        Address = App.Config.Address,
                        Email = App.Config.EmailAddress,
                        Phone = App.Config.PhoneNo,
                        Price = itm.Price,
                        Product = itm.Description,
                        Quantity = 0.0f,
                        Dosage = dlg.Dosage
                    }, App.AppSettings.BarcodePrinter.Name, App.CurrentUser.Username);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Focus returns to the product area after the add.
            AddToCart();
            ItemsWrapper.Focus();
        }

        private void AddToCart()
        {
            try
            {
                if (TempProduct == null)
                {
                    return;
                }
                // A price prompt appears when the price model is flexible, or when prices are set
                // at sale time and the user may adjust prices.
                if (App.Config.PriceModel == (int)PriceModels.Flexible || (App.Config.SetPriceAtSales && App.CurrentUser.HasRole(Roles.AllowPriceAdjustments)))
                {
                    Dialogs.PriceDialog dlg = new Dialogs.PriceDialog();
                    if (Cart.Items.Any(x => x.Id == TempProduct.Id))
                    {
                        // When the product is already in the cart, the prompt starts from the cart
                        // line's price.
                        dlg.txtPrice.Text = Cart.Items.First(x => x.Id == TempProduct.Id).Price.ToString();
                    }
                    else
                    {
                        dlg.txtPrice.Text = TempProduct.Price.ToString();
                    }
                    dlg.ShowDialog();
                    // Cancelling the price prompt aborts the whole add.
                    if (dlg.DialogResult.GetValueOrDefault())
                    {
                        TempProduct.Price = dlg.Price;
                    }
                    else
                    {
                        return;
                    }
                }
                Cart cart = Cart;
                // The tiers, the replace flag, whether negative stock is blocked (the inverse of
                // AllowNegative) and the negative-stock type are passed through to the cart.
                cart.AddItem(TempProduct, GetPrices(TempProduct.Id, TempProduct.Type), replaceQty,
                    !App.Config.AllowNegative, App.Config.NegativeStockType);
                // Reassigning runs the Cart setter so the new or changed line and totals appear.
                Cart = cart;
                // Selecting the search text lets the next scan or search overwrite it.
                txtQ.Focus();
                txtQ.SelectAll();
                replaceQty = false;
                DisplayAndSerialize();
                // First throws if the cart has no line with TempProduct's key after the add, which
                // the catch reports.
                lstCart.ScrollIntoView(Cart.Items.First(x => x.Key == TempProduct.Key));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void RemoveFromCart()
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    Cart cart = Cart;
                    // Removal is by list position, so the cart list order must match Cart.Items.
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

        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CartItem cartItem = (CartItem)((Button)e.Source).DataContext;
                Cart cart = Cart;
                // Stock limits are taken from the loaded product row for product lines, and 0 for
                // other types; a product missing from the list throws and is alerted.
                cart.IncreaseQty(cartItem.Key, GetPrices(cartItem.Id, cartItem.Type), !App.Config.AllowNegative,
                    App.Config.NegativeStockType, cartItem.Type == CartItemType.Product ? _salesItems.First(x => x.key == cartItem.Key).Quantity : 0,
                    cartItem.Type == CartItemType.Product ? _salesItems.First(x => x.key == cartItem.Key).TotalStocks : 0);
                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CartItem cartItem = (CartItem)((Button)e.Source).DataContext;
                Cart cart = Cart;
                // A product line is decreased using its current list price and other types use the
                // line's own price, along with the tiers.
                cart.DecreaseQty(cartItem.Key,
                    cartItem.Type == CartItemType.Product ? _salesItems.First(x => x.key == cartItem.Key).Price : cartItem.Price,
                    GetPrices(cartItem.Id, cartItem.Type));
                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnChangePrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The price button does nothing unless sales price adjustment is enabled in
                // config.
                if (App.Config.EnableSalesPriceAdjustment)
                {
                    CartItem item = (CartItem)((Button)e.Source).DataContext;
                    PriceAdjustmentDialog dlg = new PriceAdjustmentDialog(item.Price, item.Quantity, item.Cost);
                    dlg.ShowDialog();
                    if (dlg.DialogResult.GetValueOrDefault())
                    {
                        Cart cart = Cart;
                        // Marking the line PriceAdjusted keeps this price across reselection and
                        // cart restore when custom prices are allowed.
                        cart.Items.First(x => x.Key == item.Key).Price = dlg.Price;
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

        private void btnItemX_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                Cart cart = Cart;
                // Each line's remove button carries the line key in its Uid.
                cart.RemoveItem(btn.Uid);
                Cart = cart;
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmClearCart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The new cart uses the current profile, so it keeps the selected customer's
                // pricing basis but not the customer.
                Cart = Common.GetNewCart(_profileId);
                ItemsWrapper.Focus();
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDiscount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    CartItem itm = (CartItem)lstCart.SelectedItem;
                    // The dialog gets the line's gross; Value below throws on a null result, which
                    // is then alerted.
                    DiscountDialog dlg = new DiscountDialog(itm.Gross, true);
                    dlg.ShowDialog();
                    if (dlg.DialogResult.Value)
                    {
                        Cart cart = Cart;
                        // The discount is applied to the selected line. Any coupons are cleared,
                        // and the authorising user is recorded.
                        cart.Items.First(x => x.Key == itm.Key).PercentDiscount = dlg.Discount;
                        cart.Discounter = dlg.User;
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

        private void lmHistory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // After the history dialog is confirmed, Refresh rebuilds the control, whose Fresh
                // loads App.InvoiceId when set.
                Window win = new PreSalesDialog(InvoiceTypes.Invoice);
                win.ShowDialog();
                if (win.DialogResult.GetValueOrDefault())
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion Buttons Events
        private void RetrieveSimpleCart(SimpleCart simpleCart)
        {
            try
            {
                //cart received from invoice
                if (simpleCart.InvoiceId > 0)
                {
                    // A cart saved from a reopened invoice is rebuilt from the invoice itself, not
                    // from its saved lines.
                    RetrieveInvoice(simpleCart.InvoiceId);
                    return;
                }
                Cart cart = Cart;
                // Each saved line is matched by product id and type; an unmatched line throws,
                // which ends the loop and alerts.
                foreach (SimpleCartItem itm in simpleCart.Items.ToList())
                {
                    StoreSalesItem product = _salesItems.First(x => x.Id == itm.ProductId && x.CartItemType == itm.CartItemType);
                    // The saved price is used only when custom prices are allowed and the line was
                    // adjusted; otherwise the current list price applies, and the saved quantity
                    // is also passed for both stock arguments.
                    cart.AddItem(new CartItem(product.Id, product.Description, itm.Quantity,
                            _customPriceAllowed && itm.PriceAdjusted ? itm.Price : product.Price, _customPriceAllowed && itm.PriceAdjusted,
                            product.CostPrice, product.StoreId,
                            itm.Quantity, itm.Quantity, product.AllowFractions, product.Taxable,
                            product.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate,
                            product.CartItemType, product.ManufacturerId,
                            product.CategoryId, product.DepartmentId), GetPrices(product.Id, itm.CartItemType),
                        replaceQty, !App.Config.AllowNegative, App.Config.NegativeStockType);
                }

                // Only the pole display is updated, since the saved cart already holds these
                // lines.
                Cart = cart;
                // Refreshes the pole display with the restored line count and total.
                DisplayPole();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void RetrieveInvoice(int invoiceId)
        {
            // Cleared first, so a later Fresh does not reopen the same invoice.
            App.InvoiceId = 0;
            try
            {
                Cart cart = Cart;
                Invoice invoice = _rep.GetInvoice(invoiceId);
                // Kept so that submit updates this invoice rather than creating a new one.
                _oldInvoiceId = invoice.InvoiceId;
                _oldInvoiceNo = invoice.InvoiceNo;
                _oldInvoiceCustomer = invoice.Customer;
                // The preseller is the invoice's processor, or the user named "admin" when none is
                // recorded.
                cart.Preseller = invoice.ProcessorId > 0 ? Shared.GetUser(invoice.ProcessorId) : Shared.GetUser("admin");
                // Setting the customer reloads products with its price profile before the lines
                // are matched.
                if (invoice.CustomerId > 0)
                {
                    SetCustomer(Shared.GetCustomerModel(invoice.CustomerId));
                }
                bool notAdded = false;
                foreach (InvoiceItem itm in invoice.InvoiceItems)
                {
                    // Each line has its own try, so a product that is no longer listed is skipped
                    // (and alerted once the invoice is shown) and the rest of the invoice still loads.
                    try
                    {
                        // Lines are matched against products loaded for the customer's profile, by
                        // id and type.
                        StoreSalesItem product = _salesItems.First(x => x.Id == itm.ProductId && x.CartItemType == itm.CartItemType);
                        // Every line sets the same cart code, the invoice number.
                        cart.PreSaleCode = itm.Invoice.InvoiceNo;
                        // A positive deal price is kept as an adjusted price when custom prices
                        // are allowed, and the invoice line's ItemId is passed as the last
                        // constructor argument.
                        cart.AddItem(new CartItem(product.Id, product.Description, itm.Quantity,
                                _customPriceAllowed && itm.DealPrice > decimal.Zero ? itm.DealPrice : product.Price,
                                _customPriceAllowed && itm.DealPrice > decimal.Zero,
                                product.CostPrice, product.StoreId, itm.Quantity, itm.Quantity,
                                product.AllowFractions, product.Taxable, product.Watched,
                                (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, product.CartItemType,
                                product.ManufacturerId, product.CategoryId, product.DepartmentId, itm.ItemId),
                            GetPrices(product.Id, itm.CartItemType),
                            replaceQty, !App.Config.AllowNegative, App.Config.NegativeStockType);
                    }
                    catch
                    {
                        notAdded = true;
                    }
                }
                // The cart is shown and saved once, after all lines are processed.
                Cart = cart;
                DisplayAndSerialize();
                // One warning covers any number of skipped lines.
                if (notAdded)
                    App.Alert("WARNING: Some items in this invoice could not be retrieved\nbecause they are not in the current list of items displayed");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #region Presales

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the search and reloads products; the cart is left unchanged.
                ClearSearch();
                LoadProducts();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.BackToAppointment = false;
                // Assumes the parent is a StackPanel; the screen is swapped by clearing it and
                // inserting the appointments control.
                StackPanel pnl = (StackPanel)Parent;
                // The control is created by reflection from its type name; if the type is not
                // found, the exception is alerted.
                UserControl usc =
                    (UserControl)
                        Activator.CreateInstance(Type.GetType("ValbeVan.WPF.Medical.Clinic.Appointments"));
                usc.Height = pnl.ActualHeight;
                pnl.Children.Clear();
                pnl.Children.Add(usc);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty cart is reported through the common alert path.
                if (!Cart.Items.Any())
                {
                    throw new InvalidOperationException("Please add some products to cart");
                }

                // For a new sale, Id, number and customer are 0 and empty; for a reopened invoice,
                // they come from RetrieveInvoice.
                InvoiceModel invoice = new InvoiceModel
                {
                    Id = _oldInvoiceId,
                    InvoiceNo = _oldInvoiceNo,
                    CustomerName = _oldInvoiceCustomer,
                    Type = InvoiceTypes.Invoice,
                    ProfileId = App.PriceProfileId,
                    ProcessorId = App.CurrentUser.UserId
                };
                // A saved customer on the cart wins; otherwise, when config requires a customer at
                // presale, a name dialog is shown, prefilled with the old invoice's customer.
                if (Cart.Customer?.Id > 0)
                {
                    invoice.CustomerId = Cart.Customer.Id;
                    invoice.CustomerName = Cart.Customer.Name;
                }
                else if (App.Config.CustomerAtPresale)
                {
                    // Cancelling the name dialog aborts the submit without saving.
                    CustomerNameDialog dialog = new CustomerNameDialog(0) { cmbCustomers = { Text = _oldInvoiceCustomer } };
                    dialog.ShowDialog();
                    if (dialog.DialogResult.GetValueOrDefault())
                    {
                        CustomerModel customerModel = dialog.Customer;
                        invoice.CustomerId = customerModel.Id;
                        invoice.CustomerName = customerModel.Description;
                    }
                    else
                    {
                        return;
                    }
                }
                // Each cart line becomes an invoice item with its existing id, product id,
                // quantity, current price as deal price, and type.
                invoice.Items.AddRange(Cart.Items.Select(x => new InvoiceItemModel
                {
                    Id = x.ExistingId,
                    SalesItemId = x.Id,
                    Quantity = x.Quantity,
                    DealPrice = x.Price,
                    Type = x.Type,
                }));
                // Save returns the id used for the presale print.
                int newId = _rep.Save(invoice, App.AppSettings.Store.Id, App.CurrentUser);
                // A print failure is only logged, so the invoice stays saved and the success alert
                // still shows.
                if (App.Config.PrintPresaleCode)
                {
                    try
                    {
                        Shared.PrintPresale(newId, App.Config.CompanyName, Cart.Net, App.AppSettings.ReceiptPrinter);
                    }
                    catch (Exception ex)
                    {
                        App.Log(ex.ToString(), LogType.Error);
                    }
                }
                // The alert shows InvoiceNo as held on the model after Save.
                App.Alert("Successfully saved on " + invoice.InvoiceNo);
                // Refresh clears the saved cart and rebuilds the screen for the next sale.
                Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        public void Refresh()
        {
            // The shared price profile is reset to -1 for the next sale.
            App.PriceProfileId = -1;
            Cart = Common.GetNewCart(_profileId);
            // The empty cart is saved before the rebuild, so the new instance's Fresh finds no
            // items to restore.
            DisplayAndSerialize();
            StackPanel pnl = (StackPanel)Parent;
            // A new instance of this same control replaces it in the parent StackPanel and runs
            // its own load.
            UserControl usc = (UserControl)Activator.CreateInstance(GetType());
            usc.Height = pnl.ActualHeight;
            pnl.Children.Clear();
            pnl.Children.Add(usc);
        }

        #endregion Presales

        #region KeyBoard Events

        private void this_KeyUp(object sender, KeyEventArgs e)
        {
            // Function keys go to CatchFNKeys and never enter the barcode buffer.
            if (Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
            {
                CatchFNKeys(e.Key.ToString());
                return;
            }
            // Stopping here and restarting at the end means the buffer survives only while keys
            // arrive within 100 ms of each other.
            _barcodeTimer.Stop();
            // Return ends a code: for example, D1, D2, D3 then Return give "123", which is looked
            // up against product codes.
            if (e.Key.ToString().ToLower() == "return" && !string.IsNullOrEmpty(_barcode))
            {
                IEnumerable<StoreSalesItem> items = _salesItems.Where(x => x.Code == _barcode);
                int count = items.Count();
                if (count > 0)
                {
                    dg.SelectedIndex = -1;
                    StoreSalesItem itm = items.First();
                    // The first matching product becomes TempProduct at quantity 1, with its shelf
                    // quantity passed for both stock arguments, and is added at once.
                    TempProduct = new CartItem(itm.Id, itm.Description, 1.0, itm.Price, false, itm.CostPrice, itm.StoreId,
                        itm.Quantity, itm.Quantity,
                        itm.AllowFractions, itm.Taxable, itm.Watched,
                        (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, itm.CartItemType, itm.ManufacturerId,
                        itm.CategoryId, itm.DepartmentId);
                    SQuantity = string.Empty;
                    DisplayTemp();
                    AddToCart();
                    e.Handled = true;
                    // The buffer is cleared only on a match; otherwise the timer clears it.
                    _barcode = string.Empty;
                    dg.Focus();
                }
            }
            else
            {
                // Digit keys are named D0 to D9, so removing "D" leaves the digit.
                _barcode = _barcode + e.Key.ToString().Replace("D", string.Empty);
            }
            _barcodeTimer.Start();
        }

        private void BarcodeTimer_Tick(object sender, EventArgs e)
        {
            // A pause of 100 ms discards the partial code.
            _barcode = "";
            _barcodeTimer.Stop();
        }

        private void dg_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Function keys are left to this_KeyUp.
                if (Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
                {
                    return;
                }
                // Keys are appended in lower case, so typing S then O searches "so".
                _txt += e.Key.ToString().ToLower();
                // Searches only the displayed list; when nothing starts with the text, First
                // throws and the catch resets the buffer.
                StoreSalesItem itm = SalesItems.First(x => x.Description.ToLower().StartsWith(_txt));
                _typeTimer.Stop();
                dg.SelectedItem = null;
                dg.SelectedItem = itm;
                dg.ScrollIntoView(itm);
                // Restarted after each match, so the one-second reset counts from the last matched
                // key.
                _typeTimer.Start();
            }
            catch (Exception)
            {
                // Reached when no description matches, so the next key starts a new search.
                _txt = string.Empty;
            }
        }

        private void TypeTimer_Tick(object sender, EventArgs e)
        {
            // One second without typing starts type-ahead over.
            _txt = string.Empty;
            _typeTimer.Stop();
        }

        private void CatchFNKeys(string key)
        {
            string lower = key.ToLower();
            // F8 adds the pending item, F12 submits, and F3 clears the search; the handlers are
            // passed null event args, which they do not use.
            if (lower == "f8")
            {
                btnAdd_Click(this, null);
                dg.Focus();
            }
            else if (lower == "f12")
            {
                btnSubmit_Click(this, null);
            }
            else if (lower == "f3")
            {
                txtQ.Focus();
                txtQ.Text = string.Empty;
                txtQ_KeyUp(null, null);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Heights subtract the fixed panels plus fixed margins and are clamped at 0 so a small
            // window never gives a negative height.
            ItemsWrapper.Height = Math.Max(0, ActualHeight - (TopPanel.ActualHeight + 92));
            lstCart.Height = Math.Max(0, ActualHeight - (CartBtnWrp.ActualHeight + CartTotalWrp.ActualHeight + 43));
            // Cart column width by window width: above 1600 gives 600, above 1280 gives 500 (for
            // example, 1366), otherwise 400.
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
        #endregion KeyBoard Events
    }
}
