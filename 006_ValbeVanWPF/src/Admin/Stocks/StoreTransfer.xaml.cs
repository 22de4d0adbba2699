/*
 * Lets a user build a list of products to move between two stores, one chosen in each of two combo
 * boxes, each with its own stock list, and then submit it as one transfer. Choosing a store loads
 * its stock into the side list, and moving a product adds a line to the shared Move model shown in
 * lstSel. The model's Direction records which side is the source: Store means left to right and
 * Unit means right to left. Changing source or destination while lines exist asks to clear them.
 * Submitting saves the movement through the repository, can raise a presale invoice and print, and
 * then resets both sides. An unsaved model is kept on App.Move when the control unloads and
 * restored on the next load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ValbeVan.Repository;
using ValbeVan.Entities;
using ValbeVan.Data;
using System.Windows.Input;
using ValbeVan.Common.Enums;
using System.Windows.Controls;
using System.Windows.Threading;
using ValbeVan.Common;
using System.Windows.Data;
using ValbeVan.WPF.Dialogs;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for StoreTransfer.xaml
    /// </summary>
    public partial class StoreTransfer : UserControl
    {
        /// <summary>
        /// Characters typed since the last pause, built up by this_KeyUp so that fast input from a
        /// barcode scanner can be matched against product codes when Enter arrives.
        /// </summary>
        String barcode;
        /// <summary>
        /// Clears the barcode buffer once 100 ms pass with no key release, so slow manual typing
        /// does not build up into a code.
        /// </summary>
        private DispatcherTimer BarcodeTimer;
        /// <summary>
        /// True only when lines were filled from a scanned import or from store requests, and
        /// passed to MoveProducts on submit; every path that replaces the model with a new Move
        /// sets it back to false.
        /// </summary>
        private bool _clearRequestAfter;
        private readonly Repository.Stocks _rep = new Repository.Stocks();
        /// <summary>
        /// Backing field for Model; it is only replaced through the Model setter so that the
        /// selection list is rebound each time.
        /// </summary>
        private Move _move;
        /// <summary>
        /// Unfiltered stock last loaded for the left store; LeftStocks_ applies the quantity filter
        /// on read.
        /// </summary>
        List<StoreStockListItem> _leftStocks;
        List<StoreStockListItem> _rightStocks;

        /// <summary>
        /// When true, only stock lines with a quantity above zero are offered on the left side.
        /// </summary>
        protected bool withStock1 = false;
        protected bool withStock2 = false;

        /// <summary>
        /// Department ids passed to every stock query; they stay empty unless at least one
        /// configured default id is above zero, in which case all configured ids are copied,
        /// including any zeros.
        /// </summary>
        readonly List<int> _departments=new List<int>();

        public StoreTransfer()
        {
            InitializeComponent();
            // Example: defaults of {0, 0} leave the list empty, while {0, 4} copy both values.
            if (App.Config.DefaultDepartmentIds.Any(x=>x>0))
            {
                _departments.AddRange(App.Config.DefaultDepartmentIds);
            }
        }

        /// <summary>
        /// Setting the model rebinds lstSel and rewrites the product count. Callers that change
        /// Items in place reassign the same object here so the list and count are refreshed.
        /// </summary>
        protected Move Model
        {
            get
            {
                return _move;
            }
            set
            {
                _move = value;
                // Clearing ItemsSource first forces the list to rebind even when the same Move is
                // assigned again.
                lstSel.ItemsSource = null;
                lstSel.ItemsSource=value.Items;
                CollectionViewSource.GetDefaultView(lstSel.ItemsSource).Refresh();
                txCount.Text = string.Format("No of Products: {0}", value.Items.Count());
            }
        }
        /// <summary>
        /// Gives each combo its own copy of the stores, sorted by name in descending order, so both
        /// can hold a different selection. Assigning them selects a store in each combo, which
        /// raises the selection handlers and loads stock.
        /// </summary>
        protected List<Store> Stores
        {
            set
            {
                this.Stores1 = value.OrderByDescending(x => x.Name).ToList();
                this.Stores2 = value.OrderByDescending(x => x.Name).ToList();
            }
        }
        /// <summary>
        /// Restores the source store last used on this screen, stored as
        /// App.LastStoreTransferFromStore, if it is in the list; otherwise the first store is
        /// selected.
        /// </summary>
        protected List<Store> Stores1
        {
            get { return (List<Store>)cmbLeft.ItemsSource; }
            set
            {
                cmbLeft.ItemsSource = null;
                cmbLeft.ItemsSource = value;
                CollectionViewSource.GetDefaultView(cmbLeft.ItemsSource).Refresh();
                if (value.Any(x => x.StoreId == App.LastStoreTransferFromStore))
                {
                    this.cmbLeft.SelectedItem =
                        ((List<Store>)cmbLeft.ItemsSource).First(x => x.StoreId == App.LastStoreTransferFromStore);
                }
                else
                {
                    this.cmbLeft.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Restores the destination store last used, stored as App.LastStoreTransferToStore, or
        /// falls back to the first store.
        /// </summary>
        protected List<Store> Stores2
        {
            get { return (List<Store>)cmbRight.ItemsSource; }
            set
            {
                cmbRight.ItemsSource = null;
                cmbRight.ItemsSource = value;
                CollectionViewSource.GetDefaultView(cmbRight.ItemsSource).Refresh();
                if (value.Any(x => x.StoreId == App.LastStoreTransferToStore))
                {
                    this.cmbRight.SelectedItem =((List<Store>)cmbRight.ItemsSource).First(x => x.StoreId == App.LastStoreTransferToStore);
                }
                else
                {
                    this.cmbRight.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Cached left stock as the current filter sees it. With WithStock1 on, only lines with
        /// Quantity &gt; 0 are returned: for example quantities 5, 0 and -2 give only the line with
        /// 5.
        /// </summary>
        protected List<StoreStockListItem> LeftStocks_
        {
            get
            {
                return WithStock1?_leftStocks.Where(x => x.Quantity>0).ToList() : _leftStocks;
            }
            set
            {
                _leftStocks = value;
            }
        }
        /// <summary>
        /// The list actually bound to lstLeft, always sorted by Description; the search box and the
        /// filter both assign through here.
        /// </summary>
        protected List<StoreStockListItem> LeftStocks
        {
            get
            {
                return (List<StoreStockListItem>)lstLeft.ItemsSource;
            }
            set
            {
                lstLeft.ItemsSource = null;
                lstLeft.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lstLeft.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Right-side counterpart of LeftStocks_, filtered by WithStock2.
        /// </summary>
        protected List<StoreStockListItem> RightStocks_
        {
            get
            {
                return WithStock2 ? _rightStocks.Where(x => x.Quantity > 0).ToList() : _rightStocks;
            }
            set
            {
                _rightStocks = value;
            }
        }
        /// <summary>
        /// List bound to lstRight, sorted by Description.
        /// </summary>
        protected List<StoreStockListItem> RightStocks
        {
            get
            {
                return (List<StoreStockListItem>)lstRight.ItemsSource; 
            }
            set
            {
                lstRight.ItemsSource = null;
                lstRight.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lstRight.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// The menu header names the action the next click performs, so it reads "Show All" while
        /// the filter is on.
        /// </summary>
        protected bool WithStock1
        {
            get { return withStock1; }
            set
            {
                withStock1 = value;
                lmFilterQty1.Header = value ? "Show All" : "Quantity Only";
            }
        }
        protected bool WithStock2
        {
            get { return withStock2; }
            set
            {
                withStock2 = value;
                lmFilterQty2.Header = value ? "Show All" : "Quantity Only";
            }
        }

        #region event handlers
        /// <summary>
        /// Runs when the control loads. Model must be set before Stores, because assigning the
        /// stores raises the combo selection handlers, and those read Model.FromStore.
        /// </summary>
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reloads the current user so role checks below use the latest roles.
                App.CurrentUser=Shared.GetUser(App.CurrentUser.Username);
                // Only these roles get the right-hand menu and double-click moves from right to
                // left.
                if (App.CurrentUser.HasRole(Roles.Administrator) || App.CurrentUser.HasRole(Roles.ChiefStoreController) || App.CurrentUser.HasRole(Roles.StoreController))
                {
                    this.lst2Menu.Visibility = Visibility.Visible;
                    this.lstRight.MouseDoubleClick += lmMoveRight_Click;
                }
                Model = new Move();
                this.Stores = _rep.GetStores(App.CurrentUser);
                //BarcodeTimer
                BarcodeTimer = new DispatcherTimer();
                BarcodeTimer.Tick += BarcodeTimer_Tick;
                // interval 100 milliseconds
                BarcodeTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);

                // Restores the lines left unsaved when the control last unloaded. Items are copied
                // into the new model, and the combos are pointed at the saved stores according to
                // direction, because for a Unit move the source is on the right.
                if (App.Move!=null)
                {
                    var move=Model;
                    move.Direction = App.Move.Direction;
                    foreach (var item in App.Move.Items)
                    {
                        move.Items.Add(item);
                    }
                    move.FromStore = App.Move.FromStore;
                    move.ToStore = App.Move.ToStore;
                    cmbLeft.SelectedItem=Model.Direction == Movements.Store
                        ? move.FromStore
                        : move.ToStore;
                    cmbRight.SelectedItem = Model.Direction == Movements.Store
                        ? move.ToStore
                        : move.FromStore;
                    Model = move;
                    // Cleared so the saved lines are restored only once.
                    App.Move = null;
                }

                if (App.OrderId>0)
                {
                    LoadOrder(App.OrderId);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void LoadOrder(int orderId)
        {
            
        }
        #endregion event handlers

        /// <summary>
        /// Loads stock for the newly chosen left store. If both stores are already set on the
        /// model, Redirect may ask to clear the selected lines. If the user declines, the combo is
        /// set back to the previous store, which raises this handler again, and the load is
        /// skipped.
        /// </summary>
        private void cmbLeft_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cmbLeft.SelectedIndex>=0)
                {
                    if (cmbLeft.SelectedIndex >= 0 && cmbRight.SelectedIndex >= 0 && Model.FromStore != null && Model.ToStore != null)
                    {
                        // The left combo is the source for a Store move and the destination for a
                        // Unit move, so the arguments to Redirect are swapped to match.
                        if(!(Model.Direction == Movements.Store
                            ? Redirect((Store) cmbLeft.SelectedItem, (Store) cmbRight.SelectedItem)
                            : Redirect((Store) cmbRight.SelectedItem, (Store) cmbLeft.SelectedItem)))
                        {
                            cmbLeft.SelectedItem = Model.Direction == Movements.Store ? Model.FromStore : Model.ToStore;
                            return;
                        }
                    }
                    // The chosen left store is recorded and reused the next time this screen
                    // opens.
                    Model.FromStore = (Store)cmbLeft.SelectedItem;
                    App.LastStoreTransferFromStore = Model.FromStore.StoreId;
                    // Reloads the cache and rebinds through LeftStocks_, so the quantity filter
                    // still applies but any search text no longer does.
                    this._leftStocks = _rep.GetStoreStocks(Model.FromStore.StoreId, _departments.ToArray());
                    LeftStocks = LeftStocks_;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// Works like the left handler for the destination combo: it confirms through Redirect,
        /// puts back the earlier store if the user declines, remembers the choice and reloads
        /// right-side stock.
        /// </summary>
        private void cmbRight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cmbRight.SelectedIndex >= 0)
                {
                    var to = (Store)cmbRight.SelectedItem;
                    if (cmbLeft.SelectedIndex >= 0 && cmbRight.SelectedIndex >= 0 && Model.FromStore != null && Model.ToStore != null)
                    {
                        if(!(Model.Direction == Movements.Store ? 
                                Redirect((Store)cmbLeft.SelectedItem, to) : 
                                Redirect(to, (Store)cmbLeft.SelectedItem)))
                        {
                            cmbRight.SelectedItem = Model.Direction == Movements.Store ? Model.ToStore : Model.FromStore;
                            return;
                        }
                    }
                    App.LastStoreTransferToStore=to.StoreId;
                    this._rightStocks = _rep.GetStoreStocks(to.StoreId, _departments.ToArray());
                    RightStocks = RightStocks_;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Returns false only when the pair of stores differs from the model's pair, lines already
        /// exist and the user declines to clear them. When the user accepts, the model is replaced
        /// with an empty one for the new pair. If no lines exist, or the pair is unchanged, it
        /// returns true with the model untouched.
        /// </summary>
        private bool Redirect(Store from, Store to)
        {
            // Either store changing counts as a new direction; for example, keeping the source but
            // choosing a new destination still asks.
            if (from.StoreId!=Model.FromStore.StoreId || to.StoreId!=Model.ToStore.StoreId)
            {
                if (Model.Items.Any())
                {
                    if (App.Alert(
                            "Are you sure you'd like change the direction of stock movement" + Environment.NewLine +
                            "this action will clear the selected products",
                                          MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        var model = new Move();
                        model.FromStore = from;
                        model.ToStore = to;
                        Model = model;
                        _clearRequestAfter = false;
                        txHead.Text = string.Format("{0} to {1}", from, to);
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Filters the left list on every key release by a case-insensitive substring match on
        /// Tags, applied to the list the quantity filter returns. For example "bolt" matches tags
        /// "Steel BOLTS".
        /// </summary>
        private void txtQLeft_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                LeftStocks = LeftStocks_.Where(x => x.Tags.ToLower().Contains(this.txtQ1.Text.ToLower())).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// Reloads the left store's stock from the repository; it needs a store selected in the
        /// left combo, otherwise the cast gives null and the access throws.
        /// </summary>
        private void lmRefreshLeft_Click(object sender, RoutedEventArgs e)
        {
            this._leftStocks = _rep.GetStoreStocks(((Store)cmbLeft.SelectedItem).StoreId, _departments.ToArray());
            LeftStocks = LeftStocks_;
            lstLeft.Focus();
        }
        /// <summary>
        /// Case-insensitive Tags search for the right list, on top of the right-side quantity
        /// filter.
        /// </summary>
        private void txtQRight_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                RightStocks = RightStocks_.Where(x => x.Tags.ToLower().Contains(this.txtQ2.Text.ToLower())).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// Reloads the right store's stock; a store must be selected in the right combo.
        /// </summary>
        private void lmRefreshRight_Click(object sender, RoutedEventArgs e)
        {
            this._rightStocks = _rep.GetStoreStocks(((Store)cmbRight.SelectedItem).StoreId, _departments.ToArray());
            RightStocks = RightStocks_;
            lstRight.Focus();
        }

        /// <summary>
        /// Moves the selected left product from the left store to the right store as a Store move.
        /// With no quantity given, MoveStocks asks for one in a dialog.
        /// </summary>
        private void lmMoveLeft_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstLeft.SelectedIndex>=0)
                {
                    if (cmbLeft.SelectedIndex < 0)
                    {
                        throw new InvalidOperationException("please select the store from which product will be moved");
                    }
                    if (cmbRight.SelectedIndex < 0)
                    {
                        throw new InvalidOperationException("please select the store to which product will be moved");
                    }
                    MoveStocks((Store)cmbLeft.SelectedItem, ((Store)cmbRight.SelectedItem), (StoreStockListItem)lstLeft.SelectedItem, Movements.Store);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Replaces the selection with every left product that has positive stock, each at its full
        /// quantity. MoveStocks reports errors itself, so one failing product shows an alert and
        /// the loop goes on to the next.
        /// </summary>
        private void lmMoveAllLeft_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Model = new Move();
                _clearRequestAfter = false;
                // The list is copied before the loop, so the cached stock list is not read again
                // while the model changes.
                foreach(var stock in LeftStocks_.Where(x => x.Quantity>0).ToList())
                {
                    MoveStocks((Store)cmbLeft.SelectedItem, ((Store)cmbRight.SelectedItem), stock, Movements.Store, stock.Quantity);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Moves the selected right product into the left store as a Unit move; the right store is
        /// the source. It is also wired to double-click on lstRight for the permitted roles.
        /// </summary>
        private void lmMoveRight_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstRight.SelectedIndex >= 0)
                {
                    if (cmbRight.SelectedIndex < 0)
                    {
                        throw new InvalidOperationException("please select the store from which product will be moved");
                    }
                    if (cmbLeft.SelectedIndex < 0)
                    {
                        throw new InvalidOperationException("please select the store to which product will be moved");
                    }
                    MoveStocks((Store)cmbRight.SelectedItem, (Store)cmbLeft.SelectedItem, (StoreStockListItem)lstRight.SelectedItem, Movements.Unit);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// Mirror of the left move-all: every right product with positive stock is added at its
        /// full quantity as a Unit move.
        /// </summary>
        private void lmMoveAllRight_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Model = new Move();
                _clearRequestAfter = false;
                foreach (var stock in RightStocks_.Where(x => x.Quantity > 0).ToList())
                {
                    MoveStocks((Store)cmbRight.SelectedItem, (Store)cmbLeft.SelectedItem, stock, Movements.Unit, stock.Quantity);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Adds one product to the move, or updates its line. A qty above zero adds a new line at
        /// once and does not merge with a line already there for the same product. A qty of zero
        /// opens MovementDialog to ask for the quantity. All errors are caught and shown here, so
        /// callers never see an exception from this method.
        /// </summary>
        private void MoveStocks(Store from, Store to, StoreStockListItem product, Movements direction, double qty=0)
        {
            try
            {
                if (product.Quantity <= 0)
                {
                    throw new InvalidOperationException("There isn't enough quantity of " + product.Description + " to go round");
                }
                // The model holds one direction only; switching it while lines exist requires
                // confirmation and starts an empty model.
                if (direction != Model.Direction && Model.Items.Any())
                {
                    if (App.Alert("Are you sure you'd like change the direction of stock movement" + Environment.NewLine + 
                        "this action will clear the selected products", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        Model = new Move();
                        _clearRequestAfter = false;
                    }
                    else
                    {
                        return;
                    }
                }
                // Moving from a store that allows sales into one that does not is refused unless
                // the user holds one of the three store roles.
                if (from.AllowSales && !to.AllowSales && !(App.CurrentUser.HasRole(Roles.Administrator) || App.CurrentUser.HasRole(Roles.ChiefStoreController) ||
                    App.CurrentUser.HasRole(Roles.StoreController)))
                {
                    throw new InvalidOperationException("You don't have the priviledge to transfer items from shop to warehouse");
                }
                // Direction and both stores are written to the model on every call, so the last
                // move decides where the whole selection goes on submit.
                Model.Direction = direction;
                Model.FromStore = from;
                Model.ToStore = to;
                txHead.Text = string.Format("{0} to {1}", from, to);
                var move=Model;
                if (from.StoreId==to.StoreId)
                {
                    throw new InvalidOperationException("Movement not possible between same stores");
                }
                if (qty > 0)
                {
                    move.Items.Add(new MoveItem()
                    {
                        Description = product.Description,
                        ProductId = product.ProductId,
                        Department = product.Department,
                        DepartmentId = product.DepartmentId,
                        Quantity = qty,
                        Price = product.Price
                    });
                    Model = move;
                }
                else
                {
                    var view=new MovementDialog(_rep.GetProduct(product.ProductId))
                    {
                        Title = string.Format("{0} to {1}", from.Name, to.Name),
                        Product = product
                    };
                    view.Heading.Text = string.Format("Move {2} from {0} to {1}", from.Name, to.Name, product.Description);
                    view.Desc.Text =
                        string.Format(
                            "You are about move quantities of {0} from {1} to {2}, please enter the desired quantity in the space provided below.",
                            product.Description, from.Name, to.Name);
                    view.txtProduct.Text = product.Description;
                    view.txtCurrentQty.Text = product.Quantity.ToString();
                    // Pre-fills the dialog with the quantity already chosen for this product, so
                    // editing it changes the amount instead of adding a second line.
                    if (move.Items.Any(x => x.ProductId == product.ProductId))
                    {
                        view.txtQuantity.Quantity =
                            move.Items.First(x => x.ProductId == product.ProductId).Quantity;
                    }
                    view.txtQuantity.Focus();
                    view.txtQuantity.SelectAll();
                    view.ShowDialog();
                    // On confirmation the dialog quantity replaces any earlier quantity rather
                    // than being added to it; only this path copies Unit onto a new line.
                    if (view.DialogResult.Value)
                    {
                        if (move.Items.Any(x => x.ProductId == product.ProductId))
                        {
                            move.Items.First(x => x.ProductId == product.ProductId).Quantity = view.Quantity;
                        }
                        else
                        {
                            move.Items.Add(new MoveItem()
                            {
                                Description = product.Description,
                                ProductId = product.ProductId,
                                Department = product.Department,
                                DepartmentId = product.DepartmentId,
                                Quantity = view.Quantity,
                                Price = product.Price,
                                Unit = product.Unit
                            });
                        }
                        Model = move;
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Fills the selection from a scan import into the left store's stock. Each imported line
        /// is checked against the quantity shown in the left list. Lines that exceed it are
        /// collected and reported together; for example stock 5 against a request of 8 is refused.
        /// The other lines are added as Store moves.
        /// </summary>
        private void btnImportScan_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var from = (Store) cmbLeft.SelectedItem;
                var to = (Store) cmbRight.SelectedItem;
                if (cmbLeft.SelectedIndex < 0)
                {
                    throw new InvalidOperationException("please select the originating store");
                }
                if (cmbRight.SelectedIndex < 0)
                {
                    throw new InvalidOperationException("please select the destination store");
                }
                
                // The same shop-to-warehouse role check as MoveStocks, done here before the dialog
                // opens.
                if (from.AllowSales && !to.AllowSales && !(App.CurrentUser.HasRole(Roles.Administrator) || App.CurrentUser.HasRole(Roles.ChiefStoreController) ||
                    App.CurrentUser.HasRole(Roles.StoreController)))
                {
                    throw new InvalidOperationException("You don't have the priviledge to transfer items from shop to warehouse");
                }
                // The dialog receives the source store, since the import moves stock out of it.
                var imp = new ImportScanDialog(_rep, from.StoreId, true);
                imp.ShowDialog();
                if (imp.DialogResult.GetValueOrDefault())
                {
                    // Reads the lines the import dialog staged in the repository.
                    var all = _rep.GetTempItemsForStocking();
                    var stocks = (List<StoreStockListItem>)lstLeft.ItemsSource;
                    // Existing lines are dropped by swapping in a new list, while the model's
                    // stores and direction stay as they are.
                    Model.Items = new List<MoveItem>();
                    List<string> failed=new List<string>();
                    foreach (var item in all)
                    {
                        // Looks the product up in the list currently bound to lstLeft. If the
                        // product is not there, First throws and the outer handler shows the
                        // message, keeping the lines already added.
                        var current = stocks.First(x => x.ProductId == item.ProductId);
                        if (current.Quantity < item.Quantity)
                        {
                            failed.Add(current.Description);
                        }
                        else
                        {
                            this.MoveStocks(from, to, current, Movements.Store, item.Quantity);
                        }
                    }
                    if (failed.Any())
                    {
                        App.Alert(
                            $"These items could not be added for transfer\nbecause of insufficient stock:\n\n- {string.Join("\n- ", failed)}");
                    }
                    // Marks this selection as import-based for MoveProducts on submit.
                    _clearRequestAfter = true;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Fills the selection from requests the destination store has made to the source store.
        /// Each product is added at the smaller of the requested and available amounts; for example
        /// 10 requested with 3 available adds 3.
        /// </summary>
        private void btnRequests_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var from = (Store)cmbLeft.SelectedItem;
                var to = (Store)cmbRight.SelectedItem;
                // The stores are read before the index checks, so with no selection the casts give
                // null and this line throws first.
                var requests = _rep.GetStoreRequests(from.StoreId, to.StoreId).ToList();
                if (requests.Any())
                {
                    if (cmbLeft.SelectedIndex < 0)
                    {
                        throw new InvalidOperationException("please select the store from which product will be moved");
                    }
                    if (cmbRight.SelectedIndex < 0)
                    {
                        throw new InvalidOperationException("please select the store to which product will be moved");
                    }
                    // Request products are matched against the left list as it is currently shown.
                    var stocks = (List<StoreStockListItem>)lstLeft.ItemsSource;
                    Model.Items = new List<MoveItem>();
                    foreach (var request in requests)
                    {
                        MoveStocks(from, to,
                            stocks.First(x => x.ProductId == request.ProductId),
                            Movements.Store,
                            request.Available > request.Request
                                ? request.Request
                                : request.Available);
                        
                    }
                    // Marks the selection as request-based so MoveProducts receives true on
                    // submit.
                    this._clearRequestAfter = true;
                }
                else
                {
                    throw new InvalidOperationException("The are no requests from " + to.Name + " to " + from.Name);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// Removes the selected line and reassigns the model so the list and count update.
        /// </summary>
        private void lmRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstSel.SelectedIndex >= 0)
                {
                    var move=Model;
                    move.Items.Remove((MoveItem)lstSel.SelectedItem);
                    Model = move;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// Drops all selected lines without reloading stock.
        /// </summary>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Model = new Move();
                this._clearRequestAfter = false;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// Saves the selection as one movement and then offers a sales invoice and a printout. An
        /// empty selection throws instead.
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Model.Items.Any())
                {
                    Movement move=null;

                    // Sending to a store that does not allow sales is always received
                    // automatically. When auto-receive is not already configured, the user must
                    // agree first or nothing is saved.
                    if (!App.Config.AutoReceive && !Model.ToStore.AllowSales && App.Alert(
                            $"The items will be automatically received because you are \n" +
                            $"transferring to {Model.ToStore.Name} where sales is not permitted.\n\n" +
                            $"Do you want to continue?", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        return;

                    // True when configured, or when the destination does not allow sales.
                    bool autoReceive = App.Config.AutoReceive || !Model.ToStore.AllowSales;
                    // Gets back the saved Movement through the out parameter; the invoice and
                    // print steps below read its items.
                    _rep.MoveProducts(Model.FromStore, Model.ToStore, Model.Items,autoReceive,
                        _clearRequestAfter, App.CurrentUser,out move);
                    string logged = "Stocks were successfully transferred\n";
                    // A linked order is marked Truncated once the transfer is saved, then
                    // unlinked.
                    if (App.OrderId > 0)
                    {
                        _rep.UpdateOrder(App.OrderId, OrderStatus.Truncated, App.CurrentUser.Username);
                        App.OrderId = 0;
                    }

                    // When enabled, offers a presale invoice whose lines match the moved products
                    // at their StockValue amounts. It is saved against the configured application
                    // store, not the transfer stores.
                    if (App.Config.AutoSalesFromMove)
                    {
                        if (App.Alert("Would you like to recall the whole of this transfer for sales?",
                                MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            var model = new InvoiceModel
                            {
                                CustomerName = string.Empty,
                                Type = InvoiceTypes.PreSales,
                                ProfileId = App.PriceProfileId
                            };
                            // The customer prompt is optional: if the dialog is cancelled, the
                            // invoice keeps its empty customer name.
                            if (App.Config.CustomerAtPresale)
                            {
                                //lets get the customer details
                                var cust = new Sales.CustomerNameDialog(0);
                                cust.ShowDialog();
                                if (cust.DialogResult.GetValueOrDefault())
                                {
                                    var customer = cust.Customer;
                                    model.CustomerId = customer.Id;
                                    model.CustomerName = customer.Description;
                                }
                            }
                            model.Items.AddRange(
                                move.MovementItems.Select(
                                    x => new InvoiceItemModel {SalesItemId = x.Stock.ProductId, Quantity = x.Stock.StockValue}));
                            _rep.Save(model, App.AppSettings.Store.Id, App.CurrentUser);
                            logged += string.Format("Sales was successfully Logged on {0}\n", model.InvoiceNo);
                        }
                    }

                    var dlg = new Dialogs.PrintSizeDialog(
                            logged +
                            "\nIf you would like to print please make a selection from the list and click Submit.",
                            PrintSize.POS, false);
                        dlg.ShowDialog();
                        if (dlg.DialogResult.GetValueOrDefault() && dlg.PrintSize != PrintSize.None)
                        {
                            // A separate try block, so a print error is reported but the screen
                            // still refreshes after a successful save.
                            try
                            {
                                // Prints only the movement items whose stock belongs to the source
                                // store, sorted by product description, with the quantity taken
                                // from StockOut.
                                Common.Print("MovementDetails", 
                                    move.MovementItems.Where(x=>x.Stock.StoreId==Model.FromStore.StoreId)
                                        .OrderBy(x=>x.Stock.Product.Description)
                                        .Select(x => new ReportData
                                    {
                                        Title = "STOCK MOVEMENT - #" + move.MovementNo,
                                        Code = x.Stock.Product.Code,
                                        Product = x.Stock.Product.Description,
                                        Quantity = x.Stock.StockOut,
                                        FromStore = Model.FromStore.Name,
                                        ToStore = Model.ToStore.Name,
                                        Price = x.Stock.Price,
                                        Gross = x.Stock.Gross,
                                        Date = x.Movement.EnteredOn,
                                        Staff = x.Stock.Staff.FullName,
                                        ReceiptNo = x.Movement.MovementNo,
                                            Filter = string.Format("From {0} to {1} at {2:dd-MMM-yyy HH:mm} by {3}",
                                                        Model.FromStore.Name, Model.ToStore.Name, Shared.Now, App.CurrentUser.Staff.FullName)
                                        }), PrintMode.Print, PrintOrientations.Portrait, dlg.PrintSize);
                            }
                            catch (Exception ex)
                            {
                                App.Alert(ex.Message);
                            }
                    }
                    // Clears the selection and reloads both stock lists so they show the
                    // quantities after the transfer.
                    Refresh();
                }
                else
                {
                    throw new InvalidOperationException("Please select some products");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Starts an empty model and reloads both sides from the repository. Both combos must have
        /// a store selected, otherwise the cast gives null and the call throws.
        /// </summary>
        public void Refresh()
        {
            Model = new Move();
            this._leftStocks = _rep.GetStoreStocks(((Store)cmbLeft.SelectedItem).StoreId, _departments.ToArray());
            LeftStocks = LeftStocks_;
            this._rightStocks = _rep.GetStoreStocks(((Store)cmbRight.SelectedItem).StoreId, _departments.ToArray());
            RightStocks = RightStocks_;
            this._clearRequestAfter = false;
        }

        /// <summary>
        /// Keeps unsaved lines on App.Move so this_Loaded can restore them the next time the
        /// control appears.
        /// </summary>
        private void this_unloaded(object sender, RoutedEventArgs e)
        {
            if (Model.Items.Any())
            {
                App.Move = Model;
            }
        }

        /// <summary>
        /// Gathers key releases into a barcode. On Enter, it looks for the code in the source side
        /// picked by the current direction and opens the quantity dialog for the first match. Enter
        /// with no matching code keeps the buffer, and the timer clears it after 100 ms.
        /// </summary>
        private void this_KeyUp(object sender, KeyEventArgs e)
        {
            BarcodeTimer.Stop();
            // A Store move looks for the code in left stock and a Unit move in right stock; the
            // direction comes from the model, not from which list has focus.
            var stocks = Model.Direction == Movements.Store ? this.LeftStocks_ : this.RightStocks_;
            var listView = Model.Direction == Movements.Store ? lstLeft : lstRight;
            if (e.Key.ToString().ToLower() == "return" && !string.IsNullOrEmpty(barcode))
            {
                var matches = stocks.Where(x => x.Code == barcode);
                if (matches.Any())
                {
                    listView.SelectedIndex = -1;
                    matches.First();
                    if (Model.Direction == Movements.Store)
                    {
                        MoveStocks((Store)cmbLeft.SelectedItem, (Store)cmbRight.SelectedItem,
                            matches.First(), Movements.Store);
                    }
                    else
                    {
                        MoveStocks((Store) cmbRight.SelectedItem, (Store) cmbLeft.SelectedItem,
                            matches.First(), Movements.Unit);
                    }
                    e.Handled = true;
                    barcode = "";
                    listView.Focus();
                }
            }
            else
            {
                // Digit keys are named "D0" to "D9", so removing "D" leaves the digit; for example
                // D4 then D2 adds "42".
                barcode += e.Key.ToString().Replace("D", string.Empty);
            }
            BarcodeTimer.Start();
        }

        
        private void MoveStocksWithBarcode(Store from, Store to, StoreStockListItem product, Movements direction)
        {
            try
            {
                Model.Direction = direction;
                Model.FromStore = from;
                Model.ToStore = to;
                txHead.Text = string.Format("{0} to {1}", from, to);
                var move = Model;
                if (from.StoreId == to.StoreId)
                {
                    throw new InvalidOperationException("Movement not possible between same stores");
                }

                if (move.Items.Any(x => x.ProductId == product.ProductId))
                {
                    move.Items.First(x => x.ProductId == product.ProductId).Quantity += 1;
                }
                else
                {
                    move.Items.Add(new MoveItem()
                    {
                        Description = product.Description,
                        ProductId = product.ProductId,
                        Department = product.Department,
                        DepartmentId = product.DepartmentId,
                        Quantity = 1,
                        Price = product.Price
                    });
                }
                if (move.Items.First(x => x.ProductId == product.ProductId).Quantity > product.Quantity)
                {
                    throw new InvalidOperationException("Quantity cannot be more than " + product.Quantity);
                }
                Model = move;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
       
        /// <summary>
        /// Fires only after 100 ms without a key release, since each key restarts the timer; it
        /// then empties the buffer.
        /// </summary>
        private void BarcodeTimer_Tick(object sender, EventArgs e)
        {
            barcode = "";
            BarcodeTimer.Stop();
        }

        /// <summary>
        /// Turns the left quantity filter on or off and rebinds from the cache. The search box is
        /// cleared because the rebuilt list no longer reflects its text.
        /// </summary>
        private void lmFilterQty1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WithStock1 = !WithStock1;
                this.LeftStocks = LeftStocks_;
                this.txtQ1.Text = "";
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// Turns the right quantity filter on or off, rebinds the right list and clears its search
        /// text.
        /// </summary>
        private void lmFilterQty2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WithStock2 = !WithStock2;
                this.RightStocks = RightStocks_;
                this.txtQ2.Text = "";
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Sizes the three lists to the control's height minus fixed room for the rows above them.
        /// Math.Max keeps the value at zero or more, because WPF refuses a negative Height.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lstLeft.Height = Math.Max(0, this.ActualHeight - 115);
            lstRight.Height = Math.Max(0, this.ActualHeight - 115);
            lstSel.Height = Math.Max(0, this.ActualHeight - 133);
        }
    }
}
