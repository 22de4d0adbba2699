/*
 * Runs a table-sales screen: the stock repository's retail items fill a grid that can be searched,
 * filtered by category and sorted, and picking a row turns it into a pending line (TempProduct)
 * whose quantity is keyed on an on-screen keypad. That line is added to the Cart shown beside the
 * grid. Every change to the cart follows the same pattern: take Cart, change it, assign it back so
 * the setter rebinds the list and redraws the totals, then call DisplayAndSerialize. Carts are
 * saved with UpdateTableSales and rebuilt from saved transactions by LoadTableJournal. Checkout
 * goes through SalesDialog. Keyboard input is split between function-key shortcuts, barcode
 * collection on a 100 ms timer and a type-ahead grid search on a 1 s timer.
 */
namespace ValbeVan.WPF.Sales.Sales
{
    using System;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Collections.Generic;
    using System.Windows;
    using ValbeVan.Entities;
    using ValbeVan.WPF.Dialogs;
    using ValbeVan.Common.Enums;
    using ValbeVan.Repository;
    using ValbeVan.Common.Desktop.Utilities;
    using Microsoft.Win32;
    using CartItemType = ValbeVan.Common.Enums.CartItemType;
    using Point = System.Windows.Point;
    using Size = System.Windows.Size;

    /// <summary>
    /// Interaction logic for Tables.xaml
    /// </summary>
    public partial class Tables
    {
        /// <summary>
        /// Profile whose prices the items are loaded with. LoadProducts sets it to -1 when the
        /// profile has no description, and a value of zero or less makes GetPrices return price
        /// levels.
        /// </summary>
        private int _profileId;
        /// <summary>
        /// Keystrokes collected by this_KeyUp until Return. It is cleared after a match or by
        /// BarcodeTimer_Tick once 100 ms pass without a key.
        /// </summary>
        private string _barcode;
        private System.Windows.Threading.DispatcherTimer _barcodeTimer;
        /// <summary>
        /// Type-ahead prefix built by dg_KeyUp. It is cleared after one idle second by
        /// TypeTimer_Tick, or when no description matches.
        /// </summary>
        private string _txt;
        private System.Windows.Threading.DispatcherTimer _typeTimer;
        /// <summary>
        /// True only straight after a keypad digit (btn_Click). AddToCart passes it to Cart.AddItem
        /// and then resets it. DisplayTemp and the selection handlers also reset it, so the keypad
        /// flag must be set after DisplayTemp runs.
        /// </summary>
        private bool replaceQty;
        private readonly Repository.Stocks _rep = new Stocks();
        /// <summary>
        /// Read in dg_SelectionChanged: when either setting is on, a cart line whose price was
        /// adjusted passes that price on to a fresh TempProduct for the same product.
        /// </summary>
        private readonly bool _customPriceAllowed = App.Config.SetPriceAtSales || App.Config.EnableSalesPriceAdjustment;

