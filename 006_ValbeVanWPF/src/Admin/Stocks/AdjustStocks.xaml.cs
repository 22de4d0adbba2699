/*
 * Runs a stock-taking screen: the user picks a store and a location, sees that location's products
 * filtered by a search box, records counted quantities, and saves any difference as stock
 * adjustments. Choosing a store fills the location list, and the location selection then loads
 * products, so the store list must be filled only after the locations have been fetched. Edits
 * come from a per-row dialog or from an imported scan; both go through Save, which writes to the
 * repository and reloads the list. A side panel lists the adjustments made since a chosen start
 * date, which defaults to the first of the current month.
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Data;
using ValbeVan.Common;
using ValbeVan.WPF.Dialogs;
using ValbeVan.Common.Enums;
using static ValbeVan.StringExtension;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Stocks {
    /// <summary>
    /// Interaction logic for AdjustStocks.xaml
    /// </summary>
    public partial class AdjustStocks : UserControl {
        /// <summary>
        /// Loaded once in the constructor and again on every Refresh; it is handed to the quantity
        /// dialog so the user can pick an adjustment category.
        /// </summary>
        private List<StockAdjustmentType> _adjustTypes;
        private readonly Repository.Stocks _rep = new Repository.Stocks();
        /// <summary>
        /// Every product at the selected location, unfiltered; Models holds only the rows that
        /// match the search text.
        /// </summary>
        protected List<AdjustItem> _products;
        /// <summary>
        /// Formats the current time with day fixed to 01 and parses it back, so the 15th of a month
        /// becomes the 1st of that month at midnight.
        /// </summary>
        DateTime _date = Convert.ToDateTime(Shared.Now.ToString("01/MMM/yyy"));
        public AdjustStocks() {
            InitializeComponent();
            _adjustTypes = _rep.GetAdjustmentTypes();
        }

        protected Store Store { get { return (Store)cmbStores.SelectedItem; } }

        protected List<Location> Locations { get; set; }

        /// <summary>
        /// The getter returns the sorted list the setter built, so lookups on Models work on the
        /// rows the user sees.
        /// </summary>
        protected List<AdjustItem> Models {
            get {
                return (List<AdjustItem>)lst.ItemsSource;
            }
            set {
                // Clearing ItemsSource first forces the list to rebind even when the same list is
                // assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                // Only counts above one get the plural s, so one row shows "1 item".
                txCount.Text = string.Format("{0} item{1}", value.Count, value.Count > 1 ? "s" : "");
            }
        }

        private Store SelectedStore { get { return (Store)cmbStores.SelectedItem; } }

        private Location SelectedLocation { get { return (Location)cmbLocations.SelectedItem; } }

        private void this_loaded(object sender, RoutedEventArgs e) {
            try {
                // Locations must be loaded before the store selection below, because that
                // selection fires cmbStores_SelectionChanged, which filters this list.
                Locations = _rep.GetLocations();
                cmbStores.ItemsSource = _rep.GetStores(App.CurrentUser);
                cmbStores.SelectedIndex = 0;
                txSummary.Text = "THIS MONTH";
            } catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }

        private void cmbStores_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (cmbStores.SelectedIndex >= 0) {
                    // Keeps the chosen store's locations, adds "No Location" (id -1) at the end
                    // and "All Locations" (id 0) at the top; those ids are passed as-is to
                    // GetLocationProducts.
                    var sections = Locations.Where(x => x.StoreId == Store.StoreId).ToList();
                    sections.Add(new Location() {
                        StoreId = Store.StoreId,
                        LocationId = -1,
                        Description = "No Location"
                    });
                    sections.Insert(0, new Location() {
                        StoreId = Store.StoreId,
                        LocationId = 0,
                        Description = "All Locations"
                    });
                    cmbLocations.ItemsSource = sections;
                    // Choosing the first entry raises cmbLocations_SelectionChanged, which loads
                    // the products for "All Locations".
                    cmbLocations.SelectedIndex = 0;
                }
            } catch {
            }
        }

        private void cmbLocations_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (cmbLocations.SelectedIndex >= 0) {
                    this.Cursor = Cursors.Wait;
                    LoadProducts();
                    cartWrp.Visibility = this.Visibility;
                } else {
                    Models = new List<AdjustItem>();
                }
            } catch (Exception ex) {
                App.Alert(ex.Message);
            }
            // Runs after the try/catch, so the wait cursor is cleared whether loading worked or
            // failed.
            this.Cursor = Cursors.Arrow;
        }

        private void LoadProducts() {
            // Fetches the products again from the repository, then applies the current search
            // text, so a reload keeps the user's filter.
            _products = _rep.GetLocationProducts(SelectedStore.StoreId, SelectedLocation.LocationId).Select(x => {
                return new AdjustItem(x);
            }).ToList();
            Models = _products.Where(x => x.Tags.Search(txtQ.Text)).ToList();
            LoadSummary();
        }

        private void LoadSummary() {
            // The summary depends only on _date, not on the selected store or location.
            lstCart.ItemsSource = _rep.GetAdjustmentSummary(_date);
        }

        private void btnSetDate_Click(object sender, RoutedEventArgs e) {
            try {
                var dl = new DateDialog(_date);
                dl.tx.Visibility = Visibility.Visible;
                dl.tx.Text = "Set a new date to the see the summary of your stock adjustments since then.";
                dl.ShowDialog();
                if (dl.DialogResult.GetValueOrDefault()) {
                    _date = dl.Date;
                    var now = Convert.ToDateTime(Shared.Now.ToString("01/MMM/yyy"));
                    // Each month start is compared in turn: if the chosen date is the 1st of two
                    // months ago, the third test matches and the label reads "LAST TWO MONTHS". In
                    // January, the 1st of the year equals the 1st of this month, so "THIS MONTH"
                    // wins.
                    if (_date.Date == now) {
                        txSummary.Text = "THIS MONTH";
                    } else if (_date.Date == now.AddMonths(-1).Date) {
                        txSummary.Text = "LAST MONTH";
                    } else if (_date.Date == now.AddMonths(-2).Date) {
                        txSummary.Text = "LAST TWO MONTHS";
                    } else if (_date.Date == now.AddMonths(-3).Date) {
                        txSummary.Text = "LAST THREE MONTHS";
                    } else if (_date.Date == Convert.ToDateTime(now.ToString("01/JAN/yyy"))) {
                        txSummary.Text = "THIS YEAR";
                    } else {
                        // Any other date gets a label such as "SINCE 05-MAR-24" after
                        // upper-casing.
                        txSummary.Text = string.Format("SINCE {0:dd-MMM-yy}", _date).ToUpper();
                    }
                }
                // Runs even when the dialog was cancelled, so the summary is refreshed either way.
                LoadSummary();
            } catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, string e) {
            // Filters the cached _products in memory, so typing does not query the repository.
            Models = _products.Where(x => x.Tags.Search(txtQ.Text)).ToList();
        }

        private void lst_KeyUp(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == Key.Return) {
                var i = lst.SelectedIndex;
                UpdateQuantity();
                lst.Focus();
                // After the dialog closes, the selection moves to the next row, so the user can
                // count items in order by pressing Enter repeatedly.
                lst.SelectedIndex = i + 1;
            }
        }

        private void lmUpdate_Click(object sender, RoutedEventArgs e) {
            UpdateQuantity();
        }

        private void UpdateQuantity() {
            try {
                if (lst.SelectedIndex >= 0) {
                    var selected = (AdjustItem)lst.SelectedItem;
                    // Reads the product from the repository to build the dialog, while cost,
                    // existing stock and expiry come from the row.
                    var model = _rep.GetProductView(selected.ProductId);
                    var dialog = new AdjustQuantityDialog(_rep.GetProduct(model.ProductId),_adjustTypes) {
                        Title = "Update Adjust Qty",
                        CostPrice = selected.Cost,
                        ExistingStock = selected.ExistingStock
                    };
                    dialog.txtExpiryDate.SelectedDate = selected.ExpiryDate;
                    dialog.lblHeading.Text = string.Format("Update available quantity for {0} in {1}", selected.Description, Store.Name);
                    // When nothing has been counted yet (0), the dialog starts with the system
                    // stock as its suggestion.
                    dialog.txtQuantity.Quantity = selected.CountedStock == 0 ? selected.ExistingStock : selected.CountedStock;
                    dialog.txtQuantity.Focus();
                    dialog.txtQuantity.SelectAll();
                    dialog.ShowDialog();
                    if (dialog.DialogResult.Value) {
                        // Copies the dialog values onto the displayed row that has the same
                        // product id.
                        var p = Models.First(x => x.ProductId == selected.ProductId);
                        p.CountedStock = dialog.Quantity;
                        p.Cost = dialog.CostPrice;
                        p.ExpiryDate = dialog.txtExpiryDate.SelectedDate;
                        p.CategoryId = dialog.Category.TypeId;
                        // Saves only when the counted stock differs from the existing stock;
                        // unchanged counts are kept in memory but never written.
                        if (p.Difference != 0) {
                            Save(new List<AdjustItem>() { p });
                        }
                    }
                }
            } catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }

        private void btnImportScan_Click(object sender, RoutedEventArgs e) {
            try {
                var wn = new ImportScanDialog(_rep, SelectedStore.StoreId, true);
                wn.ShowDialog();
                if (wn.DialogResult.GetValueOrDefault()) {
                    var items = _rep.GetTempItemsForAdjustment(Store.StoreId);
                    var models = new List<AdjustItem>();
                    // Scanned items whose product is not among the rows currently shown, including
                    // rows hidden by the search filter, are ignored.
                    var matched = items.Where(item => Models.Any(x => x.ProductId == item.ProductId));
                    foreach (var item in matched) {
                        var model = Models.First(x => x.ProductId == item.ProductId);
                        model.CountedStock = item.GetNewCount();
                        model.ExpiryDate = item.Expiry;
                        models.Add(model);
                    }
                    //do confirmation
                    var dlg = new ConfirmBulkAdjustmentDialog(models);
                    dlg.ShowDialog();
                    if (dlg.DialogResult.GetValueOrDefault()) {
                        // Only rows with a cost above zero are saved; if none qualify, nothing is
                        // written and no refresh happens.
                        if (models.Any(x => x.Cost > 0)) {
                            Save(models.Where(x => x.Cost > 0).ToList());
                        }
                    }
                }
            } catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }

        private void Save(List<AdjustItem> products) {
            var now = Shared.Now;
            var adjustments = new List<StockAdjustment>();
            foreach (var item in products) {
                // Every adjustment in one save shares the same timestamp and a "Stock taking"
                // remark with that date.
                var adjustment = new StockAdjustment {
                    TypeId = item.CategoryId,
                    Remarks = string.Format("Stock taking - {0:ddd, MMM dd, yyy}", now),
                    Stock = new Stock {
                        ProductId = item.ProductId,
                        Price = item.Cost,
                        EnteredBy = App.CurrentUser.Username,
                        StaffId = App.CurrentUser.UserId,
                        PercentDiscount = 0,
                        EnteredOn = now,
                        StockIn = item.QuantityGain,
                        StockOut = item.QuantityLoss,
                        StoreId = Store.StoreId,
                        TypeId = (item.QuantityGain > item.QuantityLoss ? (int)StockTypes.AdjustIn : (int)StockTypes.AdjustOut)
                    }
                };
                if (item.ExpiryDate.HasValue) {
                    adjustment.Stock.ExpiryDate = new ExpiryDate() { Date = item.ExpiryDate.Value };
                }
                adjustments.Add(adjustment);
            }
            _rep.Save(adjustments);
            // Reloads products from the repository so the rows show the stock after the
            // adjustment.
            this.Refresh();
        }

        public void Refresh() {
            LoadProducts();
            _adjustTypes = _rep.GetAdjustmentTypes();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e) {
            // Fixed offsets leave room for the header rows; Math.Max stops a negative height when
            // the control is very small.
            lst.Height = Math.Max(0, this.ActualHeight - 120);
            cartWrp.Height = Math.Max(0, this.ActualHeight - 120);
            cartScroll.MaxHeight = Math.Max(0, this.ActualHeight - 158);
        }

        private void mnPrint_Click(object sender, RoutedEventArgs e) {
            // Each print menu item stores its PrintMode as a number in its Uid, which is parsed
            // and cast here.
            Print((PrintMode)Convert.ToInt16(((MenuItem)sender).Uid));
        }

        private void Print(PrintMode action) {
            try {
                var filter = string.Format("General Stock taking for {0:dd MMM yyy}", Shared.Now);
                if (action == PrintMode.ExportToExcel) {
                    // Exports only the rows currently shown, so the search filter limits the
                    // export as well.
                    Common.ExportToExcel(this.Models.Select(x => x.ToStockCountExportItemModel(false)).ToList(), filter, null);
                } else {
                    // The printed report shows system stock and value (ExistingStock,
                    // ExistingValue), not the counted quantities.
                    var models = Models.Select(item => new ReportData() {
                        Code = item.Code,
                        Description = item.Description,
                        Quantity = item.ExistingStock,
                        Price = item.Price,
                        Amount = item.ExistingValue,
                        Filter = string.Format("General Stock taking for {0:dd MMM yyy}", Shared.Now)
                    });
                    Common.Print("StockTaking", models, action, PrintOrientations.Portrait, PrintSize.A4);
                }
            } catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }
    }
}
