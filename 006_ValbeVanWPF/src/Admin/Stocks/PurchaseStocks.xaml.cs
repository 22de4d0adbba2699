/*
 * Lets a user build a list of products to receive into a chosen store, then posts it as stock and
 * can move parts of it on to other stores and outlets. On load the screen restores either a parked
 * list handed over through App.LayAwayId or the cart kept by Shared.PostingCart. Fresh then loads
 * the stores, settles the target store and fills the product catalog for it. Items reach the list
 * from the catalog, a barcode scan, a recalled order, an imported scan or a parked list, and each
 * path builds SupplyItem rows with transfer lines where they apply. Every assignment to Supply
 * saves the list back to the cart, so handlers copy Supply, change it and reassign it, and
 * Submit_Click saves the supply, runs the transfers and shows a summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.WPF.Admin.Products;
using ValbeVan.WPF.Sales;
using ValbeVan.WPF.Dialogs;
using System.Windows.Threading;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Admin.Stocks
{
	public partial class Posting : UserControl
    {
        /// <summary>
        /// _rep serves stores, stock lists, orders, parked lists and posting, while _productrep
        /// serves the product dialogs.
        /// </summary>
        private readonly Repository.Stocks _rep = new Repository.Stocks();
        private readonly Repository.Products _productrep = new Repository.Products();
        /// <summary>
        /// Set once in the constructor from the current user's roles; it decides whether controlled
        /// stores appear in Stores and in the per-product store stock lookups.
        /// </summary>
        private readonly bool _hasAccessToControlledStore;
        /// <summary>
        /// Id of the order loaded by btnRecall_Click; Submit_Click deletes that order after
        /// posting, and Refresh resets it to 0.
        /// </summary>
        private int _orderId;
        /// <summary>
        /// These flags decide whether the item dialog offers store and outlet transfer quantities.
        /// They are set in the pre-posting dialog or restored from a saved list, and Fresh turns
        /// them off when the matching Allow property is false.
        /// </summary>
        private bool _transferToStores;
        private bool _transferToOutlets;
        /// <summary>
        /// -1 means no target store has been chosen yet; Store and the product load both need it to
        /// match an entry in Stores.
        /// </summary>
        private int _storeId = -1;
        /// <summary>
        /// Holds the keystrokes collected from a barcode scanner between Return presses;
        /// BarcodeTimer_Tick clears it when no key arrives within the timer interval.
        /// </summary>
        private string _barcode;
        private DispatcherTimer _barcodeTimer;
        private Supply _supply;
        /// <summary>
        /// Id of the parked list being worked on, or 0 when the list was not recalled from one; it
        /// is copied onto Supply.LayAwayId and deleted after a successful post.
        /// </summary>
        private int _layawayId;
        /// <summary>
        /// Department filter passed to GetStoreStocks; it stays empty unless some configured
        /// default department id is positive.
        /// </summary>
        private readonly List<int> _departments = new List<int>();

        public Posting()
        {
            InitializeComponent();

            // Reloads the user record so the role checks below use the user's current roles rather
            // than those cached at login.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);

            btnAddProduct.Visibility = Visibility.Visible;
            sepUpdateProduct.Visibility = Visibility.Visible;
            lmCreate.Visibility = Visibility.Visible;

            // Editing, product details and linking are offered only to users with the Auditing
            // role.
            if (App.CurrentUser.HasRole(Roles.Auditing))
            {
                lmEdit.Visibility = Visibility.Visible;
                lmProductDetails.Visibility = Visibility.Visible;
                lmLinkUniversal.Visibility = Visibility;
            }

            _hasAccessToControlledStore = App.CurrentUser.HasRole(Roles.Administration) || App.CurrentUser.HasRole(Roles.ChiefAccountant) || App.CurrentUser.HasRole(Roles.Supervising);

            // Example: ids {0, 0} add nothing, while {0, 4} add both entries, the zero included.
            if (App.Config.DefaultDepartmentIds.Any(x => x > 0))
            {
                _departments.AddRange(App.Config.DefaultDepartmentIds);
            }
        }

        private bool AllowStoreTransfer
        {
            // Evaluated again on every read and needs Stores to be loaded, so it only has meaning
            // after Fresh has run. Example: AutoMove on, the CashiersSupervisor role and two
            // stores give true; with one store it is false.
            get { return App.Config.AutoMove && App.CurrentUser.HasRole(Roles.CashiersSupervisor) && Stores.Count > 1; }
        }

        private bool AllowOutletTransfer
        {
            // Every condition must hold at once: the config flag, the Supply role, multi-outlet
            // licensing, SyncMode equal to 2 and at least one loaded outlet.
            get { return App.Config.AutoTransferToOutlets && App.CurrentUser.HasRole(Roles.Supply) && App.Licence.EnableMultiOutlets && App.Config.SyncMode == 2 && Outlets.Count >= 1; }
        }

        /// <summary>
        /// Write-only source for the catalog list. Clearing ItemsSource first makes the ListBox
        /// rebind even when the same list instance is assigned again.
        /// </summary>
        protected List<StoreStockListItem> Models
        {
            set
            {
                lstProducts.ItemsSource = null;
                lstProducts.ItemsSource = value;
                var prods = CollectionViewSource.GetDefaultView(lstProducts.ItemsSource);
                prods.Refresh();
            }
        }

        /// <summary>
        /// Setting Supply saves its SimpleSupply form to the posting cart and shows the items by
        /// Index, so reassigning it is how each change gets saved; value must not be null because
        /// it is used at once.
        /// </summary>
        protected Supply Supply
        {
            get { return _supply; }
            set
            {
                _supply = value;
                Shared.PostingCart.Save(value.SimpleSupply);
                lst.ItemsSource = null;
                lst.ItemsSource = value.Items.OrderBy(x => x.Index);
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public List<Store> Stores { get; set; }
        /// <summary>
        /// Store uses First, so it throws when _storeId matches no loaded store; Shops lists every
        /// other loaded store.
        /// </summary>
        public Store Store { get { return Stores.First(x => x.StoreId == _storeId); } }
        public List<Store> Shops { get { return Stores.Where(x => x.StoreId != _storeId).ToList(); } }
        public List<Outlet> Outlets { get; set; }
        public List<StoreStockListItem> Products { get; set; }

        /// <summary>
        /// Shows the pre-posting dialog to pick the target store and transfer options. It only
        /// changes fields and the title, so callers reload the products themselves.
        /// </summary>
        private void SelectStoreGetProduct(int storeid = -1)
        {
            var diag = new PrePostingDialog(Stores, Outlets, AllowStoreTransfer, AllowOutletTransfer);

            // A negative argument falls back to the configured default supply store, so a first
            // selection starts on that store.
            if (storeid < 0) storeid = App.AppSettings.DefaultSupplyStoreId;
            {
                diag.chkAllowStoreTransfer.IsChecked = _transferToStores;
                diag.chkAllowOutletTransfer.IsChecked = _transferToOutlets;
            }

            // Preselects the given store; when it is not in the dialog's list, the empty catch
            // leaves the combo without a selection.
            try
            {
                if (storeid >= 0)
                {
                    diag.cmbStores.SelectedItem = diag.cmbStores.ItemsSource.Cast<Store>().First(x => x.StoreId == storeid);
                }
            }
            catch { }

            diag.ShowDialog();
            // Cancelling keeps the previous store and transfer flags as they were.
            if (diag.DialogResult.GetValueOrDefault())
            {
                _storeId = diag.Store.StoreId;

                _transferToStores = diag.TransferToStores;
                _transferToOutlets = diag.TransferToOutlets;

                txPostingTitle.Text = ("Post stocks to " + Store.Name).ToUpper();
            }
        }
        
        /// <summary>
        /// Loaded handler: it sets up the barcode timer, then restores either a parked list or the
        /// saved cart.
        /// </summary>
        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The 100 ms gap lets scanner keystrokes, which arrive faster than that, build up
                // in _barcode, while a longer pause clears the buffer.
                _barcodeTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 100) };
                _barcodeTimer.Tick += BarcodeTimer_Tick;

                // App.LayAwayId hands a parked list to this screen; it is reset to 0 right away so
                // the list loads only once.
                if (App.LayAwayId > 0)
                {
                    _layawayId = App.LayAwayId;
                    App.LayAwayId = 0;
                    Fresh(_rep.GetLayAway(_layawayId).JsonData);
                }
                else
                {
                    Fresh(Shared.PostingCart.Get());
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Deserialises the parked or cached list and passes it to the SimpleSupply overload.
        /// </summary>
        private void Fresh(string jsonData)
        {
            Fresh(Shared.StringToObject<SimpleSupply>(jsonData));
        }

        /// <summary>
        /// Loads stores and outlets, settles the target store and transfer flags, loads the catalog
        /// for that store and rebuilds Supply from the saved list or as an empty one. Any failure,
        /// including having no stores, is shown as an alert and stops the load at that step.
        /// </summary>
        private void Fresh(SimpleSupply simpleSupply)
        {
            try
            {
                var isSaved = false;

                var allStores = _rep.GetStores(App.CurrentUser);
                // Controlled stores are dropped unless the user holds one of the roles behind
                // _hasAccessToControlledStore; the result is sorted by name for the dialogs.
                Stores = (_hasAccessToControlledStore ? allStores : allStores.Where(x => !x.IsControlled)).OrderBy(x => x.Name).ToList();
                Outlets = _rep.GetOutlets(App.Config.OutletId).ToList();

                if (!Stores.Any())
                    throw new InvalidOperationException("Stock posting cannot continue because no store has been create. Please create at-least one store to proceed");
                
                // A list with items counts as saved, and its store and transfer choices replace
                // the current field values.
                if (simpleSupply.Items.Any())
                {
                    isSaved = true;
                    _transferToStores = simpleSupply.AllowTransferToStores;
                    _transferToOutlets = simpleSupply.AllowTransferToOutlets;
                    _storeId = simpleSupply.StoreId.Value;
                }
                
                // Saved transfer choices are dropped when the current user or configuration no
                // longer allows them.
                if (!AllowStoreTransfer) _transferToStores = false;
                if (!AllowOutletTransfer) _transferToOutlets = false;
                // With only one store there is nothing to choose, so that store becomes the
                // target.
                if (Stores.Count == 1) _storeId = Stores.First().StoreId;

                // The store dialog appears when no valid store is set, or for a new list when
                // either kind of transfer is possible, so the options can be chosen. Example: a
                // saved list for store 3 skips the dialog while store 3 is still loaded, but shows
                // it once store 3 is gone.
                if (_storeId < 0 || !Stores.Any(x => x.StoreId == _storeId) || (!isSaved && (AllowStoreTransfer || AllowOutletTransfer)))
                {
                    SelectStoreGetProduct();
                }

                // The catalog for the chosen store must be loaded before RetrieveSimpleSupply,
                // which matches saved items against Products.
                Products = _rep.GetStoreStocks(_storeId, _departments.ToArray());

                Models = Products;
                Supply = isSaved ? RetrieveSimpleSupply(simpleSupply) : new Supply(_storeId, App.CurrentUser, Shared.Now);
                // Ties the list to the parked list it came from, or to 0.
                Supply.LayAwayId = _layawayId;
                txPostingTitle.Text = ("Post stocks to " + Store.Name).ToUpper();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Turns a saved SimpleSupply back into full SupplyItem rows. Description, price, last cost
        /// and stock come from the current catalog, and the transfer lines come from fresh
        /// per-store and per-outlet stock.
        /// </summary>
        private Supply RetrieveSimpleSupply(SimpleSupply supply)
        {
            var savedSupply = new Supply(_storeId, App.CurrentUser, Shared.Now);
            try
            {
                if (supply.Items.Any())
                {
                    foreach (var itm in supply.Items)
                    {
                        // A saved product not in this store's stock is skipped and the rest are
                        // still restored.
                        var product = Products.FirstOrDefault(x => x.ProductId == itm.ProductId);
                        if (product == null) continue;
                        // Index is renumbered from the items actually restored, so saved items 1,
                        // 2, 3 with product 2 missing come back as 1, 2. Each transfer quantity is
                        // taken from the saved entry whose Id equals the store or outlet id, and 0
                        // is used where none matches.
                        savedSupply.AddItem(new SupplyItem
                        {
                            Index = savedSupply.Items.Count() + 1,
                            Quantity = itm.Quantity,
                            NewCost = itm.Cost,
                            ProductId = product.ProductId,
                            Description = product.Description,
                            CurrentPrice = product.Price,
                            ExpiryDate = itm.ExpiryDate,
                            LastCost = product.CostPrice,
                            ExistingStock = (double)product.Quantity,
                            AllowFractions = product.AllowFractions,
                            BatchNo = itm.BatchNo,

                            StoreTransfers = _rep.GetProductStockInStores(product.ProductId, _hasAccessToControlledStore).Where(x => x.StoreId != _storeId).Select(x => new MoveItem
                            {
                                Quantity = itm.StoreTranferItems.Exists(o => o.Id == x.StoreId) ? itm.StoreTranferItems.First(o => o.Id == x.StoreId).Quantity : 0,
                                StoreId = x.StoreId,
                                Description = product.Description,
                                StoreDescription = x.Store,
                                Price = product.CostPrice,
                                ProductId = product.ProductId,
                                ExistingStock = x.Quantity
                            }).ToList(),

                            OutletTransfers = _rep.GetProductStockInOutlets(product.ProductId).Where(x=>x.OutletId != App.Config.OutletId).Select(x => new TransferItem
                            {
                                Quantity = itm.OutletTranferItems.Exists(o => o.Id == x.OutletId) ? itm.OutletTranferItems.First(o => o.Id == x.OutletId).Quantity : 0,
                                OutletId = x.OutletId,
                                Description = product.Description,
                                OutletDescription = x.Description,
                                Price = product.CostPrice,
                                ProductId = product.ProductId,
                                ExistingStock = x.Quantity
                            }).ToList(),
                        });
                    }
                }
            }
            catch
            {
            }
            // The empty catch means a failure partway through returns only the items restored
            // before it.
            return savedSupply;
        }

        /// <summary>
        /// Lets the user change the target store while a list is open; the catalog is reloaded only
        /// when the store actually changed.
        /// </summary>
        private void btnSelectStore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var currStore = _storeId;
                SelectStoreGetProduct(currStore);
                if (currStore != _storeId) RefreshProducts();

                // Transfer lines were built with the old target left out, so a list holding any
                // transfers is restarted empty for the new store, while a list without transfers
                // is kept.
                if (currStore != _storeId && (Supply.StoreTransfers.Any() || Supply.OutletTransfers.Any()))
                {
                    Supply = new Supply(_storeId, App.CurrentUser, Shared.Now);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Replaces the list with an order picked from history. Each line is priced at its agreed
        /// price when it has one, and at the current cost otherwise.
        /// </summary>
        private void btnRecall_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new OrderHistoryDialog(_rep);
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    // Asks before overwriting a non-empty list, and answering No leaves that list
                    // untouched.
                    if (Supply.Items.Any() && App.Alert("Your current list is not empty,\nare you sure you want to replace with the selected order?", MessageBoxButton.YesNo) == MessageBoxResult.No)
                        return;

                    // Refresh empties Supply and clears _orderId, so the order id is stored only
                    // after this call.
                    Refresh();

                    // OrderHistoryDialog leaves its choice in App.OrderId, which is reset to 0
                    // once the order is loaded.
                    _orderId = App.OrderId;
                    var order = _rep.GetOrder(_orderId);
                    var stkItm = Supply;
                    // 0 stands for an order without a supplier order.
                    stkItm.OrderSupplierId = order.SupplierOrder == null ? 0 : order.SupplierOrder.SupplierId;

                    // Lines whose product is not in the current store's catalog are skipped, and
                    // their store and outlet transfer quantities start at 0.
                    foreach (var itm in order.OrderItems)
                    {
                        var product = Products.FirstOrDefault(x => x.ProductId == itm.ProductId);
                        if (product == null) continue;
                        
                        stkItm.AddItem(new SupplyItem
                        {
                            Quantity = itm.Quantity,
                            NewCost = itm.AgreedPrice == null ? product.CostPrice : (decimal)itm.AgreedPrice,
                            ProductId = product.ProductId,
                            Description = product.Description,
                            CurrentPrice = product.Price,
                            LastCost = product.CostPrice,
                            ExistingStock = (double)product.Quantity,
                            Index = stkItm.Items.Count() + 1,

                            StoreTransfers = _rep.GetProductStockInStores(product.ProductId, _hasAccessToControlledStore).Where(x => x.StoreId != _storeId).Select(x => new MoveItem
                            {
                                Quantity = 0,
                                StoreId = x.StoreId,
                                Description = product.Description,
                                StoreDescription = x.Store,
                                Price = itm.AgreedPrice == null ? product.CostPrice : (decimal)itm.AgreedPrice,
                                ProductId = product.ProductId,
                                ExistingStock = x.Quantity
                            }).ToList(),

                            OutletTransfers = _rep.GetProductStockInOutlets(product.ProductId).Where(x=>x.OutletId != App.Config.OutletId).Select(x => new TransferItem
                            {
                                Quantity = 0,
                                OutletId = x.OutletId,
                                Description = product.Description,
                                OutletDescription = x.Description,
                                Price = itm.AgreedPrice == null ? product.CostPrice : (decimal)itm.AgreedPrice,
                                ProductId = product.ProductId,
                                ExistingStock = x.Quantity
                            }).ToList()
                        });
                    }

                    Supply = stkItm;
                    App.OrderId = 0;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Imports scanned items through the dialog, then builds a new list from the temp items the
        /// repository holds; this replaces the current list rather than adding to it.
        /// </summary>
        private void btnImportScan_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new ImportScanDialog(_rep, _storeId, true);
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    var items = _rep.GetTempItemsForStocking();

                    var model = new Supply(_storeId, App.CurrentUser, Shared.Now);
                    foreach (var itm in items)
                    {
                        // Items whose product is missing from this store's catalog are dropped.
                        // Cost starts at the current cost price, and expiry comes from the scan.
                        if (Products.Exists(x => x.ProductId == itm.ProductId))
                        {
                            var product = Products.First(x => x.ProductId == itm.ProductId);
                            model.AddItem(new SupplyItem
                            {
                                Index = model.Items.Count() + 1,
                                Quantity = itm.Quantity,
                                NewCost = product.CostPrice,
                                ProductId = product.ProductId,
                                Description = product.Description,
                                CurrentPrice = product.Price,
                                LastCost = product.CostPrice,
                                ExistingStock = (double)product.Quantity,
                                ExpiryDate = itm.Expiry,

                                StoreTransfers = _rep.GetProductStockInStores(product.ProductId, _hasAccessToControlledStore).Where(x => x.StoreId != _storeId).Select(x => new MoveItem
                                {
                                    Quantity = 0,
                                    StoreId = x.StoreId,
                                    Description = product.Description,
                                    StoreDescription = x.Store,
                                    Price = product.CostPrice,
                                    ProductId = product.ProductId,
                                    ExistingStock = x.Quantity
                                }).ToList(),

                                OutletTransfers = _rep.GetProductStockInOutlets(product.ProductId).Where(x=>x.OutletId != App.Config.OutletId).Select(x => new TransferItem
                                {
                                    Quantity = 0,
                                    OutletId = x.OutletId,
                                    Description = product.Description,
                                    OutletDescription = x.Description,
                                    Price = product.CostPrice,
                                    ProductId = product.ProductId,
                                    ExistingStock = x.Quantity
                                }).ToList()
                            });
                        }
                    }
                    Supply = model;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// A parked list loads through Fresh, which may show the store dialog again and reloads the
        /// catalog for the parked list's store.
        /// </summary>
        private void btnRecallLayAway_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new LayAwayDialog(_rep, LayawaySource.OrderBook);
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    var stk = diag.LayAway;
                    _layawayId = stk.LayAwayId;
                    Fresh(stk.JsonData);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Parks the current list under a label typed in the text dialog, storing its JSON form and
        /// its gross amount.
        /// </summary>
        private void btnLayAway_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!Supply.Items.Any())
                    throw new InvalidOperationException("Please add some products");

                var diag = new TextDialog(false);
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    // LayAwayId carries the id of the recalled parked list, or 0 for a list that
                    // was not recalled.
                    _rep.Save(new LayAway
                    {
                        LayAwayId = _layawayId,
                        StaffId = App.CurrentUser.UserId,
                        EnteredOn = Shared.Now,
                        Source = LayawaySource.OrderBook,
                        ProfileId = App.PriceProfileId,
                        Tag = Shared.GenerateLayAwayTag(),
                        Amount = Supply.Gross,
                        Label = diag.Text,
                        JsonData = Shared.ObjectToString(Supply.SimpleSupply)
                    });

                    App.Alert("Items successfully saved to cache");
                    // After parking, the screen starts a new empty list not tied to any parked list.
                    _layawayId = 0;
                    // After parking, the screen starts a new empty list that is not tied to any
                    // parked list.
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #region Item Methods

        /// <summary>
        /// Reloads the catalog for the current store; when the search box is not empty the filter
        /// runs again, so the visible rows stay filtered. Errors here are swallowed without an
        /// alert.
        /// </summary>
        private void RefreshProducts()
        {
            try
            {
                Products = _rep.GetStoreStocks(_storeId, _departments.ToArray());
                if (txtQ.Text != "")
                    txtQ_KeyUp(this, null);
                else
                    Models = Products;
                lst.Focus();
            }
            catch { }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshProducts();
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // A row matches on an exact code, or when its tags contain the search text
                // ignoring case. Example: "cola" matches tags "Coca-Cola 50cl", but a code must
                // match in full.
                Models = Products.ToList().Where(x => x.Code == txtQ.Text || x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            txtQ.Text = "";
            Models = Products;
        }

        private void lmCreate_Click(object sender, RoutedEventArgs e)
        {
            CreateProduct();
        }

        /// <summary>
        /// Opens the new-product dialog with any scanned barcode as its code, then reloads the
        /// catalog and selects the new product by description. When no description matches, First
        /// throws and the failure is reported as "could not be added".
        /// </summary>
        private void CreateProduct()
        {
            try
            {
                var diag = new ProductDialog(_productrep) { txtCode = { Text = _barcode } };
                diag.ShowDialog();
                if (diag.DialogResult.Value)
                {
                    txtQ.Text = "";
                    RefreshProducts();
                    lstProducts.SelectedIndex = -1;
                    var model = Products.First(x => x.Description == diag.Description);
                    lstProducts.SelectedItem = model;
                    lstProducts.ScrollIntoView(model);
                }
            }
            catch (Exception ex)
            {
                App.Alert("Product could not be added, " + ex.Message);
            }
        }

        /// <summary>
        /// Edits the selected catalog product and reloads the catalog after a confirmed save.
        /// </summary>
        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstProducts.SelectedIndex >= 0)
                {
                    var diag = new ProductDialog(_productrep, _productrep.GetProduct(((StoreStockListItem)lstProducts.SelectedItem).ProductId));
                    diag.ShowDialog();
                    if (diag.DialogResult.Value)
                    {
                        RefreshProducts();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be updated, " + ex.Message);
            }
        }

        private void lmProductDetails_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstProducts.SelectedIndex >= 0)
                {
                    var diag = new ProductDetailsDialog(_productrep, ((StoreStockListItem)lstProducts.SelectedItem).ProductId);
                    diag.ShowDialog();
                    // The details dialog reports changes through IsDirty, and Refresh then empties
                    // the current list and clears the search.
                    if (diag.IsDirty)
                        Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Reopens the item dialog for the selected list row by selecting its catalog row and
        /// reusing lmAdd_Click, which finds the existing SupplyItem for that product.
        /// </summary>
        private void lmUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    lstProducts.SelectedIndex = -1;
                    var itm = (SupplyItem)lst.SelectedItem;
                    var model = Products.First(x => x.ProductId == itm.ProductId);
                    lstProducts.SelectedItem = model;
                    lstProducts.ScrollIntoView(model);
                    lmAdd_Click(sender, e);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmLinkUniversal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstProducts.SelectedIndex >= 0)
                {
                    var diag = new ProductLinkDialog(_productrep, _productrep.GetProductView(((StoreStockListItem)lstProducts.SelectedItem).ProductId));
                    diag.ShowDialog();
                    if (diag.DialogResult.GetValueOrDefault())
                    {
                        // A confirmed link also resets the list through Refresh.
                        Refresh();
                    }
                }
                else
                {
                    App.Alert("Please select a product to link.");
                }
            }
            catch (Exception ex)
            {
                App.Alert("Failed to open product link dialog: " + ex.Message);
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // After confirmation, the row is removed by product id and Supply is reassigned so
                // the cart copy is saved too.
                if (lst.SelectedIndex >= 0)
                {
                    var itm = (SupplyItem)lst.SelectedItem;
                    if (App.Alert("Are you sure you want to remove the \n" + itm.Description + " \nfrom the list?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        var model = Supply;
                        model.RemoveItem(itm.ProductId);
                        Supply = model;
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstProducts.SelectedIndex >= 0)
                {
                    AddItem((StoreStockListItem)lstProducts.SelectedItem);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Used by the add command and by barcode scans. A product already in the list is edited in
        /// place; otherwise a new row is built with quantity 0 and the next Index.
        /// </summary>
        private void AddItem(StoreStockListItem pr)
        {
            // A zero selling price only triggers a warning, and the item can still be added.
            if (pr.Price == 0)
            {
                App.Alert("Please note that the selected product has no selling price");
            }
            SupplyItem itm;
            if (Supply.Items.Any(x => x.ProductId == pr.ProductId))
            {
                itm = Supply.Items.First(x => x.ProductId == pr.ProductId);
            }
            else
            {
                itm = new SupplyItem
                {
                    Quantity = 0,
                    NewCost = pr.CostPrice,
                    ProductId = pr.ProductId,
                    Description = pr.Description,
                    CurrentPrice = pr.Price,
                    LastCost = pr.CostPrice,
                    ExistingStock = (double)pr.Quantity,
                    AllowFractions = pr.AllowFractions,
                    Index = Supply.Items.Count() + 1
                };

                // Store transfer lines are built only when another store exists, and the target
                // store and negative store ids are left out.
                if (Stores.Count > 1)
                {
                    itm.StoreTransfers.AddRange(_rep.GetProductStockInStores(pr.ProductId, _hasAccessToControlledStore).Where(x => x.StoreId != _storeId && x.StoreId >= 0).Select(x => new MoveItem
                    {
                        Quantity = 0,
                        StoreId = x.StoreId,
                        Description = pr.Description,
                        StoreDescription = x.Store,
                        Price = pr.CostPrice,
                        ProductId = pr.ProductId,
                        ExistingStock = x.Quantity
                    }));
                }

                // Outlet transfer lines cover each outlet returned for the product except the
                // current one, and carry its daily rate into the item dialog.
                if (Outlets.Any())
                {
                    itm.OutletTransfers.AddRange(_rep.GetProductStockInOutlets(pr.ProductId).Where(x=> x.OutletId != App.Config.OutletId).Select(x => new TransferItem
                    {
                        Quantity = 0,
                        OutletId = x.OutletId,
                        Description = pr.Description,
                        OutletDescription = x.Outlet,
                        Price = pr.CostPrice,
                        ProductId = pr.ProductId,
                        ExistingStock = x.Quantity,
                        DailyRate = x.DailyRate
                    }));
                }
            }

            var diag = new PostingItemDialog(_rep, _productrep, _transferToStores, _transferToOutlets, itm);
            diag.ShowDialog();
            // On confirmation the dialog's item goes to AddItem and Supply is reassigned so the
            // cart is saved. The catalog row then takes the price set in the dialog, so later
            // additions see it.
            if (diag.DialogResult.Value)
            {
                var supp = Supply;
                supp.AddItem(diag.Item);
                Supply = supp;
                pr.Price = diag.Item.CurrentPrice;
            }
        }
        #endregion

        /// <summary>
        /// Empties the list but keeps _orderId and _layawayId, whereas Refresh also resets the
        /// order id.
        /// </summary>
        private void lmClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Supply = new Supply(_storeId, App.CurrentUser, Shared.Now);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Posting runs in this order: validate, confirm, collect invoice details, save the supply,
        /// delete the recalled order and parked lists, run store transfers, run outlet transfers,
        /// then show a summary and reset.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var issues = new List<string>();

                // Nothing is posted while any item has a quantity or new cost of zero or below.
                // Example: one row with quantity 5 and cost 0 blocks the whole list.
                if (!Supply.Items.Any()) issues.Add("Please add at-least one item to the list");
                else if (Supply.Items.Any(x => x.Quantity <= 0) || Supply.Items.Any(x => x.NewCost <= 0)) issues.Add("Please check through the items to make sure none has a quantity / cost price of zero");

                if (issues.Any())
                    throw new InvalidOperationException(string.Join(Environment.NewLine, issues));

                Shared.CheckDateTime();

                if (App.Alert("Have you checked to make sure that the \nquantity of products selected are correct?", MessageBoxButton.YesNo) == MessageBoxResult.No)
                    return;

                var messages = new StringBuilder("The operation was successful, here's the details:");

                var diag = new AddStocksDialog(_rep, Supply);
                diag.ShowDialog();
                // Cancelling the invoice dialog stops before anything is saved.
                if (!diag.DialogResult.Value) return;
                var stkItm = Supply;

                stkItm.Supplier = diag.Supplier;
                stkItm.StoreId = _storeId;
                stkItm.InvoiceNo = diag.InvoiceNo;
                stkItm.AmountPaid = diag.AmountPaid;
                stkItm.PercentDiscount = diag.PercentDiscount;
                stkItm.ReceiverId = diag.ReceiverId;
                stkItm.Date = diag.Date;

                // A payment record is attached only when some amount was paid.
                if (stkItm.AmountPaid > 0)
                    stkItm.Payment = diag.Payment;
                
                string invNo;
                // The supply is saved first, and the invNo returned by the repository is used in
                // the summary and the confirm dialog.
                _rep.Save(stkItm, (PriceModels)App.Config.PriceModel, App.CurrentUser, App.CurrentPOS, App.Config.OutletId, out invNo);
                messages.AppendLine(" - Stocks were successfully posted to " + Store.Name + " on Invoice: #" + invNo);

                //clear cache
                try
                {
                    // Cleanup failures are ignored because the stock has already been posted at
                    // this point.
                    if (_orderId > 0)
                    {
                        _rep.DeleteOrder(_orderId);
                        _orderId = 0;
                    }

                    if (_layawayId > 0) { _rep.DeleteLayAway(_layawayId); _layawayId = 0; }
                    if (Supply.LayAwayId > 0) { _rep.DeleteLayAway(Supply.LayAwayId); }
                }
                catch { }

                var movementIds = new List<int>();
                var transferIds = new List<int>();

                // Store transfers run only while still allowed and when some item has a transfer
                // line. Each destination is sent separately, so a failing destination is alerted
                // and the others still go.
                if (AllowStoreTransfer && stkItm.Items.Any(x => x.StoreTransfers.Any()))
                {
                    foreach (var trnf in stkItm.StoreTransfers)
                    {
                        try
                        {
                            Movement mvmt;
                            _rep.MoveProducts(Store, trnf.ToStore, trnf.Items, App.Config.AutoReceive, false, App.CurrentUser, out mvmt);
                            messages.AppendLine(" - Selected items were successfully transferred to " + trnf.ToStore.Name + " on " + mvmt?.MovementNo);

                            // A null movement is recorded as id 0.
                            movementIds.Add(mvmt?.MoveId ?? 0);
                        }
                        catch (Exception ex)
                        {
                            App.Alert("\nSelected items could not be transferred to " + trnf.ToStore.Name + " because " + ex.Message);
                        }
                    }
                }

                // Outlet transfers run only when some item has an outlet quantity above 0.
                if (AllowOutletTransfer && stkItm.Items.Any(x => x.OutletTransfers.Exists(o => o.Quantity > 0)))
                {
                    try
                    {
                        foreach (var trnf in stkItm.OutletTransfers)
                        {
                            // Before sending, each transfer gets StoreTypeId 0, and its Outlet is
                            // replaced by the matching entry loaded in Outlets.
                            trnf.StoreTypeId = 0;
                            trnf.Outlet = Outlets.First(x => x.OutletId == trnf.Outlet.OutletId);

                            if (App.Config.TransferMarkup > 0)
                            {
                                foreach (var itm in trnf.Items)
                                {
                                    // Markup is a percentage added to each item price. Example:
                                    // price 200 with TransferMarkup 5 becomes 200 + 200 × 5 / 100
                                    // = 210.
                                    itm.Price = itm.Price + (itm.Price * App.Config.TransferMarkup / 100);
                                }
                            }
                        }
                        
                        List<Entities.OutletTransfer> transfers;
                        _rep.TransferToOutlet(Store, stkItm.OutletTransfers.ToList(), App.CurrentUser, App.CurrentPOS, out transfers);
                        foreach (var trnf in transfers)
                        {
                            messages.AppendLine(" - Selected items were successfully transferred to " + trnf.Outlet.Description + " on " + trnf.TransferNo);
                            transferIds.Add(trnf.TransferId);
                        }
                    }
                    catch (TransferCouldNotBeSentException ex)
                    {
                        // TransferCouldNotBeSentException still carries the transfers that were
                        // created, so they are listed in the summary after the alert.
                        App.Alert(ex.Message);
                        foreach (var trnf in ex.Transfers)
                        {
                            messages.AppendLine(" - Selected items were successfully transferred to " + trnf.Outlet.Description + " on " + trnf.TransferNo);
                            transferIds.Add(trnf.TransferId);
                        }
                    }
                    catch (Exception ex)
                    {
                        App.Alert("\nSelected items could not be transferred to outlets because " + ex.Message);
                    }
                }

                // The confirm dialog gets each product's last cost keyed by product id, along with
                // the invoice, movement and transfer ids collected above; Refresh then starts a
                // new empty list.
                new PostingConfirmDialog(messages.ToString(), stkItm.Items.ToDictionary(x => x.ProductId, x => x.LastCost), invNo, movementIds, transferIds).ShowDialog();
                Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Fixed offsets leave room for the surrounding controls. Example: an ActualHeight of
            // 600 gives 455 and 415, and any height under 145 clamps to 0.
            lst.Height = Math.Max(0, ActualHeight - 145);
            lstProducts.Height = Math.Max(0, ActualHeight - 185);
        }

        private void lmRestart_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {
            try
            {
                _orderId = 0;

                Supply = new Supply(_storeId, App.CurrentUser, Shared.Now);
                txtQ.Text = "";
                Models = Products;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ModernDialog_KeyDown(object sender, KeyEventArgs e)
        {
            // Return pressed in the search box is marked handled, so it goes no further than this
            // handler.
            if (e.Key.ToString().ToLower() == "return" && txtQ.IsFocused)
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Builds a barcode from key names between Return presses. Each key restarts the 100 ms
        /// timer, so only fast scanner input lasts long enough to be used.
        /// </summary>
        private void this_KeyUp(object sender, KeyEventArgs e)
        {
            _barcodeTimer.Stop();
            // Digit keys are named D0 to D9, so removing "D" turns keys D1, D2, D3 into "123"; any
            // other key name is appended with its D letters removed.
            if (e.Key.ToString().ToLower() == "return" && !string.IsNullOrEmpty(_barcode))
            {
                // An exact Code match goes through AddItem, while no match opens the new-product
                // dialog with the buffer as its code.
                var result = Products.Where(x => x.Code == _barcode).ToList();
                if (result.Count() > 0)
                {
                    lst.SelectedIndex = -1;

                    AddItem(result.First());
                    e.Handled = true;

                    _barcode = string.Empty;
                    lst.Focus();
                }
                else
                {
                    CreateProduct();
                }
            }
            else _barcode += e.Key.ToString().Replace("D", string.Empty);
            _barcodeTimer.Start();
        }

        /// <summary>
        /// Fires only after a 100 ms pause in keys, which drops a partial barcode typed by hand.
        /// </summary>
        private void BarcodeTimer_Tick(object sender, EventArgs e)
        {
            _barcode = "";
            _barcodeTimer.Stop();
        }
    }
}