        /// <summary>
        /// Current sort column, passed by reference to Common.OrderGridView with _descending, so
        /// sort state carries over between header clicks.
        /// </summary>
        private string _path = string.Empty;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Sorts the rows currently shown, not the full _salesItems list.
            SalesItems = Common.OrderGridView(SalesItems, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private bool _descending;

        /// <summary>
        /// Full item list from the repository. Filtering and sorting always start from this list,
        /// while SalesItems holds only what the grid shows.
        /// </summary>
        protected List<StoreSalesItem> _salesItems;

        /// <summary>
        /// Price levels for all products, loaded once in Fresh. GetPrices filters them per product.
        /// </summary>
        private List<Price> _prices;

        /// <summary>
        /// Departments that LoadProducts and the category list are limited to. When no department
        /// is set it is an empty array.
        /// </summary>
        private List<int> _depts;

        /// <summary>
        /// Backed directly by the grid's ItemsSource. The getter's cast expects a
        /// List&lt;StoreSalesItem&gt;, which every assignment in this class supplies.
        /// </summary>
        protected List<StoreSalesItem> SalesItems
        {
            get { return (List<StoreSalesItem>)dg.ItemsSource; }
            set
            {
                // Clearing first forces the grid to rebind even when the same list instance is
                // assigned again, as ClearCheckedItems does with _salesItems.
                dg.ItemsSource = null;
                dg.ItemsSource = value;
                CollectionViewSource.GetDefaultView(dg.ItemsSource).Refresh();
            }
        }
        private Cart _cart;

        /// <summary>
        /// Reads the sort choice from the selected ListItem's Id. It needs an item selected in
        /// cmbOrder, which Fresh ensures by selecting index 0 before the change handler is
        /// attached.
        /// </summary>
        private ValbeVan.Common.Enums.SaleSortItem SelectedSorting => (SaleSortItem)(cmbOrder.SelectedItem as ValbeVan.Entities.ListItem).Id;

        /// <summary>
        /// Line being prepared before it goes into the cart. Null means nothing is picked, and
        /// AddToCart then does nothing.
        /// </summary>
        protected CartItem TempProduct { get; set; }

        /// <summary>
        /// Keypad digits typed so far, as text. Each new row selection clears it.
        /// </summary>
        private string SQuantity { get; set; }

        /// <summary>
        /// Assigning a cart, even the same instance, rebinds lstCart and recomputes the header
        /// texts. For this reason every mutation in this class ends by assigning Cart back.
        /// </summary>
        protected Cart Cart
        {
            get => _cart;

            set
            {
                _cart = value;
                lstCart.ItemsSource = null;
                lstCart.ItemsSource = value.Items;
                CollectionViewSource.GetDefaultView(lstCart.ItemsSource).Refresh();
                // For example, table "T4" with 3 lines shows "T4: 3", and a cart with no table
                // name shows just "3".
                txCount.Text = string.Format("{0}{1}", string.IsNullOrEmpty(value.TableName) ? "" : value.TableName + ": ", value.Items.Count);
                // _cart has already been replaced, so the Cart getter here reads the new cart's
                // waiter; a missing user or a UserId of 0 shows "--".
                txWaiter.Text = Cart.User != null && Cart.User.UserId > 0 ? Cart.User.Username : "--";
                txProfit.Text = string.Format("{0:N2} profit", value.Profit);
                txTotal.Text = value.Gross.ToString("N2");
            }
        }

        /// <summary>
        /// Set in this_SizeChanged from the parent's type. When true, btnSubmit_Click uses
        /// App.CurrentUser instead of prompting for a login.
        /// </summary>
        private bool _loggedIn;

        /// <summary>
        /// Price levels apply only to products, and only when there is no profile or configuration
        /// lets price levels override the profile. For example, _profileId 3 with
        /// PriceLevelOverProfile false yields an empty list, and combos or packages always get an
        /// empty list.
        /// </summary>
        List<Price> GetPrices(int productId, CartItemType type)
        {
            return type == CartItemType.Product && (_profileId <= 0 || App.Config.PriceLevelOverProfile) ? _prices.Where(x => x.ProductId == productId).ToList() : new List<Price>();
        }

        public Tables()
        {
            InitializeComponent();
            _profileId = Common.GetProfileId();
        }

        /// <summary>
        /// Fresh runs before the timers are created. When the pending-transfer notification returns
        /// true, Refresh replaces the cart and reloads the items.
        /// </summary>
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                txStore.Text = App.AppSettings.Store.Name;
                lmViewPacked.Visibility = Visibility.Collapsed;
                txProfit.Visibility = Visibility.Collapsed;
                Fresh();
                _barcodeTimer = new System.Windows.Threading.DispatcherTimer();
                _barcodeTimer.Tick += BarcodeTimer_Tick;
                // 100 ms between keys: barcode scanner input arrives faster than this, so a slower
                // gap drops the partial code.
                _barcodeTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                _typeTimer = new System.Windows.Threading.DispatcherTimer();
                _typeTimer.Tick += TypeTimer_Tick;
                // One second of idle time ends a type-ahead word in the grid.
                _typeTimer.Interval = new TimeSpan(0, 0, 0, 1);
                txtQ.Focus();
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

        /// <summary>
        /// Configured department ids win if any is positive, and the store's single default
        /// department is the fallback. _depts must be filled before LoadProducts uses it.
        /// </summary>
        private void Fresh()
        {
            _depts = new List<int>();
            if (App.Config.DefaultDepartmentIds.Any(x => x > 0))
            {
                _depts.AddRange(App.Config.DefaultDepartmentIds);
            }
            else if (App.AppSettings.DefaultDepartmentId > 0)
            {
                _depts.Add(App.AppSettings.DefaultDepartmentId);
            }
            // Index 0 is the "All Categories" entry, which Filter treats as no category
            // restriction.
            cmbCategories.ItemsSource = Repository.Report.GetCategories(_depts.ToArray(), "All Categories");
            cmbCategories.SelectedIndex = 0;

            cmbOrder.ItemsSource = Shared.GetSortTypes();
            cmbOrder.SelectedIndex = 0;

            LoadProducts();

            // Handlers are attached only after the initial selections and the item load. This way
            // setting SelectedIndex above does not run Filter or the sort before _salesItems
            // exists.
            cmbCategories.SelectionChanged += cmbCategories_SelectionChanged;
            cmbOrder.SelectionChanged += cmbOrder_SelectionChanged;

            // Loaded before the first cart is created, because AddToCart and the +/- buttons read
            // _prices through GetPrices.
            _prices = _rep.GetPrices();
            TempProduct = null;
            DisplayTemp();
            ResetQBox();
            dg.SelectedIndex = -1;
            Cart = Common.GetNewCart(_profileId);
        }

        /// <summary>
        /// Prompts only while the cart has no table name, so only the first item added to a new
        /// cart asks for it. Cancelling throws, and the callers' catch blocks turn that into an
        /// alert with nothing added. The name is stored in upper case together with the chosen
        /// customer.
        /// </summary>
        private void SetTableName()
        {
            if (string.IsNullOrEmpty(Cart.TableName))
            {
                TableDialog tableDialog = new TableDialog();
                tableDialog.ShowDialog();
                if (tableDialog.DialogResult.GetValueOrDefault())
                {
                    Cart.TableName = tableDialog.txtDescription.Text.ToUpper();
                    Cart.SetCustomer(tableDialog.Customer);
                }
                else
                {
                    throw new InvalidOperationException("You must describe and select a customer to start a transaction");
                }
            }
        }

        /// <summary>
        /// Rebuilds a Cart from a saved table transaction. The journal id links the cart back to
        /// the saved record, the journal remarks become the table name, and package lines are
        /// skipped. Each saved line is matched to an entry in _salesItems. If one is missing, First
        /// throws and the alert shows while the current Cart stays as it was, because it is only
        /// replaced after every line is rebuilt.
        /// </summary>
        private void LoadTableJournal(TableTransaction transaction)
        {
            try
            {
                var cart = Common.GetNewCart(_profileId, transaction.Journal.Staff.User);
                cart.JournalId = transaction.Id;
                cart.TableName = transaction.Journal.Remarks;
                cart.SetCustomer(new SimpleCustomer(transaction.Journal.Transactor.Customer));
                // Package lines are left out, so only combos and ordinary items are restored.
                foreach (var itm in transaction.Journal.AllItems.Where(x => x.Type != CartItemType.Package))
                {
                    if (itm.Type == CartItemType.Combo)
                    {
                        // The combo sale is found through the line's ExistingId, and its component
                        // products through their product ids among Product-type items.
                        var comboSale = transaction.Journal.ComboSales.First(x => x.Id == itm.ExistingId);
                        var ids = comboSale.ComboStocks.Select(o => o.Stock.ProductId).ToList();
                        var items = _salesItems.Where(x => x.CartItemType == CartItemType.Product && ids.Contains(x.Id)).ToList();
                        cart.AddItem(new ComboModel
                         {
                             ExistingId = itm.ExistingId,
                             Description = itm.Description,
                             StoreId = App.AppSettings.Store.Id,
                             Price = itm.Price,
                             Quantity = itm.Quantity,
                             SavedQuantity = itm.Quantity,
                             Items = items.Select(x => new ComboItemModel
                             {
                                 Quantity = comboSale.ComboStocks.First(o => o.Stock.ProductId == x.Id).Stock.Quantity,
                                 AllowFractions = x.AllowFractions,
                                 AvailableQuantity = itm.Quantity + x.Quantity,
                                 TotalAvailableQuantity = itm.Quantity + x.TotalStocks,
                                 Cost = x.CostPrice,
                                 Description = x.Description,
                                 ProductId = x.Id,
                                 Price = x.Price,
                                 Unit = x.Unit,
                             }).ToList()
                         },
                        false, App.Config.NegativeStockType);
                    }
                    else
                    {
                        // Matched on both id and type, since products and other item types can
                        // share ids.
                        var product = _salesItems.First(x => x.Id == itm.Id && x.CartItemType == itm.Type);
                        // As with combos, the saved quantity is added to stock. A line saved at 3
                        // with 4 in stock gets an available quantity of 7, and SavedQuantity
                        // records the 3.
                        var cartItem = new CartItem(product.Id, product.Description, itm.Quantity, product.Price, false,
                                    product.CostPrice, product.StoreId, itm.Quantity + product.Quantity, itm.Quantity + product.TotalStocks,
                                    product.AllowFractions, product.Taxable, product.Watched,
                                    (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, product.CartItemType,
                                    product.ManufacturerId, product.CategoryId, product.DepartmentId)
                        {
                            ExistingId = itm.ExistingId,
                            SavedQuantity = itm.Quantity,
                        };
                        cart.AddItem(cartItem, GetPrices(product.Id, itm.Type), false, !App.Config.AllowNegative, App.Config.NegativeStockType);
                    }
                }

                // Assigned only after the loop, so a failure part-way through leaves the screen's
                // cart untouched.
                Cart = cart;
                DisplayPole();
                UpdateSubmitButton();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void SetCart(Cart cart)
        {
            Cart = cart;
        }

        /// <summary>
        /// Reloads the item list for the store, profile and departments, and resets the grid to all
        /// items by description. The search text is not reapplied. An unknown profile falls back to
        /// retail prices by setting _profileId to -1.
        /// </summary>
        private void LoadProducts()
        {
            txPrice.Text = "Retail Price".ToUpper();
            if (_profileId > 0)
            {
                var desc = _rep.GetProfileDescriptionOrDefault(_profileId);
                if (desc == null)
                {
                    _profileId = -1;
                }
                else
                {
                    txPrice.Text = (desc.Description + " Price").ToUpper();
                }
            }
            // Whether stock figures are included depends on the current user's ViewStocks role.
            _salesItems = _rep.GetRetailItems(App.AppSettings.Store.Id, App.Config.MonitorPackedInvoices, _profileId, false, App.CurrentUser.HasRole(Roles.ViewStocks), _depts.ToArray());
            SalesItems = _salesItems.OrderBy(x => x.Description).ToList();
        }

        /// <summary>
        /// txtQ_KeyUp ignores its arguments, so nulls are enough to rerun Filter on the emptied
        /// search.
        /// </summary>
        public void ClearSearch()
        {
            txtQ.Focus();
            txtQ.Text = string.Empty;
            txtQ_KeyUp(null, null);
        }

        private void SetUniversalCart()
        {
        }

        /// <summary>
        /// "Save" covers an empty cart or one with unsaved changes, and "Checkout" covers a cart
        /// that matches its saved transaction. This mirrors the branch btnSubmit_Click takes.
        /// </summary>
        private void UpdateSubmitButton()
        {
            if (!Cart.Items.Any() || Cart.IsModified)
            {
                txSubmit.Text = "Save (F12)";
                btnSubmit.Style = App.InfoButtonStyle;
                return;
            }
            txSubmit.Text = "Checkout (F12)";
            btnSubmit.Style = App.CheckoutButtonStyle;
        }

        private void ResetQBox()
        {
            txtQ.Text = "";
        }

        /// <summary>
        /// Shows the pending line as bold runs, e.g. "2 x COLA = 3.00". Assigning an empty Text
        /// first removes the previous runs. It also resets replaceQty, so callers that need it true
        /// must set it afterwards.
        /// </summary>
        private void DisplayTemp()
        {
            if (TempProduct == null)
            {
                txSelected.Text = string.Empty;
                return;
            }
            txSelected.Text = "";
            txSelected.Inlines.Add(new Run($"{TempProduct.Quantity} x ") { FontWeight = FontWeights.Black });
            txSelected.Inlines.Add(new Run(TempProduct.Description + " ") { FontWeight = FontWeights.Medium });
            txSelected.Inlines.Add(new Run($"= {TempProduct.Gross:N2}") { FontWeight = FontWeights.UltraBold });
            replaceQty = false;
        }

        /// <summary>
        /// Sends the line count and tax-inclusive total to the pole display on App.PoleDisplayPort.
        /// </summary>
        private void DisplayPole()
        {
            Shared.DisplayOnPole($"No of Items: {Cart.Items.Count}", $"Total Amt: {Cart.TotalWithTax:N2}", App.PoleDisplayPort);
        }

        /// <summary>
        /// Called after every cart change to refresh the pole display and the submit button.
        /// </summary>
        private void DisplayAndSerialize()
        {
            DisplayPole();
            SetUniversalCart();
            UpdateSubmitButton();
        }

        /// <summary>
        /// Replaces the cart without saving, so unsaved lines on the current table are dropped.
        /// </summary>
        private void lmNewTable_Click(object sender, RoutedEventArgs e)
        {
            SetCart(Common.GetNewCart(_profileId));
        }

        private void txtQ_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Filter();
        }

        private void cmbCategories_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Filter();
        }
        /// <summary>
        /// Sorts the full _salesItems list by the newly chosen order.
        /// </summary>
        private void cmbOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SalesItems = Shared.SortSalesItem(_salesItems, SelectedSorting);
        }

        /// <summary>
        /// Category index 0 means all categories. The search text is lower-cased and checked
        /// against each item's Tags, and matches are ordered by description before the chosen sort
        /// is applied. If anything fails, the grid falls back to the full list and the error is
        /// shown.
        /// </summary>
        public void Filter()
        {
            try
            {
                SalesItems = Shared.SortSalesItem(cmbCategories.SelectedIndex > 0
                ? _salesItems.Where(x => x.CategoryId == ((ValbeVan.Entities.ListItem)cmbCategories.SelectedItem).Id && x.Tags.Contains(txtQ.Text.ToLower())).OrderBy(x => x.Description).ToList()
                : _salesItems.Where(x => x.Tags.Contains(txtQ.Text.ToLower())).OrderBy(x => x.Description).ToList(), SelectedSorting);
            }
            catch (Exception ex)
            {
                SalesItems = _salesItems;
                App.Alert(ex.Message);
            }
        }

        private void txtQ_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ClearSearch();
        }

