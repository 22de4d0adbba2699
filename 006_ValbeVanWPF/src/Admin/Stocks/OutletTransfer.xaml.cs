/*
 * Drives a WPF window that builds a draft of stock moves from one store into other outlets and
 * then sends them. Choosing a store loads its stock into the full list ostocks and a displayed
 * list shaped by the quantity filter and the search box. Products enter the draft through the add
 * dialog, barcode keys, an imported scan, the generation dialog, a recalled lay-away or the saved
 * cart. Every assignment to Transfer saves the draft to the shared cart and rebinds the grid.
 * Submitting or transferring all calls the repository, then Finalize prints, deletes any lay-away
 * it came from and empties the draft.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using Environment = System.Environment;
using ValbeVan.WPF.Sales;
using ValbeVan.Data;
using FirstFloor.ModernUI.Presentation;
using System.Windows.Input;
using ValbeVan.Common;
using System.Windows.Threading;

namespace ValbeVan.WPF.Admin.Stocks
{
    using Products = ValbeVan.Repository.Products;
    public partial class OutletTransfer
    {
        public OutletTransfer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Single repository instance used for every store, stock, outlet, lay-away and transfer
        /// call in this window.
        /// </summary>
        private readonly Repository.Stocks _rep = new Repository.Stocks();

        /// <summary>
        /// When true, OStocks hands back only lines with positive quantity. The setter relabels the
        /// filter menu item with the mode a click would switch to, so true shows "Show All".
        /// </summary>
        protected bool WithStock
        {
            get => withStock;
            set
            {
                withStock = value;
                lmFilterQty.Header = value ? "Show All" : "Quantity Only";
            }
        }

        /// <summary>
        /// Filled on load with the outlets the repository returns for the configured outlet id,
        /// sorted by description; both outlet pickers read from it.
        /// </summary>
        public List<Outlet> Outlets { get; set; }

        /// <summary>
        /// The setter clears ItemsSource before assigning so the combo rebinds even for an equal
        /// list, then reselects App.LastOutletTransferStore when present, else the first store.
        /// That selection change is what loads the store's stock through cmb_SelectionChanged, so
        /// the value must not be null.
        /// </summary>
        protected List<Store> Stores
        {
            get => (List<Store>)cmb.ItemsSource;
            set
            {
                cmb.ItemsSource = null;
                cmb.ItemsSource = value;
                CollectionViewSource.GetDefaultView(cmb.ItemsSource).Refresh();
                if (value.Any(x => x.StoreId == App.LastOutletTransferStore))
                {
                    // Takes the matching instance from the bound list itself, so SelectedItem is
                    // one of the combo's own items.
                    cmb.SelectedItem = ((List<Store>)cmb.ItemsSource).First(x => x.StoreId == App.LastOutletTransferStore);
                }
                else
                {
                    cmb.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Null when the combo has no selection; callers read StoreId from it without checking.
        /// </summary>
        protected Store SelectedStore => (Store)cmb.SelectedItem;

        /// <summary>
        /// With the quantity filter on, each read builds a new filtered list; with it off, the
        /// stored list itself is returned. The field ostocks always keeps the unfiltered stock.
        /// </summary>
        protected List<StoreStockListItem> OStocks
        {
            get => WithStock ? ostocks.Where(x => x.Quantity > 0).ToList() : ostocks;
            set => ostocks = value;
        }


        /// <summary>
        /// The setter binds a copy sorted by description, so the getter returns that sorted copy,
        /// not the list that was assigned.
        /// </summary>
        protected List<StoreStockListItem> Stocks
        {
            get => (List<StoreStockListItem>)lstProducts.ItemsSource;
            set
            {
                lstProducts.ItemsSource = null;
                lstProducts.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lstProducts.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Callers that change the draft read Transfer, modify it and assign it back, so the cart
        /// copy and the grid follow each change. The grid is bound in Index order.
        /// </summary>
        protected TransferProducts Transfer
        {
            get => _transfer;
            set
            {
                _transfer = value;
                // Only the compact form (product ids and per-outlet quantities) is stored in the
                // cart; RetrieveSimple rebuilds the full lines from it.
                Shared.TransferProductsCart.Save(value.SimpleTransferProducts);
                lst.ItemsSource = null;
                lst.ItemsSource = value.Items.OrderBy(x => x.Index);
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Characters typed since the last pause; a barcode scanner's keys build up here until
        /// Enter.
        /// </summary>
        string barcode;
        /// <summary>
        /// Clears barcode after 100 ms without a key, which separates scanner input from slow
        /// manual typing.
        /// </summary>
        DispatcherTimer BarcodeTimer;

        /// <summary>
        /// Order matters: the stores are set first because selecting one loads ostocks, which
        /// RetrieveSimple looks products up in. A pending lay-away takes priority over the saved
        /// cart.
        /// </summary>
        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                BarcodeTimer = new DispatcherTimer();
                BarcodeTimer.Tick += new EventHandler(BarcodeTimer_Tick);
                BarcodeTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                WithStock = false;
                // Reloads the current user by username so the role check below uses stored roles.
                App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
                if (App.CurrentUser.HasRole(Roles.ValueView))
                {
                    // Only users with the ValueView role get the cost columns widened to 80.
                    colCost.Width = 80;
                    colTotalCost.Width = 80;
                }
                Stores = _rep.GetStores(App.CurrentUser);
                Outlets = _rep.GetOutlets(App.Config.OutletId).OrderBy(x => x.Description).ToList();
                // Assigned to the field, not through Transfer, so the cart is not overwritten with
                // an empty draft before it is read below.
                _transfer = new TransferProducts(SelectedStore.StoreId);
                if (App.LayAwayId > 0)
                {
                    _layawayId = App.LayAwayId;
                    // Reset so the same lay-away is not loaded again when the window next opens.
                    App.LayAwayId = 0;
                    // Returning here skips the cart, so the lay-away replaces any cart draft.
                    RetrieveSimple(_rep.GetLayAway(_layawayId).JsonData);
                    return;
                }
                var simpletransferproducts = Shared.TransferProductsCart.Get();
                if (simpletransferproducts.Items.Any())
                {
                    RetrieveSimple(simpletransferproducts);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Lay-aways hold the compact draft as JSON; this turns it back into SimpleTransferProducts
        /// and rebuilds it.
        /// </summary>
        private void RetrieveSimple(string jsonData)
        {
            RetrieveSimple(Shared.StringToObject<SimpleTransferProducts>(jsonData));
        }

        /// <summary>
        /// Rebuilds full transfer lines from a compact draft. If the draft's store is still listed
        /// it is selected, which reloads ostocks for it. Stock totals and outlet stocks are fetched
        /// in two calls for all product ids, then each line takes its description, prices and store
        /// quantity from ostocks. Each line gets one entry per other outlet, with the saved
        /// quantity for that outlet or 0. An empty draft leaves an empty list.
        /// </summary>
        private void RetrieveSimple(SimpleTransferProducts simpleTransferProducts)
        {
            var trfs = new TransferProducts(SelectedStore.StoreId);
            try
            {
                if (simpleTransferProducts.Items.Any())
                {
                    if (Stores.Exists(x => x.StoreId == simpleTransferProducts.StoreId))
                    {
                        cmb.SelectedItem = Stores.First(x => x.StoreId == simpleTransferProducts.StoreId);
                    }
                    var ttlStocks = _rep.GetStockValuesInStore(simpleTransferProducts.StoreId, simpleTransferProducts.Items.Select(x => x.ProductId).ToArray());
                    var outletStocks = _rep.GetProductStockInOutlets(App.Config.OutletId, simpleTransferProducts.Items.Select(x => x.ProductId).ToArray());
                    foreach (var itm in simpleTransferProducts.Items)
                    {
                        // First throws when a product is no longer in the store's stock; the catch
                        // below then abandons the whole rebuild.
                        var product = ostocks.First(x => x.ProductId == itm.ProductId);
                        var outlets = outletStocks.Where(x => x.ProductId == itm.ProductId).ToList();
                        trfs.AddItem(new TransferProduct
                        {
                            Index = trfs.Items.Count() + 1,
                            ProductId = product.ProductId,
                            Description = product.Description,
                            CurrentPrice = product.Price,
                            LastCost = product.CostPrice,
                            AllowFractions = product.AllowFractions,
                            ExistingStockInStore = product.Quantity,
                            ExistingStockInTotal = ttlStocks.First(x => x.ProductId == product.ProductId).Quantity,
                            OutletTransfers = outlets.Where(x => x.OutletId != App.Config.OutletId).Select(x => new TransferItem
                            {
                                Quantity = itm.OutletTranferItems.Exists(o => o.Id == x.OutletId) ? itm.OutletTranferItems.First(o => o.Id == x.OutletId).Quantity : 0,
                                OutletId = x.OutletId,
                                Description = product.Description,
                                OutletDescription = x.Outlet,
                                Price = App.Config.TransferMarkup > decimal.Zero ? (product.CostPrice + ((product.CostPrice * App.Config.TransferMarkup) / 100)) : product.CostPrice,
                                ProductId = product.ProductId,
                                ExistingStock = x.Quantity
                            }).ToList()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // A draft that cannot be rebuilt in full (for example a product no longer in
                // stock) is reported and not applied, so the partial list is not saved over the
                // draft in the cart, and the lay-away id is dropped so a later transfer does not
                // delete the lay-away that was not loaded.
                _layawayId = 0;
                App.Alert("System could not retrieve your draft transfer due to some errors: " + ex.Message);
                return;
            }
            // Reached only when every line was rebuilt; the assignment also writes the rebuilt
            // draft back to the cart.
            Transfer = trfs;
        }

        /// <summary>
        /// Saves the current draft as a lay-away with a label the user types. The id passed is
        /// _layawayId, which is 0 unless the draft came from a recalled lay-away. After saving,
        /// Refresh empties the draft and resets that id.
        /// </summary>
        private void btnLayAway_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Errors are collected and thrown as one message joined by new lines; the catch
                // shows it. The same pattern is used in the other checks below.
                var err = new List<string>();
                if (Transfer.Items.Count() == 0)
                {
                    err.Add("Please add some products");
                }
                if (err.Count != 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, err));
                }
                var diag = new TextDialog(false); diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    _rep.Save(new LayAway
                    {
                        LayAwayId = _layawayId,
                        StaffId = App.CurrentUser.UserId,
                        EnteredOn = Shared.Now,
                        Source = LayawaySource.OutletTransfer,
                        ProfileId = App.PriceProfileId,
                        Tag = Shared.GenerateLayAwayTag(),
                        Amount = Transfer.TotalAmount,
                        Label = diag.Text,
                        JsonData = Shared.ObjectToString(Transfer.SimpleTransferProducts)
                    });
                    App.Alert("Items successfully saved to cache");
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// The dialog lists only lay-aways saved from outlet transfers. _layawayId is set before
        /// the rebuild so Finalize can delete the lay-away once it is sent; a failed rebuild resets
        /// it to 0.
        /// </summary>
        private void btnRecall_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new LayAwayDialog(_rep, LayawaySource.OutletTransfer);
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    var lay = diag.LayAway;
                    _layawayId = lay.LayAwayId;
                    RetrieveSimple(lay.JsonData);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }


        /// <summary>
        /// Turns the quantity filter off and reassigns the stores, which reselects the last store
        /// and reloads its stock; then clears the search. Errors here are not shown.
        /// </summary>
        private void RefreshProducts()
        {
            try
            {
                WithStock = false;
                Stores = _rep.GetStores(App.CurrentUser).ToList();
                txtQ.Text = "";
                lst.Focus();
            }
            catch { }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshProducts();
        }

        /// <summary>
        /// Runs whenever the store changes. Guarded against no selection, as during rebinding. It
        /// remembers the store for the next load, reloads its full stock and the displayed list,
        /// and keeps the generation options pointing at this store.
        /// </summary>
        private void cmb_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (cmb.SelectedIndex >= 0)
                {
                    App.LastOutletTransferStore = SelectedStore.StoreId;
                    OStocks = _rep.GetStoreStocks(SelectedStore.StoreId).ToList();
                    Stocks = OStocks;

                    if (_options == null)
                    {
                        // Defaults are built once: one week of sales, retention of
                        // ReorderSaferPeriod days, all products and six months of validity. Later
                        // store changes only update Store, so options chosen in the generation
                        // dialog are kept.
                        _options = new TransferGenerationOptions(SelectedStore)
                        {
                            Days = new Period(1, PeriodOptions.Week),
                            Retention = new Period(App.Config.ReorderSaferPeriod, PeriodOptions.Day),
                            SelectMode = ProductSelectMode.All,
                            Validity = new Period(6, PeriodOptions.Month)
                        };
                    }
                    else
                    {
                        _options.Store = SelectedStore;
                    }
                    // A generated draft belongs to the store it was generated for, so a store
                    // change replaces it with an empty one. Hand-built drafts are kept.
                    if (_generated)
                    {
                        Transfer = new TransferProducts(SelectedStore.StoreId);
                    }
                }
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
                // Searches OStocks, so with the quantity filter on, only lines with stock can
                // match. A line matches by its tags or by an exact code.
                Stocks = OStocks.Where(x => x.Tags.Search(txtQ.Text) || x.Code == txtQ.Text).ToList();

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Several selected rows go to AllMultiple without replacing; a single row opens the add
        /// dialog.
        /// </summary>
        private void lmAdd_Click(object sender, RoutedEventArgs e)
        {
            if (lstProducts.SelectedItems.Count > 1)
            {
                AllMultiple(lstProducts.SelectedItems.Cast<StoreStockListItem>().ToList(), false);
                return;
            }
            if (lstProducts.SelectedIndex >= 0)
            {
                AddToList((StoreStockListItem)lstProducts.SelectedItem);
            }
        }

        /// <summary>
        /// Opens the add dialog for one product and puts its result into the draft. A zero selling
        /// price only warns; zero or negative store quantity stops with an alert. A product already
        /// in the draft reuses its line, so the dialog edits the existing quantities.
        /// </summary>
        private void AddToList(StoreStockListItem pr)
        {
            try
            {
                if (pr.Price == decimal.Zero)
                {
                    App.Alert("Please note that the selected product has no selling price");
                }

                if (pr.Quantity <= 0)
                {
                    throw new InvalidOperationException("There isn't enough quantity of " + pr.Description + " to go round");
                }

                TransferProduct product;
                if (Transfer.Items.Any(x => x.ProductId == pr.ProductId))
                {
                    product = Transfer.Items.First(x => x.ProductId == pr.ProductId);
                }
                else
                {
                    // New lines get the next Index so they show last in the grid, which is sorted
                    // by Index.
                    product = new TransferProduct
                    {
                        ProductId = pr.ProductId,
                        Description = pr.Description,
                        CurrentPrice = pr.Price,
                        LastCost = pr.CostPrice,
                        ExistingStockInStore = pr.Quantity,
                        ExistingStockInTotal = _rep.GetStockValue(pr.ProductId),
                        Unit = pr.Unit,
                        AllowFractions = pr.AllowFractions,
                        Index = Transfer.Items.Count() + 1
                    };

                    // One entry per outlet other than this one, each starting at quantity 0. With
                    // a positive TransferMarkup the price is cost plus that percent: cost 200 and
                    // markup 10 give 200 + 2000 / 100 = 220. Otherwise it is the cost.
                    product.OutletTransfers.AddRange(_rep.GetProductStockInOutlets(pr.ProductId).Where(x => x.OutletId != App.Config.OutletId).Select(x =>
                        new TransferItem
                        {
                            Quantity = 0,
                            OutletId = x.OutletId,
                            Description = pr.Description,
                            OutletDescription = x.Outlet,
                            Price = App.Config.TransferMarkup > decimal.Zero ? (pr.CostPrice + ((pr.CostPrice * App.Config.TransferMarkup) / 100)) : pr.CostPrice,
                            ProductId = pr.ProductId,
                            ExistingStock = x.Quantity,
                            DailyRate = x.DailyRate
                        }));
                }

                var diag = new AddTransferProductDialog(pr, product);
                diag.ShowDialog();
                if (diag.DialogResult.Value)
                {
                    var trfs = Transfer;
                    // Sets the draft's store to the one selected now, since the product came from
                    // that store's stock.
                    trfs.StoreId = SelectedStore.StoreId;
                    trfs.AddItem(diag.Model);
                    Transfer = trfs;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Adds every line of OStocks in replace mode, but only when at least one line has positive
        /// quantity.
        /// </summary>
        private void lmAddAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (OStocks.Count(x => x.Quantity > 0) > 0)
                {
                    AllMultiple(OStocks, true);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Sends every line with stock in the selected store, at its full quantity, to one chosen
        /// outlet. This skips the draft grid and goes straight to the repository, one call per
        /// batch of up to 500 lines. A failed batch is reported and the next batch still runs.
        /// Transfers created by any batch, including partly failed ones, are gathered for Finalize.
        /// </summary>
        private void lmTransferAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (SelectedStore == null)
                {
                    errors.Add("Please select a store first");
                }
                else if (!OStocks.Any(x => x.Quantity > 0))
                {
                    errors.Add("There are no items with stock in the selected store to transfer");
                }
                if (errors.Count != 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }

                var diag = new SelectDialog(Outlets);
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    // Matches by the Id of the picked item, since the select dialog returns its
                    // own item and not the Outlet.
                    var outlet = Outlets.First(x => x.OutletId == diag.Item.Id);
                    var eligibleStocks = OStocks.Where(x => x.Quantity > 0).ToList();
                    
                    // Split into batches of 500
                    var batches = SplitIntoChunks(eligibleStocks, 500);
                    
                    // The message counts lines with stock and batches; 1,201 lines give 3 batches
                    // and the plural "batches".
                    if (App.Alert($"Are you sure you want to transfer ALL {eligibleStocks.Count} items with stock " +
                        $"from {SelectedStore.Name} to {outlet.Description}?\n\n" +
                        $"This will create {batches.Count} transfer batch{(batches.Count > 1 ? "es" : "")} " +
                        $"with a maximum of {500} items per batch.",
                        System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        this.Cursor = System.Windows.Input.Cursors.Wait;
                        
                        var allTransfers = new List<ValbeVan.Entities.OutletTransfer>();
                        var batchErrors = new List<string>();

                        try
                        {
                            int batchNumber = 1;
                            foreach (var batch in batches)
                            {
                                // Each batch has its own draft, so Index restarts at 1 in every
                                // batch and batches share no lines.
                                var trfs = new TransferProducts(SelectedStore.StoreId);
                                
                                foreach (var pr in batch)
                                {
                                    TransferProduct product = new TransferProduct
                                    {
                                        ProductId = pr.ProductId,
                                        Description = pr.Description,
                                        CurrentPrice = pr.Price,
                                        LastCost = pr.CostPrice,
                                        ExistingStockInStore = pr.Quantity,
                                        ExistingStockInTotal = _rep.GetStockValue(pr.ProductId),
                                        Unit = pr.Unit,
                                        AllowFractions = pr.AllowFractions,
                                        Index = trfs.Items.Count() + 1
                                    };
                                    
                                    // A single entry for the chosen outlet carrying the whole
                                    // store quantity; ExistingStock and DailyRate are set to 0
                                    // instead of being read for that outlet.
                                    product.OutletTransfers.Add(new TransferItem
                                    {
                                        Quantity = pr.Quantity,
                                        OutletId = outlet.OutletId,
                                        Description = pr.Description,
                                        OutletDescription = outlet.Description,
                                        Price = App.Config.TransferMarkup > decimal.Zero ? 
                                            (pr.CostPrice + ((pr.CostPrice * App.Config.TransferMarkup) / 100)) : 
                                            pr.CostPrice,
                                        ProductId = pr.ProductId,
                                        ExistingStock = 0,
                                        DailyRate = 0
                                    });
                                    
                                    trfs.AddItem(product);
                                }

                                try
                                {
                                    var transfers = trfs.OutletTransfers;
                                    trfs.StoreId = SelectedStore.StoreId;
                                    // The repository returns the transfers it created through the
                                    // out list; those are what Finalize prints.
                                    _rep.TransferToOutlet(SelectedStore, transfers, 
                                        App.CurrentUser, App.CurrentPOS, 
                                        out List<ValbeVan.Entities.OutletTransfer> newTransfers);
                                    allTransfers.AddRange(newTransfers);
                                    
                                    App.Alert($"Batch {batchNumber} of {batches.Count} completed successfully. " +
                                        $"Transferred {batch.Count} items.");
                                }
                                catch (TransferCouldNotBeSentException ex)
                                {
                                    // This exception still carries any transfers that were
                                    // created, so they are kept for printing and lay-away
                                    // clean-up.
                                    App.Alert($"Batch {batchNumber} partially failed: {ex.Message}");
                                    if (ex.Transfers != null)
                                    {
                                        allTransfers.AddRange(ex.Transfers);
                                    }
                                    batchErrors.Add($"Batch {batchNumber}: {ex.Message}");
                                }
                                catch (Exception ex)
                                {
                                    App.Alert($"Batch {batchNumber} failed: {ex.Message}");
                                    batchErrors.Add($"Batch {batchNumber}: {ex.Message}");
                                }
                                
                                batchNumber++;
                            }

                            // Final summary
                            var summaryMessage = $"Transfer completed!\n\n" +
                                $"Total items processed: {eligibleStocks.Count}\n" +
                                $"Successful transfers: {allTransfers.Count}\n" +
                                $"Batches processed: {batches.Count}";

                            // Successful transfers counts transfer records returned, not product
                            // lines, so it differs from items processed.
                            if (batchErrors.Any())
                            {
                                summaryMessage += $"\n\nFailed batches: {batchErrors.Count}\n" +
                                    $"Details:\n- {string.Join("\n- ", batchErrors)}";
                            }

                            App.Alert(summaryMessage);
                            
                            // Finalize empties the draft and deletes any recalled lay-away;
                            // RefreshProducts then reloads the store stock that was just moved.
                            if (allTransfers.Any())
                            {
                                Finalize(allTransfers);
                                this.Refresh();
                                RefreshProducts();
                            }
                        }
                        finally
                        {
                            // Restores the cursor whether the batches finished or an exception
                            // left this block.
                            this.Cursor = System.Windows.Input.Cursors.Arrow;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Also covers errors thrown before the wait cursor's own try, when the cursor may
                // still be the wait cursor.
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                App.Alert(ex.Message);
            }
        }

        // Helper method to split list into chunks
        private static List<List<T>> SplitIntoChunks<T>(List<T> source, int chunkSize)
        {
            // Cuts source into consecutive ranges in their original order, the last holding the
            // remainder; an empty source gives no chunks. With 1,201 items and size 500, i takes
            // 0, 500 and 1000 and the counts are 500, 500 and min(500, 201) = 201. GetRange copies
            // each range into a new list.
            var chunks = new List<List<T>>();
            for (int i = 0; i < source.Count; i += chunkSize)
            {
                var chunk = source.GetRange(i, Math.Min(chunkSize, source.Count - i));
                chunks.Add(chunk);
            }
            return chunks;
        }

        /// <summary>
        /// Imports scanned quantities for the selected store, then asks for one outlet and builds a
        /// new draft sending each scanned product there. The result replaces the current draft
        /// instead of merging with it. Products whose scanned quantity exceeds store stock are left
        /// out and listed afterwards.
        /// </summary>
        private void btnImportScan_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window diag = new ImportScanDialog(_rep, SelectedStore.StoreId, true);
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    var items = _rep.GetTempItemsForStocking();
                    var sdiag = new SelectDialog(Outlets);
                    sdiag.ShowDialog();
                    if (sdiag.DialogResult.GetValueOrDefault())
                    {
                        var outlet = sdiag.Item;
                        var trfs = new TransferProducts(SelectedStore.StoreId);
                        var errors = new List<string>();
                        foreach (var item in items)
                        {
                            // First throws when a scanned product is not in the store's stock,
                            // which ends the import with the alert below.
                            var pr = ostocks.First(x => x.ProductId == item.ProductId);

                            if (pr.Quantity < item.Quantity)
                            {
                                errors.Add(pr.Description);
                            }
                            else
                            {
                                TransferProduct product;
                                product = new TransferProduct
                                {
                                    ProductId = pr.ProductId,
                                    Description = pr.Description,
                                    CurrentPrice = pr.Price,
                                    LastCost = pr.CostPrice,
                                    ExistingStockInStore = pr.Quantity,
                                    ExistingStockInTotal = _rep.GetStockValue(pr.ProductId),
                                    Unit = pr.Unit,
                                    Index = trfs.Items.Count() + 1
                                };
                                product.OutletTransfers.Add(new TransferItem
                                {
                                    Quantity = item.Quantity,
                                    OutletId = outlet.Id,
                                    Description = pr.Description,
                                    OutletDescription = outlet.Description,
                                    Price = App.Config.TransferMarkup > decimal.Zero ? (pr.CostPrice + ((pr.CostPrice * App.Config.TransferMarkup) / 100)) : pr.CostPrice,
                                    ProductId = pr.ProductId,
                                    ExistingStock = pr.Quantity
                                });
                                trfs.AddItem(product);
                            }
                        }
                        
                        // Assigned even when some items were skipped, so the lines that fit are
                        // kept and saved to the cart.
                        Transfer = trfs;
                        if(errors.Any())
                        {
                            App.Alert("These items could not be added for transfer\nbecause of insufficient stock:" + "\n\n- " + string.Join("\n- ", errors));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void AllMultiple(List<StoreStockListItem> items, bool replace)
        {
        }

        /// <summary>
        /// Generation settings kept between generations; created on the first store selection.
        /// </summary>
        TransferGenerationOptions _options;
        /// <summary>
        /// True while the draft came from the generation dialog; a store change then discards it.
        /// </summary>
        bool _generated;
        protected bool withStock;
        /// <summary>
        /// Full stock of the selected store, with no quantity or search filter; lookups by product
        /// id use this list.
        /// </summary>
        protected List<StoreStockListItem> ostocks;
        TransferProducts _transfer;
        /// <summary>
        /// Id of the lay-away the current draft was loaded from, or 0; Finalize deletes that
        /// lay-away after sending.
        /// </summary>
        int _layawayId;

        /// <summary>
        /// Opens the generation dialog with the kept options and, on OK, replaces the draft with
        /// the generated lines and keeps the options chosen. Errors are caught, so the cursor reset
        /// after the try always runs.
        /// </summary>
        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            try
            {
                var diag = new GenerateTransferDialog(_rep, new Products(), _options);
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    // Marks the list as generated so that changing store discards it. The
                    // generated list replaces a recalled lay-away, so its id is dropped too.
                    _generated = true;
                    _layawayId = 0;
                    _options = diag.Options;
                    Transfer = diag.TransferProducts;
                    // An empty generated draft is still assigned, so the previous lines are gone
                    // and the cart is emptied too.
                    if (Transfer.Items.Count() <= 0)
                    {
                        App.Alert("No item was added bacause you either already have sufficient stocks for " +
                                "all selected products in the outlet, or you do not have enough stocks " +
                                "in the selected store - " + SelectedStore.Name);
                    }
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        #region for main list

        private void lmUpdate_Click(object sender, RoutedEventArgs e)
        {
            // AddToList finds the existing line for this product, so the dialog edits that line
            // rather than adding a second one.
            if (lst.SelectedIndex >= 0)
            {
                // The product is looked up in the full stock, not the displayed (possibly searched or
                // quantity-filtered) product list, which may not hold it.
                AddToList(ostocks.First(x => x.ProductId == ((TransferProduct)lst.SelectedItem).ProductId));
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    if (App.Alert("Are you sure you want to remove the selected product from the list?",
                        System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        var trfs = Transfer;
                        // Removes the selected line by its position in Items. The displayed list is
                        // ordered by Index, and an updated line moves to the end of Items.
                        trfs.RemoveItem(trfs.Items.ToList().IndexOf((TransferProduct)lst.SelectedItem));
                        Transfer = trfs;
                        if (Transfer.Items.Count() > 0)
                        {
                            // A generated list with lines removed counts as hand-edited, so a
                            // later store change keeps it. Removing the last line leaves the flag
                            // as it was.
                            _generated = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new PrintSizeDialog("Please select the print out size from the list. Note that receipt size will use the assigned receipt print while A4 size will use the default printer", PrintSize.A5Size, false);
                diag.ShowDialog();

                    // One MovementDetails report per outlet in the draft, each row marked as
                    // draft, with code empty and cost, discount and net set to 0.
                    foreach(var trf in Transfer.OutletTransfers)
                    {
                        Common.Print("MovementDetails", trf.Items.Select(x => new ReportData
                        {
                            ReceiptNo = "**DRAFT**",
                            Code = "",
                            Product = x.Description,
                            Quantity = x.Quantity,
                            Price = x.Price,
                            Cost = 0,
                            Gross = x.Amount,
                            Discount = 0,
                            Net = 0,
                            Staff = App.CurrentUser.Staff.FullName,
                            Title = "DRAFT TRANSFER - INCOMPLETE!!!",
                            Filter = "Draft Transfer to " + trf.Outlet.Description
                        }), PrintMode.Print, PrintOrientations.Auto, diag.PrintSize);
                    }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Sends the whole draft after confirmation. The prompt prefixes the list with "these
        /// outlets," only for more than one outlet, so two outlets show "these outlets," then a "-
        /// name" line for each. When the repository throws TransferCouldNotBeSentException, the
        /// transfers it did create still go through Finalize.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var err = new List<string>();
                if (!Transfer.Items.Any())
                {
                    err.Add("You cannot transfer an empty list of items!");
                }
                if (err.Count != 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, err));
                }

                var trfs = Transfer;
                var tranfers = trfs.OutletTransfers;

                string msg = (tranfers.Count > 1 ? "these outlets,\n\n" : "") + string.Join("", tranfers.Select(x => "- " + x.Outlet.Description + "\n"));
                if (App.Alert("Selected stocks will be transferred to " + msg + "\nare you ready to continue?", System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }

                // Sets the draft's store to the store selected now before sending.
                trfs.StoreId = SelectedStore.StoreId;
                _rep.TransferToOutlet(SelectedStore, tranfers, App.CurrentUser, App.CurrentPOS, out List<ValbeVan.Entities.OutletTransfer> newTransfers);
                Finalize(newTransfers);
            }
            catch (TransferCouldNotBeSentException ex)
            {
                App.Alert(ex.Message);
                Finalize(ex.Transfers);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Runs after transfers are created. Each transfer is printed unless the print dialog is
        /// cancelled or receipt size is chosen; a print error is shown and the next transfer still
        /// prints. Then it deletes the recalled lay-away and any lay-away id held by the draft,
        /// reports each transfer number, and empties the draft.
        /// </summary>
        private void Finalize(List<ValbeVan.Entities.OutletTransfer> newTransfers)
        {
            var diag = new PrintSizeDialog("Please select the print out size from the list. Note that receipt size will use the assigned receipt print while A4 size will use the default printer", PrintSize.A5Size, false);
            diag.ShowDialog();
            if (diag.DialogResult.GetValueOrDefault() && diag.PrintSize != PrintSize.ReceiptSize)
            {
                foreach (var tran in newTransfers)
                {
                    try
                    {
                        Common.Print("MovementDetails", tran.OutletTransferItems.Select(x => new ReportData
                        {
                            ReceiptNo = tran.TransferNo,
                            Code = x.Stock.Product.Code,
                            Product = x.Stock.Product.Description,
                            Quantity = x.Stock.StockOut,
                            Cost = App.Config.ShowCostOnPrint ? x.Stock.Price : (decimal?)0,
                            Price = x.Stock.Product.Price,
                            Gross = x.Stock.Gross,
                            Discount = x.Stock.Discount,
                            Net = x.Stock.Net,
                            Staff = x.Stock.Staff.FullName,
                            Title = "OUTLET TRANSFER - #" + tran.TransferNo,
                            Filter = string.Format("Transfer to {0} at {1:dd MMM yyy HH:mm}", tran.Outlet.Description, tran.Date)
                        }), PrintMode.Print, PrintOrientations.Auto, diag.PrintSize);
                    }
                    catch (Exception ex)
                    {
                        App.Alert(ex.Message);
                    }
                }
            }
            if (_layawayId > 0)
            {
                _rep.DeleteLayAway(_layawayId);
                // Cleared so a second Finalize in the same session cannot delete the lay-away
                // again.
                _layawayId = 0;
            }
            if (Transfer.LayAwayId > 0)
            {
                _rep.DeleteLayAway(Transfer.LayAwayId);
            }

            App.Alert("Selected items were successfully transfered from " + SelectedStore.Name + "\n" + string.Join("", newTransfers.Select(trnf => "\n - to " + trnf.Outlet.Description + " on " + trnf.TransferNo)));
            this.Refresh();
        }

        private void Refresh()
        {
            // This keeps the store id but empties the list. Assigning through Transfer also
            // overwrites the saved cart. The emptied list no longer holds a recalled lay-away,
            // so its id is dropped and a later transfer leaves that lay-away saved.
            _generated = false;
            _layawayId = 0;
            Transfer = new TransferProducts(Transfer.StoreId);
        }

        private void lmRestart_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Enter pressed in the search box is marked handled and goes no further, so it only ends
        /// typing in the box.
        /// </summary>
        private void ModernDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.ToString().ToLower() == "return" && txtQ.IsFocused)
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Switches the quantity filter, rebinds the product list through OStocks and clears the
        /// search so the list shows the whole filtered stock.
        /// </summary>
        private void lmFilterQty_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WithStock = !WithStock;
                Stocks = OStocks;
                txtQ.Text = "";
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmPending_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _rep.GetPendingTransfers();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Fits both lists to the window height less fixed margins, never below 0 on a small
        /// window.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lst.Height = Math.Max(0, this.ActualHeight - 130);
            lstProducts.Height = Math.Max(0, this.ActualHeight - 140);
        }


        /// <summary>
        /// Collects keys into barcode and adds the product whose code matches exactly when Enter
        /// arrives. Each key stops and restarts the 100 ms timer, so only a pause longer than that
        /// clears the buffer. Digit keys name themselves D0 to D9, so removing "D" leaves the
        /// digit, as "D5" becomes "5".
        /// </summary>
        private void this_KeyUp(object sender, KeyEventArgs e)
        {
            BarcodeTimer.Stop();
            if (e.Key.ToString().ToLower() == "return" && !string.IsNullOrEmpty(barcode))
            {
                // Looks in the full stock, so a scan finds a product even when the search or
                // quantity filter hides it.
                var matches = ostocks.Where(x => x.Code == barcode).ToList();
                if (matches.Count() > 0)
                {
                    // Clears the grid selection before the add dialog opens, then the matched
                    // code's buffer is emptied. Without a match the buffer stays until the timer
                    // clears it.
                    lst.SelectedIndex = -1;
                    AddToList(matches.First());
                    e.Handled = true;
                    barcode = string.Empty;
                    lst.Focus();
                }
            }
            else
            {
                barcode += e.Key.ToString().Replace("D", string.Empty);
            }

            BarcodeTimer.Start();
        }

        /// <summary>
        /// Fires 100 ms after the last key and empties the buffer; stopping the timer keeps it from
        /// firing again until the next key.
        /// </summary>
        private void BarcodeTimer_Tick(object sender, EventArgs e)
        {
            barcode = "";
            BarcodeTimer.Stop();
        }
    }
}
