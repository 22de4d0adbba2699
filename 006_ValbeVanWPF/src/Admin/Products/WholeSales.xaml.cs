/*
 * Pairs a searchable product list with the wholesale definitions of the chosen product, and offers
 * add, edit, delete, barcode and export actions on those definitions. Refresh loads every product
 * into OProducts, the unfiltered source the search box filters, and binds it through Products,
 * which selects the first row; selecting a product loads its definitions and retitles the heading.
 * View all clears the product selection and loads every definition, and RefreshList, run after
 * each dialog or delete, reloads either the selected product's definitions or all of them when
 * none is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>
    /// Interaction logic for WholeSales.xaml
    /// </summary>
    public partial class WholeSales : UserControl
    {
        readonly Repository.Products _rep = new Repository.Products();

        /// <summary>
        /// Full product list from the last Refresh; filtering reads it but never replaces it.
        /// </summary>
        public IEnumerable<ValbeVan.Entities.Product> OProducts { get; set; }

        /// <summary>
        /// Win32 call that releases a GDI object; the handle from Bitmap.GetHbitmap is not freed by
        /// the .NET bitmap itself and must be passed here.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        
        public WholeSales()
        {
            InitializeComponent();
        }

        #region Properties

        protected List<ValbeVan.Entities.Product> Products {
            get => (List<Entities.Product>)lstProducts.ItemsSource;
            set
            {
                lstProducts.ItemsSource = null;
                lstProducts.ItemsSource = (from x in value
                                           orderby x.Description
                                           select x).ToList();
                CollectionViewSource.GetDefaultView(lstProducts.ItemsSource).Refresh();
                // After each bind the first row is selected, so loading or filtering also changes
                // the current product.
                lstProducts.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Write-only: handlers read lstWholesales.SelectedItem directly rather than reading back
        /// through this property.
        /// </summary>
        protected List<ValbeVan.Entities.WholeSale> Wholesales
        {
            set
            {
                lstWholesales.ItemsSource = null;
                // Definitions are always shown sorted by description, whatever order the
                // repository returns.
                lstWholesales.ItemsSource = (from x in value
                                             orderby x.Description
                                             select x).ToList();
                CollectionViewSource.GetDefaultView(lstWholesales.ItemsSource).Refresh();
            }
        }

        #endregion
        private void this_loaded(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {
            // A failed load is swallowed by the empty catch, leaving the previous lists in place.
            try
            {
                OProducts = _rep.GetProducts().ToList();
                Products = OProducts.ToList();
                // Clearing the search box after a reload keeps it consistent with the unfiltered
                // list just bound.
                txtQ.Text = "";
                lstProducts.Focus();
            }
            catch { }
        }

        private void RefreshList()
        {
            try
            {
                // With no product selected, for example after View all sets the index to -1, every
                // definition is reloaded instead of one product's.
                if (lstProducts.SelectedIndex >= 0)
                {
                    var prod = (ValbeVan.Entities.Product)lstProducts.SelectedItem;
                    Wholesales = _rep.GetWholesales(prod.ProductId).ToList();
                }
                else
                    Wholesales = _rep.GetWholesales().ToList();
            }
            catch { }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Case-insensitive match on description, generic name, code, category, department,
                // manufacturer or any location. A null generic name, code, category, department or
                // manufacturer counts as no match; other failures are swallowed by the catch.
                Products = OProducts.Where(x => x.Description.ToLower().Contains(txtQ.Text.ToLower())
                                             || x.GenericName?.ToLower().Contains(txtQ.Text.ToLower()) == true
                                                         || x.Code?.ToLower().Contains(txtQ.Text.ToLower()) == true
                                                         || x.Category?.Description?.ToLower().Contains(txtQ.Text.ToLower()) == true
                                                         || x.Category?.Department?.Description?.ToLower().Contains(txtQ.Text.ToLower()) == true
                                                         || x.Manufacturer?.Name?.ToLower().Contains(txtQ.Text.ToLower()) == true
                                                         || string.Join(",", x.ProductLocations.Select(o => o.Location.Description).ToArray()).ToLower().Contains(txtQ.Text.ToLower()))
                                              .ToList();
            }
            catch { }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index -1, as set by View all, skips the reload, so the heading and list that
                // View all wrote stay in place.
                if (lstProducts.SelectedIndex >= 0)
                {
                    var prod = (ValbeVan.Entities.Product)lstProducts.SelectedItem;
                    Heading.Text = $"{prod.Description} Wholesale definitions".ToUpper();
                    Wholesales = _rep.GetWholesales(prod.ProductId).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A new definition needs a selected product, which is handed to the dialog;
                // nothing happens otherwise.
                if (lstProducts.SelectedIndex >= 0)
                {
                    var prod = (ValbeVan.Entities.Product)lstProducts.SelectedItem;
                    var d = new WholesaleDialog(_rep, prod);
                    d.ShowDialog();
                    // The dialog is modal, and the definitions list is reloaded only when it
                    // reports success through DialogResult true.
                    if (d.DialogResult == true)
                    {
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be added, " + ex.Message);
            }
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstWholesales.SelectedIndex >= 0)
                {
                    var wholesale = (ValbeVan.Entities.WholeSale)lstWholesales.SelectedItem;
                    // The edit dialog gets the definition itself rather than its product.
                    var d = new WholesaleDialog(_rep, wholesale);
                    d.ShowDialog();
                    if (d.DialogResult == true)
                    {
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be updated, " + ex.Message);
            }
        }

        private void lmBarcode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstWholesales.SelectedIndex >= 0)
                {
                    // Only a selected definition gets a barcode, generated from its Code.
                    var wholesale = (Entities.WholeSale)lstWholesales.SelectedItem;
                    // The bitmap is converted to a WPF source for display and disposed once the
                    // dialog closes. The HBITMAP from GetHbitmap is released once the dialog closes.
                    var img = new System.Drawing.Bitmap(Shared.GenerateBarcode(wholesale.Code, true));
                    var hBitmap = img.GetHbitmap();
                    var bc = new BarcodeDialog(wholesale.Description, wholesale.FullDescription, wholesale.Price, img)
                    {
                        Img =
                        {
                            Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                hBitmap,
                                IntPtr.Zero,
                                Int32Rect.Empty,
                                BitmapSizeOptions.FromEmptyOptions())
                        }
                    };
                    bc.ShowDialog();
                    DeleteObject(hBitmap);
                    img.Dispose();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstWholesales.SelectedIndex >= 0)
                {
                    var itm = (ValbeVan.Entities.WholeSale)lstWholesales.SelectedItem;
                    // MessageBoxResult.Yes becomes the text yes here, so only a Yes answer
                    // deletes.
                    if (App.Alert("Are you sure you want to delete " + itm.Description, MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                    {
                        // RefreshList runs only after Delete returns; a repository error skips it
                        // and is reported with the prefix below.
                        _rep.Delete(itm);
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void btnViewAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing the selection first makes later RefreshList calls load all definitions
                // rather than one product's.
                lstProducts.SelectedIndex = -1;
                Heading.Text = "All Wholesale definitions".ToUpper();
                Wholesales = _rep.GetWholesales().ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Exports every definition from the repository, ignoring the current product
                // selection and search text.
                Common.ExportToExcel<ValbeVan.Entities.WholeSale>(_rep.GetWholesales().ToList(), "", null);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each list follows the control's height less a fixed offset, 113 and 83, clamped at 0
            // so a shrunken control never gives a negative height.
            lstProducts.Height = Math.Max(0, ActualHeight - 113);
            lstWholesales.Height = Math.Max(0, ActualHeight - 83);
        }
    }
}