        /// <summary>
        /// Only a real row selection counts: index -1, set by lstCart and the barcode path, is
        /// ignored. The decimal-point key is enabled only for items sold in fractions.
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
                    // Keys are compared, so an item already in the cart is highlighted there
                    // instead of being duplicated in the view.
                    if (Cart.Items.Any(x => x.Key == TempProduct.Key))
                    {
                        var exist = Cart.Items.First(x => x.Key == TempProduct.Key);
                        lstCart.SelectedItem = exist;
                        lstCart.ScrollIntoView(exist);
                        // Keeps a manually adjusted price when more of the same product is added,
                        // instead of reverting to the catalogue price.
                        if (_customPriceAllowed && exist.PriceAdjusted)
                        {
                            TempProduct.Price = exist.Price;
                        }
                    }
                    // A new selection starts keypad entry from scratch at quantity 1.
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

        /// <summary>
        /// Builds the pending line at quantity 1, with availability from the item's own and total
        /// stock and tax settings from configuration.
        /// </summary>
        private void SetSelectedItem(StoreSalesItem itm)
        {
            TempProduct = new CartItem(itm.Id, itm.Description, 1, itm.Price, false,
                        itm.CostPrice, itm.StoreId, itm.Quantity, itm.TotalStocks,
                        itm.AllowFractions, itm.Taxable, itm.Watched,
                        (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, itm.CartItemType, itm.ManufacturerId,
                        itm.CategoryId, itm.DepartmentId);
        }

        /// <summary>
        /// Selecting a cart line selects the matching grid row, which runs dg_SelectionChanged and
        /// rebuilds TempProduct from that product. Combo lines have no grid row and stop here. A
        /// product missing from _salesItems makes First throw, which ends in an alert.
        /// </summary>
        private void lstCart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    // Cleared first so that setting SelectedItem below raises a selection change
                    // even if the same row was selected.
                    dg.SelectedIndex = -1;
                    var itm = (CartItem)lstCart.SelectedItem;
                    if (itm.Type == CartItemType.Combo)
                    {
                        return;
                    }
                    replaceQty = false;
                    var product = _salesItems.First(x => x.key == itm.Key);
                    dg.SelectedItem = product;
                    dg.ScrollIntoView(product);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Keypad buttons are named like "btn7" or "btndot". Stripping "btn" and mapping "dot" to
        /// "." gives the character to append, so pressing 1 then 2 gives "12", which becomes
        /// quantity 12. A lone "0" becomes "1" for items that cannot be sold in fractions. Any
        /// failure, such as no pending line or text like "1.." that does not parse, is swallowed
        /// and the quantity is left as it was.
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
                // Set after DisplayTemp, which resets the flag.
                replaceQty = true;
            }
            catch { }
        }

