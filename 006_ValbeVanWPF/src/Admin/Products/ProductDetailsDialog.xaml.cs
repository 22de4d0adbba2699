/*
 * Shows one product's details and lets the current user change the selling and cost prices, print
 * price tags, and manage price levels, wholesale entries, per-store settings and formula
 * materials. The constructor loads the product and the user's stores through the repository. It
 * then fills the header, prices and logs, and shows each tab or button only for the matching role.
 * Each edit handler opens a modal dialog and, when it reports success, reloads the product with
 * ReFetchProduct before rebinding the affected list. The product's barcode is built once in the
 * constructor and reused for the on-screen image and for both price-tag printouts.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ValbeVan.WPF.Admin.Products
{
	/// <summary>
	/// Interaction logic for ProductDetailsDialog.xaml
	/// </summary>
	public partial class ProductDetailsDialog : ModernDialog
	{
        #region Public Properties
        /// <summary>
        /// Set to true only after the selling price or cost price is saved, so the caller can check
        /// it after the dialog closes to decide whether to reload its own data. Price-level,
        /// wholesale, store and formula edits do not set it.
        /// </summary>
        public bool IsDirty { get; private set; }

        /// <summary>
        /// Write-only binding helper for the price-levels list. Each list setter clears ItemsSource
        /// before assigning the new list and refreshing its default view, so the ListView drops the
        /// old items and rebuilds from the reloaded product.
        /// </summary>
        protected List<Price> Prices
        {
            set
            {
                lstPrices.ItemsSource = null;
                lstPrices.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lstPrices.ItemsSource).Refresh();
            }
        }

        protected List<WholeSale> WholeSales
        {
            set
            {
                lstWholesales.ItemsSource = null;
                lstWholesales.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lstWholesales.ItemsSource).Refresh();
            }
        }

        protected List<StoreProduct> StoreProducts
        {
            set
            {
                lstStores.ItemsSource = null;
                lstStores.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lstStores.ItemsSource).Refresh();
            }
        }

        protected List<ProductFormulaMaterial> FormularItems
        {
            set
            {
                lstFormular.ItemsSource = null;
                lstFormular.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lstFormular.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Repository passed in by the caller and reused by every load, save and delete in this
        /// dialog, as well as by the child dialogs.
        /// </summary>
        readonly Repository.Products _rep;
        /// <summary>
        /// Not readonly because ReFetchProduct replaces it with a fresh copy after each successful
        /// edit, and later handlers read that newer copy.
        /// </summary>
        Product _product;
        /// <summary>
        /// Stores visible to the current user, loaded once. They are used for the location text and
        /// to decide which stores can still be added.
        /// </summary>
        readonly List<Store> _stores;
        /// <summary>
        /// GDI bitmap of the product code's barcode, kept for the dialog's lifetime so the printing
        /// handlers can pass it to the print documents.
        /// </summary>
        readonly System.Drawing.Bitmap _barcodeImage;
        #endregion
        #region Constructors
        public ProductDetailsDialog(Repository.Products rep, int productId)
        {
            _rep = rep;
            InitializeComponent();
            // Reloads the current user by username before any role checks below, so visibility
            // reflects the user's stored roles rather than the copy held since login.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
            _stores = rep.GetStores(App.CurrentUser);

            _product = rep.GetProduct(productId);

            Title = _product.Description;
            Heading.Text = $"{_product.Category.Description}, {_product.Category.Department.Description} - {_product.Code}";
            Desc.Text = "a brand of " + _product.Manufacturer.Name;
            // Appends a location for each store where Shared.GetLocationIn returns a non-empty
            // value. With stores A and B where only B has "Shelf 3", the text becomes "a brand of
            // X; B: Shelf 3".
            foreach (var store in _stores)
            {
                var loc = Shared.GetLocationIn(_product.ProductId, store.StoreId);
                if (!string.IsNullOrEmpty(loc))
                {
                    Desc.Text += $"; {store.Name}: " + loc;
                }
            }
            txtPrice.Text = _product.Price.ToString("N2");
            txtCost.Text = _product.Cost.ToString("N2");
            
            // Both log lists are capped at 500 entries by the second argument.
            lstPriceLogs.ItemsSource = _rep.GetPriceLogViews(_product.ProductId, 500);
            lstLogs.ItemsSource = _rep.GetProductLogs(_product.ProductId, 500);

            // Store and formula tabs are for administrators only. The formula list is bound only
            // when the product has a formula, so the tab stays empty otherwise.
            if (App.CurrentUser.HasRole(Roles.Administrator))
            {
                StoreProducts = _product.StoreProducts.ToList();
                if (_product.ProductFormula != null)
                {
                    FormularItems = _product.ProductFormula.ProductFormulaMaterials.ToList();
                }
                tbStores.Visibility = Visibility.Visible;
                tbFormular.Visibility = Visibility.Visible;
            }
            if (App.CurrentUser.HasRole(Roles.EditCost))
            {
                btnCost.Visibility = Visibility.Visible;
            }
            if (App.CurrentUser.HasRole(Roles.EditRetailPrice))
            {
                btnPrice.Visibility = Visibility.Visible;
            }
            // The cost box is shown to anyone who can edit or view cost, so a user with EditCost
            // gets both the value and the change button.
            wrpCost.Visibility = (App.CurrentUser.HasRole(Roles.EditCost)
                || App.CurrentUser.HasRole(Roles.ViewCost)) ? Visibility.Visible : Visibility.Collapsed;
            if (App.CurrentUser.HasRole(Roles.ManagePriceLevels))
            {
                Prices = _product.Prices.ToList();
                tbPrices.Visibility = Visibility.Visible;
            }
            // Wholesale management needs both the configuration switch and the ManageWholeSales
            // role. If either is missing, the tab stays hidden and its list is never bound.
            if (App.Config.EnableWholeSale)
            {
                if (App.CurrentUser.HasRole(Roles.ManageWholeSales))
                {
                    WholeSales = _product.WholeSales.ToList();
                    tbWholesales.Visibility = Visibility.Visible;
                }
            }
            // The barcode is generated from the product code, and ToBitmapSource gives the Image
            // control a WPF copy of it.
            _barcodeImage = new System.Drawing.Bitmap(Shared.GenerateBarcode(_product.Code, true));

            Img.Source = ToBitmapSource(_barcodeImage);
        }
        #endregion
        #region Price Change
        /// <summary>
        /// Chooses the editor from the product's price items. With more than two (for example
        /// three), PriceChangeDialog takes over and the product is reloaded. With two or fewer, a
        /// plain price prompt saves a single SellingPrice item together with an update log.
        /// </summary>
        private void btnPrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_product.PriceItems.Count() > 2)
                {
                    Window dialog = new PriceChangeDialog(_rep, _product);
                    dialog.ShowDialog();
                    // Reading Value assumes ShowDialog always leaves DialogResult set to true or
                    // false.
                    if (dialog.DialogResult.Value)
                    {
                        ReFetchProduct();
                        IsDirty = true;
                    }
                }
                else
                {
                    var dialog = new Dialogs.PriceDialog();
                    dialog.Title = "Change Selling Price";
                    dialog.txHeader.Text = $"You are about to change selling price for {_product.Description}, please enter the new selling price price in the space provided below.";
                    dialog.Price = _product.Price;
                    dialog.ShowDialog();
                    if (dialog.DialogResult.Value)
                    {
                        // The PriceItem reuses the product id as PriceId and carries the current
                        // markup. The log text is built from _product.Price before the save, so it
                        // records the old and new values.
                        _rep.Save(new List<PriceItem>()
                        {
                            new PriceItem(){Type = PriceTypes.SellingPrice, ProductId = _product.ProductId, Price = dialog.Price,
                                Description = "Selling Price", PriceId = _product.ProductId, Markup = _product.Markup }
                        }, _product.Markup, _product.ProductId, new List<Log>()
                                {
                                    new Log()
                                    {
                                        Date = Shared.Now, 
                                        Description = $"The retail price of {_product.Description} was changed from {_product.Price:N2} to {dialog.Price:N2}",
                                        StaffUId = App.CurrentUser.GetUniversalId(),
                                        ItemUId = _product.UniversalId,
                                         Type = LogTypes.Update,
                                         OutletId = App.Config.OutletId
                                    }
                                }, App.CurrentUser);
                        // Only the displayed text is updated here. _product still holds the
                        // previous price until it is reloaded.
                        txtPrice.Text = dialog.Price.ToString();
                        IsDirty = true;
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Replaces the cached product with a fresh load by id. Every Refresh* method calls it
        /// first so the rebound lists come from the saved state and not from stale collections.
        /// </summary>
        private void ReFetchProduct()
        {
            _product = _rep.GetProduct(_product.ProductId);
        }

        /// <summary>
        /// Saves a single CostPrice item, with no markup on the item itself, and an update log.
        /// GetValueOrDefault treats a closed dialog with no result as a cancel.
        /// </summary>
        private void btnCost_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new Dialogs.PriceDialog();
                dialog.Title = "Change Cost Price";
                dialog.txHeader.Text = "You are about to change cost price for " + _product.Description + ", please enter the new cost price price in the space provided below.";
                dialog.Price = _product.Cost;
                dialog.ShowDialog();
                if (dialog.DialogResult.GetValueOrDefault())
                {
                    _rep.Save(new List<PriceItem>()
                        {
                            new PriceItem(){Type = PriceTypes.CostPrice, ProductId = _product.ProductId, Price = dialog.Price,
                                Description = "Cost Price", PriceId = _product.ProductId }
                        }, _product.Markup, _product.ProductId, new List<Log>()
                            { new Log()
                                {
                                    Date = Shared.Now, 
                                    Description = $"The cost price of {_product.Description} was changed from {_product.Cost:N2} to {dialog.Price:N2}",
                                    StaffUId = App.CurrentUser.GetUniversalId(),
                                     ItemUId = _product.UniversalId,
                                     Type = LogTypes.Update,
                                     OutletId = App.Config.OutletId
                                } }, App.CurrentUser);
                    txtCost.Text = dialog.Price.ToString();
                    IsDirty = true;

                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        #endregion
        #region Printing

        /// <summary>
        /// Prints a price tag on the barcode printer. The MenuItem's Uid must be a numeric string,
        /// which is converted to Int16 and cast to BarcodePrintMode.
        /// </summary>
        private void PrintPriceTag(object sender, RoutedEventArgs e)
        {
            try
            {
                var option = (BarcodePrintMode)Convert.ToInt16(((MenuItem)sender).Uid);

                // Starts from the displayed selling price text. For example, "1,250.00" is parsed
                // with the current culture to 1250.00.
                var price = Convert.ToDecimal(txtPrice.Text);
                short copies = 1;
                // Offers every price profile to the print dialog as an Id/Description pair.
                var ppl = Shared.GetPriceProfiles(true, false, "", "")
                            .Select(x => new ListItem { Id = x.ProfileId, Description = x.Description }).ToList();
                var d = new BarcodePrintDialog(option, ppl, false);
                d.ShowDialog();
                if (d.DialogResult.GetValueOrDefault())
                {
                    copies = d.Copies;
                    // A chosen profile (id above zero) overrides the price with the first profile
                    // price found. When the product has no price for that profile, the displayed
                    // price is kept.
                    if (d.ProfileId > 0)
                    {
                        var profilePrices = Shared.GetProfilePriceByProfile(_product.ProductId, d.ProfileId).ToList();
                        if (profilePrices.Any())
                        {
                            price = profilePrices.First().Price;
                        }
                    }

                    // The using block disposes the print document after Print returns. The page
                    // width of 24 is passed through unchanged.
                    using (BarcodeDocument doc = new BarcodeDocument()
                    {
                        BarcodeData = _barcodeImage,
                        Data = new Entities.BarcodeData() { Product = _product.Description, Price = price },
                        Pagewidth = 24,
                        PrinterName = App.AppSettings.BarcodePrinter.Name,
                        PrintMode = option,
                        Copies = copies
                    })
                    {
                        doc.Print();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Receipt-printer variant of the price tag. The print dialog is opened with true as its
        /// third argument, the copy count is not read, and the tag is rendered through the
        /// "ReceiptPriceTag" report.
        /// </summary>
        private void PrintPriceTagReceipt(object sender, RoutedEventArgs e)
        {
            
            try
            {
                var option =  Convert.ToInt16(((MenuItem)sender).Uid);

                var price = Convert.ToDecimal(txtPrice.Text);
                
                var ppl = Shared.GetPriceProfiles(true, false, "", "")
                            .Select(x => new ListItem { Id = x.ProfileId, Description = x.Description }).ToList();
                var d = new BarcodePrintDialog((BarcodePrintMode)option, ppl, true);
                d.ShowDialog();
                if (d.DialogResult.GetValueOrDefault())
                {
                    if (d.ProfileId > 0)
                    {
                        var profilePrices = Shared.GetProfilePriceByProfile(_product.ProductId, d.ProfileId).ToList();
                        if (profilePrices.Any())
                        {
                            price = profilePrices[0].Price;
                        }
                    }
                    // Splitting an empty string on ',' gives a one-element array, so the Select
                    // yields exactly one ReportData record. The barcode bitmap is converted to
                    // bytes for the report.
                    using (ReportDocument doc = new ReportDocument("ReceiptPriceTag", string.Empty.Split(',').Select(x => new ReportData()
                    {
                        Product = _product.Description,
                        Price = price,
                        BarcodeImage = Shared.ImageToByte(_barcodeImage)
                    })))
                    {
                        // Printing is silent, goes to the configured receipt printer, and uses
                        // that printer's page width.
                        doc.Action = PrintMode.SilentPrint;
                        doc.Orientation = PrintOrientations.Default;
                        doc.Size = PrintSize.Standard;
                        doc.PrinterName = App.AppSettings.ReceiptPrinter.Name;
                        doc.PageWidth = App.AppSettings.ReceiptPrinter.PageWidth;

                        doc.Print();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        #endregion
        #region Price Levels
        /// <summary>
        /// Reloads the product and rebinds its price levels. It is called after each successful
        /// add, edit or delete.
        /// </summary>
        void RefreshPriceList()
        {
            ReFetchProduct();
            Prices = _product.Prices.ToList();
        }

        /// <summary>
        /// Opens the price-level editor for a new level on this product, and rebinds the list only
        /// when the editor returns true.
        /// </summary>
        private void lmNewPriceLevel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window d = new PriceDialog(_rep, _product);
                d.ShowDialog();
                if (d.DialogResult.Value)
                {
                    RefreshPriceList();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be added, " + ex.Message);
            }
        }

        /// <summary>
        /// Does nothing when no row is selected. Otherwise it edits the selected Price in place
        /// through the same editor.
        /// </summary>
        private void lmEditPriceLevel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstPrices.SelectedIndex >= 0)
                {
                    Window d = new PriceDialog(_rep, (Price)lstPrices.SelectedItem);
                    d.ShowDialog();
                    if (d.DialogResult.Value)
                    {
                        RefreshPriceList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be updated, " + ex.Message);
            }
        }

        private void lmDeletePriceLevel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstPrices.SelectedIndex >= 0)
                {
                    var pr = ((Price)lstPrices.SelectedItem);
                    // Deletion runs only on an explicit Yes. The list is then reloaded from the
                    // repository instead of removing the row locally.
                    if (App.Alert($"Are you sure you want to delete the selected price: {pr.Description}", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(pr);
                        RefreshPriceList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        #endregion
        #region Wholesales
        /// <summary>
        /// Reloads the product and rebinds its wholesale entries after each successful change.
        /// </summary>
        void RefreshWholesaleList()
        {
            ReFetchProduct();
            WholeSales = _product.WholeSales.ToList();
        }

        /// <summary>
        /// Opens the wholesale editor for a new entry on this product.
        /// </summary>
        private void lmNewWholesale_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window d = new WholesaleDialog(_rep, _product);
                d.ShowDialog();
                if (d.DialogResult.Value)
                {
                    RefreshWholesaleList();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be added, " + ex.Message);
            }
        }

        /// <summary>
        /// Edits the selected wholesale entry. Nothing happens without a selection.
        /// </summary>
        private void lmEditWholesale_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstWholesales.SelectedIndex >= 0)
                {
                    Window d = new WholesaleDialog(_rep, (WholeSale)lstWholesales.SelectedItem);
                    d.ShowDialog();
                    if (d.DialogResult.Value)
                    {
                        RefreshWholesaleList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be updated, " + ex.Message);
            }
        }

        /// <summary>
        /// Builds a separate barcode from the selected wholesale entry's own code and shows it. A
        /// null description is passed as an empty string.
        /// </summary>
        private void lmWSBarcode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstWholesales.SelectedIndex >= 0)
                {
                    var ws = (WholeSale)lstWholesales.SelectedItem;
                    // The bitmap is disposed when the using block ends. Because ShowDialog is
                    // modal, that happens only after the barcode dialog has closed.
                    using (var img = new System.Drawing.Bitmap(Shared.GenerateBarcode(ws.Code, true)))
                    {
                        Window dialog = new BarcodeDialog(ws.Description ?? "", ws.FullDescription, ws.BulkPrice,
                            img)
                        {
                            Img =
                            {
                                Source = ToBitmapSource(img),
                            }
                        };

                        dialog.ShowDialog();
                    }

                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void lmDeleteWholesale_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstWholesales.SelectedIndex >= 0)
                {
                    var ws = ((WholeSale)lstWholesales.SelectedItem);
                    // Compares the result's name in lower case, so only MessageBoxResult.Yes
                    // ("Yes") goes ahead with the delete.
                    if (App.Alert($"Are you sure you want to delete {ws.Description}", MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                    {
                        _rep.Delete(ws);
                        RefreshWholesaleList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        #endregion
        #region Store Invetory
        /// <summary>
        /// Reloads the product and rebinds its per-store settings.
        /// </summary>
        void RefreshStores()
        {
            ReFetchProduct();
            StoreProducts = _product.StoreProducts.ToList();
        }

        private void lmNewStore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Offers only the user's stores that have no StoreProduct for this product yet. If
                // the user has stores A, B and C and A is already set up, the dialog lists B and
                // C. When every store is set up, nothing is shown.
                var stores = _stores.Where(x => !_product.StoreProducts.Select(o => o.StoreId).Contains(x.StoreId)).ToList();
                if (stores.Any())
                {
                    Window d = new StoreProductDialog(_rep, _product, stores);
                    d.ShowDialog();
                    if (d.DialogResult.Value)
                    {
                        RefreshStores();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be added, " + ex.Message);
            }
        }

        /// <summary>
        /// Edits the selected store setting through the same dialog, using its single-argument
        /// form.
        /// </summary>
        private void lmEditStore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstStores.SelectedIndex >= 0)
                {
                    Window d = new StoreProductDialog(_rep, (StoreProduct)lstStores.SelectedItem);
                    d.ShowDialog();
                    if (d.DialogResult.Value)
                    {
                        RefreshStores();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be updated, " + ex.Message);
            }
        }

        /// <summary>
        /// Deletes the selected store setting after confirmation, then reloads the list.
        /// </summary>
        private void lmDeleteStore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstStores.SelectedIndex >= 0)
                {
                    var storeProduct = ((StoreProduct)lstStores.SelectedItem);
                    if (App.Alert("Are you sure you want to delete the selected store settings", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(storeProduct);
                        RefreshStores();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }


        #endregion
        #region Formular Products
        /// <summary>
        /// The null-conditional skips ProductFormulaMaterials when the product has no formula, and
        /// assigns null to the list instead.
        /// </summary>
        void RefreshFormularProducts()
        {
            ReFetchProduct();
            FormularItems = _product.ProductFormula?.ProductFormulaMaterials.ToList();
        }

        /// <summary>
        /// Common.AddFormulaMaterial returns whether a material was added. The list is reloaded
        /// only in that case.
        /// </summary>
        private void lmAddFormularProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Common.AddFormulaMaterial(_rep, _product.ProductId))
                    RefreshFormularProducts();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRemoveFormularProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstFormular.SelectedIndex >= 0)
                {
                    var material = (ProductFormulaMaterial)lstFormular.SelectedItem;
                    // The prompt reads material.Product, so each formula material must have its
                    // Product loaded.
                    if (App.Alert($"Are you sure you want to remove {material.Product.Description} from {_product.Description}?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(material);
                        RefreshFormularProducts();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be removed, " + ex.Message);
            }
        }

        /// <summary>
        /// Removes all of this product's formula materials with one repository call by product id,
        /// after confirmation.
        /// </summary>
        private void lmClearFormularProducts_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (App.Alert($"Are you sure you want to remove all products from {_product.Description}?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    _rep.ClearFormularItems(_product.ProductId);
                    RefreshFormularProducts();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be removed, " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// GDI function that releases the HBITMAP created by Bitmap.GetHbitmap.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Converts a System.Drawing bitmap into a WPF BitmapSource. GetHbitmap allocates a new GDI
        /// handle on each call, and the finally block deletes it even if the conversion throws, so
        /// repeated conversions do not use up GDI handles.
        /// </summary>
        private static BitmapSource ToBitmapSource(System.Drawing.Bitmap bmp)
        {
            var hBitmap = bmp.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