        /// <summary>
        /// Resets the keypad, putting the pending line back to quantity 1.
        /// </summary>
        private void btnCE_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SQuantity = string.Empty;
                TempProduct.Quantity = 1;
                replaceQty = false;
                DisplayTemp();
            }
            catch { }
        }

        private void lmAdd_Click(object sender, RoutedEventArgs e)
        {
            AddToCart();
        }

        /// <summary>
        /// Button inside a grid row: its DataContext item is added at once at quantity 1, and the
        /// alert shows the full exception text.
        /// </summary>
        private void AddFromList(object sender, RoutedEventArgs e)
        {
            try
            {
                var model = (StoreSalesItem)((Button)e.Source).DataContext;
                SetSelectedItem(model);
                AddToCart();
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }

        /// <summary>
        /// Only for products. The full product is loaded so PricesDialog can choose a price level,
        /// and the quantity it returns is added right away.
        /// </summary>
        private void lmAddPrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dg.SelectedIndex >= 0)
                {
                    var itm = (StoreSalesItem)dg.SelectedItem;
                    if (itm.CartItemType != CartItemType.Product)
                    {
                        return;
                    }
                    var product = _rep.GetProduct(itm.Id);
                    PricesDialog dialog = new PricesDialog(product, itm.Quantity, true);
                    dialog.ShowDialog();
                    if (dialog.DialogResult.Value)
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
        /// Only for products: lists the packed items recorded for the selected grid row.
        /// </summary>
        private void lmViewPacked_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dg.SelectedIndex >= 0)
                {
                    var itm = (StoreSalesItem)dg.SelectedItem;
                    if (itm.CartItemType != CartItemType.Product)
                    {
                        return;
                    }
                    new PackedItemsDialog()
                    {
                        txtProduct =
                        {
                            Text = itm.Description.ToUpper()
                        },
                        lstPrices =
                        {
                            ItemsSource = _rep.GetPackedItems(itm.Id)
                        }
                    }.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Unticks every selected item and shows the full list again, which also drops any current
        /// filter.
        /// </summary>
        private void ClearCheckedItems()
        {
            _salesItems.Where(x => x.IsSelected).ToList().ForEach(x =>
            {
                x.IsSelected = false;
            });
            SalesItems = _salesItems;
        }

        /// <summary>
        /// With more than one Product ticked, the user is asked about a combo, and the question is
        /// only asked in that case. Answering No falls through to the request or plain add
        /// branches. Each component starts at quantity 1, with both available figures taken from
        /// the item's own stock.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_salesItems.Count(x => x.IsSelected && x.CartItemType == CartItemType.Product) > 1
                    && App.Alert("You have selected multiple items, are you trying to sell a combo?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The table name is needed before the combo dialog, so cancelling it ends the
                    // whole action.
                    SetTableName();
                    var combodialog = new ComboDialog(_salesItems.Where(x => x.IsSelected && x.CartItemType == CartItemType.Product).Select(x => new ComboItemModel
                    {
                        ProductId = x.Id,
                        AvailableQuantity = x.Quantity,
                        TotalAvailableQuantity = x.Quantity,
                        AllowFractions = x.AllowFractions,
                        Description = x.Description,
                        Unit = x.Unit,
                        Price = x.Price,
                        Quantity = 1
                    }), _rep.GetRecentComboDescriptions());
                    combodialog.ShowDialog();
                    if (combodialog.DialogResult.GetValueOrDefault())
                    {
                        var cart = Cart;
                        // This AddItem overload takes no price levels; the combo model carries its
                        // own price from the dialog.
                        cart.AddItem(combodialog.Model, !App.Config.AllowNegative, App.Config.NegativeStockType);
                        Cart = cart;
                        Cart.IsModified = true;
                        txtQ.Focus();
                        txtQ.SelectAll();
                        ClearCheckedItems();
                        DisplayAndSerialize();
                    }
                }
                else if (App.Config.AutoRequestProductOnSales)
                {
                    // The grid selection and the pending quantity are passed on, and AddAndRequest
                    // adds the item to the cart after any stock request.
                    AddAndRequest((StoreSalesItem)dg.SelectedItem, TempProduct.Quantity);
                }
                else
                {
                    AddToCart();
                }
                ItemsWrapper.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Looks for stock of the product in other stores that hold a positive quantity. With no
        /// such store the item is simply added. With several stores, or no quantity given,
        /// RequestDialog picks source and amount, and cancelling abandons the add. With exactly one
        /// store, the full quantity is requested from it: local stock 2 plus 10 there with qty 5
        /// gives available 12 and a request for 5.
        /// </summary>
        private void AddAndRequest(StoreSalesItem product, double qty = 0)
        {
            try
            {
                var stocks = _rep.GetProductStockInStores(product.Id).Where(x => x.StoreId != Cart.StoreId && x.Quantity > 0).ToList();
                if (stocks.Any())
                {
                    StoreRequest req;
                    if (stocks.Count() > 1 || qty == 0)
                    {
                        var requestDialog = new RequestDialog(product, stocks, qty);
                        requestDialog.ShowDialog();
                        if (requestDialog.DialogResult.Value)
                        {
                            TempProduct.Quantity = requestDialog.Quantity;
                            TempProduct.AvailableQty = requestDialog.AvailableQuantity;
                            req = requestDialog.Request;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        TempProduct.Quantity = qty;
                        TempProduct.AvailableQty = (product.Quantity + stocks.First().Quantity);
                        req = new StoreRequest
                        {
                            FromStoreId = App.AppSettings.Store.Id,
                            ToStoreId = stocks.First().StoreId,
                            ProductId = product.Id,
                            Quantity = qty
                        };
                    }

                    // A request is saved only when it asks for a positive quantity, though the
                    // item is still added.
                    if (req.Quantity > 0)
                    {
                        _rep.Save(req);
                    }
                }

                DisplayTemp();

                AddToCart();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Requires a table name first, and cancelling it aborts the add. Price levels and
        /// replaceQty go into Cart.AddItem, and the negative-stock check is on when AllowNegative
        /// is off. Afterwards focus returns to the search box with its text selected, ready for the
        /// next search, and the new or updated line is scrolled into view by key.
        /// </summary>
        private void AddToCart()
        {
            try
            {
                if (TempProduct == null)
                {
                    return;
                }
                SetTableName();
                var cart = Cart;
                cart.AddItem(TempProduct,
                    GetPrices(TempProduct.Id, TempProduct.Type), replaceQty, !App.Config.AllowNegative,
                    App.Config.NegativeStockType);
                Cart = cart;
                Cart.IsModified = true;
                txtQ.Focus();
                txtQ.SelectAll();
                replaceQty = false;
                DisplayAndSerialize();
                lstCart.ScrollIntoView(Cart.Items.First(x => x.Key == TempProduct.Key));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Indexes Cart.Items with the list's selected index, which works because lstCart is bound
        /// directly to that list. Only products can be removed, and only after authorization. A
        /// failed or cancelled authorization throws before RemoveItem, so nothing changes.
        /// </summary>
        private void RemoveFromCart()
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    var cart = Cart;
                    if (cart.Items[lstCart.SelectedIndex].Type != CartItemType.Product)
                    {
                        throw new InvalidOperationException("You can only remove a product");
                    }

                    AuthorizeRemoval();
                    cart.RemoveItem(lstCart.SelectedIndex);
                    Cart = cart;
                    Cart.IsModified = true;
                    DisplayAndSerialize();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Asks for the credentials of a user with the Accounts role. Cancelling throws, which
        /// stops the caller before it changes the cart.
        /// </summary>
        private void AuthorizeRemoval()
        {
            var dialog = new ValbeVan.WPF.Dialogs.UserDialog(Roles.Accounts, false, "")
            {
                Title = "Authorize Removal"
            };
            dialog.txHeading.Text = "Please enter a valid username and password below to authorize item removal";
            dialog.ShowDialog();
            if (!dialog.DialogResult.GetValueOrDefault())
            {
                throw new InvalidOperationException("Item removal must be authorized");
            }
        }

        private void lmRemoveCartItem_Click(object sender, RoutedEventArgs e)
        {
            RemoveFromCart();
        }

        /// <summary>
        /// For products, the current and total stock come from _salesItems so the increase can be
        /// checked against stock. Other line types pass 0 for both.
        /// </summary>
        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = (CartItem)((Button)e.Source).DataContext;
                Cart cart = Cart;
                cart.IncreaseQty(item.Key, GetPrices(item.Id, item.Type), !App.Config.AllowNegative, App.Config.NegativeStockType, item.Type == CartItemType.Product ? _salesItems.First(x => x.key == item.Key).Quantity : 0, item.Type == CartItemType.Product ? _salesItems.First(x => x.key == item.Key).TotalStocks : 0);
                Cart = cart;
                Cart.IsModified = true;
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Reducing a line whose quantity is 1 needs no authorization, while any larger line does.
        /// The product's catalogue price from _salesItems is passed along, and non-products use the
        /// line's own price.
        /// </summary>
        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = (CartItem)((Button)e.Source).DataContext;
                if (item.Type != CartItemType.Product)
                {
                    throw new InvalidOperationException("You can only remove a product");
                }
                if (item.Quantity > 1)
                {
                    AuthorizeRemoval();
                }
                Cart cart = Cart;
                cart.DecreaseQty(item.Key, item.Type == CartItemType.Product ? _salesItems.First(x => x.key == item.Key).Price : item.Price, GetPrices(item.Id, item.Type));
                Cart = cart;
                Cart.IsModified = true;
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Has effect only when EnableSalesPriceAdjustment is on. PriceAdjusted marks the line so
        /// later additions of the same product keep the new price (see dg_SelectionChanged).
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
                        Cart.IsModified = true;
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
        /// Removes a whole line by key, and only products after authorization.
        /// </summary>
        private void btnItemX_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = (CartItem)((Button)e.Source).DataContext;
                if (item.Type != CartItemType.Product)
                {
                    throw new InvalidOperationException("You can only remove a product");
                }
                AuthorizeRemoval();
                Cart cart = Cart;
                cart.RemoveItem(item.Key);
                Cart = cart;
                Cart.IsModified = true;
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Starts an empty cart without authorization, dropping any unsaved lines.
        /// </summary>
        private void lmClearCart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cart = Common.GetNewCart(_profileId);

                ItemsWrapper.Focus();
                DisplayAndSerialize();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// The percentage applies to the selected line, and the dialog's user is recorded as the
        /// discounter. Any coupons on the cart are replaced by an empty list.
        /// </summary>
        private void lmDiscount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    var model = (CartItem)lstCart.SelectedItem;
                    var dialog = new DiscountDialog(model.Gross, true);
                    dialog.ShowDialog();
                    if (dialog.DialogResult.Value)
                    {
                        var cart = Cart;
                        cart.Items.First(x => x.Key == model.Key).PercentDiscount = dialog.Discount;
                        cart.Discounter = dialog.User;
                        cart.Coupons = new List<Coupon>();
                        Cart = cart;
                        Cart.IsModified = true;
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
        /// Opens a saved table chosen in TablesDialog in place of the current cart.
        /// </summary>
        private void lmSwitch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TablesDialog tablesDialog = new TablesDialog(_rep);
                tablesDialog.ShowDialog();
                if (tablesDialog.DialogResult.GetValueOrDefault())
                {
                    LoadTableJournal(tablesDialog.SelectedTransaction);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Reloads items and clears the search, and the cart is kept as it is.
        /// </summary>
        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ClearSearch();
                LoadProducts();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Prints only for a cart linked to a saved transaction. It refuses while any line has
        /// NewQuantity above 0, so the printed bill, read fresh from the repository, matches the
        /// saved lines.
        /// </summary>
        private void lmPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Cart != null && Cart.JournalId > 0)
                {
                    if (Cart.Items.Any(x => x.NewQuantity > 0))
                    {
                        throw new InvalidOperationException("You must save the changes before printing the bill");
                    }

                    Shared.PrintTableBill(_rep.GetTableTransaction(Cart.JournalId), Cart.TotalWithTax, PrintMode.Normal, PrintSize.Receipt, string.Empty, App.AppSettings.ReceiptPrinter);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// The login comes first: App.CurrentUser when _loggedIn, otherwise a Sales-role prompt
        /// with the username fixed to the cart's waiter if it has one. A modified cart or one with
        /// new quantities is saved. Otherwise users with Accounts or SuperUser roles check it out,
        /// and other users get no action.
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!Cart.Items.Any())
                {
                    return;
                }

                User user;
                if (_loggedIn)
                {
                    user = App.CurrentUser;
                }
                else
                {
                    var userDialog = new ValbeVan.WPF.Dialogs.UserDialog(Roles.Sales, true, Cart.User != null ? Cart.User.Username : "");
                    if (Cart.User != null && Cart.User.UserId > 0)
                    {
                        userDialog.txtUser.IsReadOnly = true;
                    }
                    userDialog.ShowDialog();
                    if (userDialog.DialogResult.GetValueOrDefault())
                    {
                        user = userDialog.User;
                    }
                    else
                    {
                        throw new InvalidOperationException("You must login to continue");
                    }
                }

                // A cart with no waiter takes the logged-in user, and a cart with a waiter can
                // only be saved by that same user.
                if (Cart.IsModified || Cart.Items.Any(x => x.NewQuantity > 0))
                {
                    if (Cart.User == null || Cart.User.UserId == 0)
                    {
                        Cart.SetUser(user);
                    }
                    else
                    {
                        if (Cart.User.UserId != user.UserId)
                        {
                            throw new InvalidOperationException("This transaction belongs to " + Cart.User.Staff.FullName);
                        }
                    }
                    var transaction = _rep.UpdateTableSales(Cart, user, App.CurrentPOS.PointOfSaleId,
                        App.AppSettings.ReceiptPrinter);
                    // Stock changed with the save, so items are reloaded before the cart is
                    // rebuilt from the saved transaction, which the rebuild reads for
                    // availability.
                    LoadProducts();
                    LoadTableJournal(transaction);
                    App.Alert("Successfully saved");
                }
                else if (user.HasRole(Roles.Accounts) || user.HasRole(Roles.SuperUser))
                {
                    // The transaction is read fresh so that a table already finalized is refused
                    // and the latest saved lines are the ones paid for.
                    var transaction = _rep.GetTableTransaction(Cart.JournalId);
                    if (transaction.Completed)
                    {
                        throw new InvalidOperationException("This transaction is already finalized");
                    }

                    LoadTableJournal(transaction);
                    var splitPaymentDialog = new SalesDialog(_rep, Cart, user, true);
                    splitPaymentDialog.ShowDialog();
                    if (splitPaymentDialog.DialogResult.Value)
                    {
                        App.Alert("Sales successful on " + splitPaymentDialog.ReceiptNo);
                        // After a successful sale the screen moves to an empty cart with reloaded
                        // stock.
                        Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Starts an empty cart, reloads items and resets the submit button.
        /// </summary>
        public void Refresh()
        {
            SetCart(Common.GetNewCart(_profileId));
            LoadProducts();
            UpdateSubmitButton();
        }

        /// <summary>
        /// Function keys are handled by CatchFNKeys. Other keys build _barcode: key names like "D4"
        /// lose the "D", so D1, D2, D3 followed by Return looks up code "123". An exact Code match
        /// becomes a quantity-1 line added straight to the cart. Every key restarts the 100 ms
        /// timer that clears the buffer.
        /// </summary>
        private void this_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
            {
                CatchFNKeys(e.Key.ToString());
            }
            else
            {
                _barcodeTimer.Stop();
                if (e.Key.ToString().ToLower() == "return" && !string.IsNullOrEmpty(_barcode))
                {
                    var matches = _salesItems.Where(x => x.Code == _barcode);
                    if (matches.Any())
                    {
                        // Clearing the grid selection keeps dg_SelectionChanged from replacing the
                        // pending line built here.
                        dg.SelectedIndex = -1;
                        var itm = matches.First();
                        TempProduct = new CartItem(itm.Id, itm.Description, 1, itm.Price, false, itm.CostPrice, itm.StoreId, itm.Quantity, itm.TotalStocks,
                        itm.AllowFractions, itm.Taxable, itm.Watched,
                        (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, itm.CartItemType, itm.ManufacturerId,
                        itm.CategoryId, itm.DepartmentId); ;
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
        }

        private void BarcodeTimer_Tick(object sender, EventArgs e)
        {
            _barcode = "";
            _barcodeTimer.Stop();
        }

        /// <summary>
        /// Type-ahead over the rows shown: each key's lower-cased name extends the prefix, so "c"
        /// then "o" selects the first description starting with "co". With no match, First throws
        /// and the prefix starts over. The 1 s timer restarts on each key.
        /// </summary>
        private void dg_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
                {
                    return;
                }
                _txt += e.Key.ToString().ToLower();
                var itm = SalesItems.First(x => x.Description.ToLower().StartsWith(_txt));
                _typeTimer.Stop();
                // Set to null first so the same row is selected again and raises a selection
                // change.
                dg.SelectedItem = null;
                dg.SelectedItem = itm;
                dg.ScrollIntoView(itm);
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

        /// <summary>
        /// F8 adds, F12 saves or checks out, and F3 clears the search. The handlers called here do
        /// not read their event arguments, so nulls are passed.
        /// </summary>
        private void CatchFNKeys(string key)
        {
            switch (key.ToLower())
            {
                case "f8":
                    btnAdd_Click(this, null);
                    dg.Focus();
                    break;
                case "f12":
                    btnSubmit_Click(this, null);
                    break;
                case "f3":
                    txtQ.Focus();
                    txtQ.Text = string.Empty;
                    txtQ_KeyUp(null, null);
                    break;
            }
        }

        /// <summary>
        /// Also decides _loggedIn: any parent other than a ModernFrame counts as logged in and
        /// takes 43 more pixels from both heights. At height 900 with a 60-pixel top panel, that
        /// gives 900 - (60 + 49 + 43) = 748 for the items. Heights never go below 0. The cart
        /// column is 600 wide above 1600 pixels, 500 above 1280 (e.g. 1366), and 400 otherwise.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _loggedIn = Parent.GetType() != typeof(FirstFloor.ModernUI.Windows.Controls.ModernFrame);
            var plus = 0;
            if (_loggedIn)
            {
                plus = 43;
            }

            ItemsWrapper.Height = Math.Max(0, ActualHeight - (TopPanel.ActualHeight + 49 + plus));
            lstCart.Height = Math.Max(0, ActualHeight - (CartBtnWrp.ActualHeight + CartTotalWrp.ActualHeight) - plus);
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


    }
}
