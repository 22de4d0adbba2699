/*
 * Runs the admin product page. Once the page is loaded it pulls products, brands, categories and
 * filter lists from the repository and keeps the full product and brand lists in fields. The grid
 * only ever shows a filtered copy of those lists. Every filter control funnels into Search:
 * manufacturer, department, category, pricing, the brand panel, the linked toggle and the tag
 * search. Search rebuilds the visible list from the cached _products. Context-menu actions open
 * dialogs or call the repository with the selected rows; when they report a change, RefreshList
 * reloads the cache and reapplies the current filters. The constructor decides once, from the
 * current user's roles, which menu items, buttons and profit columns appear.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class Products
    {
        #region member variables

        /// <summary>
        /// One repository instance is shared by every dialog and repository call on this page, so
        /// all of them work through the same object.
        /// </summary>
        private readonly ValbeVan.Repository.Products _rep = new ValbeVan.Repository.Products();
        /// <summary>
        /// Sorting state handed by reference to Common.OrderGridView, so the last sorted column
        /// path survives between header clicks.
        /// </summary>
        private string _path = string.Empty;
        /// <summary>
        /// Set only in the constructor when the user has the Add role; later read to show the link
        /// menu items and the remove-from-brand item.
        /// </summary>
        public readonly bool _canUpdateProduct;
        /// <summary>
        /// Full, unfiltered product cache; Search always starts from this list, never from what the
        /// grid currently shows.
        /// </summary>
        public List<ProductView> _products;
        public List<BrandView> _brands;
        /// <summary>
        /// Full category list; the department handler builds narrowed copies from it and never
        /// changes this list itself.
        /// </summary>
        public List<ListItem> _categories;
        /// <summary>
        /// Sort direction, kept across header clicks together with _path.
        /// </summary>
        private bool _descending;

        /// <summary>
        /// Native GDI call used to release the bitmap handle created for the barcode preview.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        #endregion

        #region constructor

        public Products()
        {
            InitializeComponent();
            // Default heading; lstBrands_SelectionChanged replaces it while a brand is selected.
            Heading.Text = "ALL PRODUCTS";

            //Check roles
            if (App.CurrentUser.HasRole(Roles.Add))
            {
                // Remembered so that the link items further down and the remove-from-brand item
                // can follow the same Add role.
                _canUpdateProduct = true;
                // Each of these items takes the page's own current Visibility value rather than a
                // fixed constant.
                sepModi.Visibility = Visibility;
                lmNew.Visibility = Visibility;
                lmEdit.Visibility = Visibility;
                lmMoveToManufacturer.Visibility = Visibility;
                lmMoveToCategory.Visibility = Visibility;
                lmMoveToBrand.Visibility = Visibility;

                //Create page operations
                btnBrands.Visibility = Visibility;
                btnTags.Visibility = Visibility;
                btnAddProduct.Visibility = Visibility;

                // Merge is checked only inside the Add branch, so a user with Merge but without
                // Add never gets the merge item.
                if (App.CurrentUser.HasRole(Roles.Merge))
                {
                    lmMerge.Visibility = Visibility;
                }
            }

            if (App.CurrentUser.HasRole(Roles.SeeProfits))
            {
                // The cost, markup, margin and profit columns get a width of 90 only for users who
                // may see profits.
                colCost.Width = 90;
                colMarkup.Width = 90;
                colMargin.Width = 90;
                colProfit.Width = 90;
            }

            // Either the price role or the stock role is enough for the change-price item.
            if (App.CurrentUser.HasRole(Roles.UpdatePrice) || App.CurrentUser.HasRole(Roles.ChangeStock))
            {
                sepModi.Visibility = Visibility;
                lmChangePrice.Visibility = Visibility;
                // Apply markup additionally needs both UpdatePrice and UpdateMarkup.
                if (App.CurrentUser.HasRole(Roles.UpdatePrice)
                    && App.CurrentUser.HasRole(Roles.UpdateMarkup))
                {
                    lmApplyMarkup.Visibility = Visibility;
                }
            }

            if (App.CurrentUser.HasRole(Roles.Void))
            {
                sepDel.Visibility = Visibility;
                lmDelete.Visibility = Visibility;
            }

            if (_canUpdateProduct)
            {
                sepLink.Visibility = Visibility;
                lmLinkUniversal.Visibility = Visibility;
                lmToggleUniversal.Visibility = Visibility;
                // Sets the toggle's initial header; _showOnlyLinked is still null here, so it
                // reads "Show Only Linked Products".
                UpdateToggleUniversalLabel();
            }
        }

        #endregion

        #region properties

        protected ListItem SelectedManufacturer { get { return cmbManufacturer.SelectedItem as ListItem; } }
        protected ListItem SelectedDepartment { get { return cmbDepartment.SelectedItem as ListItem; } }
        protected ListItem SelectedCategory { get { return cmbCategory.SelectedItem as ListItem; } }
        protected BrandView SelectedBrand { get { return lstBrands.SelectedItem as BrandView; } }

        /// <summary>
        /// Typed view over the grid's ItemsSource; the getter cast assumes only a
        /// List&lt;ProductView&gt; is ever assigned.
        /// </summary>
        protected List<ProductView> Models
        {
            get { return (List<ProductView>)lst.ItemsSource; }
            set
            {
                // Clearing to null first forces a rebind even when the same list instance is
                // assigned again, and the refresh then updates the default view.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        protected List<BrandView> Brands
        {
            get { return (List<BrandView>)lstBrands.ItemsSource; }
            set
            {
                lstBrands.ItemsSource = null;
                lstBrands.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lstBrands.ItemsSource).Refresh();

            }
        }

        /// <summary>
        /// Starts as null so no link filter applies; only lmToggleUniversal_Click changes it.
        /// </summary>
        private bool? _showOnlyLinked = null;

        #endregion

        /// <summary>
        /// Sorting order of the column clicked
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // OrderGridView receives the current list and the clicked header and may update _path
            // and _descending; its result is shown in the grid.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        #region methods

        private void LoadData()
        {
            try
            {
                // Profile products are updated before anything is read, so the lists fetched below
                // reflect that update.
                _rep.UpdateProfileProducts();
                // _categories and _products are filled before any combo index is set. Setting an
                // index raises the selection handlers, which read both fields.
                _categories = ValbeVan.Repository.Report.GetCategories("Categories");
                _products = _rep.GetProductViews();
                _brands = _rep.GetBrandViews(true);

                cmbManufacturer.ItemsSource = ValbeVan.Repository.Report.GetManufacturers("Manufacturers");
                cmbDepartment.ItemsSource = ValbeVan.Repository.Report.GetDepartments("Departments");
                cmbPricing.ItemsSource = ValbeVan.Repository.Report.GetPriceCostFilter("Pricing");
                cmbCategory.ItemsSource = _categories;

                // Index 0 is treated by Search as "no filter" for every combo, so these lines
                // reset all filters. Each assignment can itself raise a handler that runs Search.
                cmbManufacturer.SelectedIndex = 0;
                cmbDepartment.SelectedIndex = 0;
                cmbPricing.SelectedIndex = 0;

                // The grid ends up showing the whole unfiltered cache, whatever the handlers above
                // computed.
                Models = _products;
                Brands = _brands;

                lst.Focus();



            }
            catch (Exception ex)
            {
                // Any load failure is shown to the user; fields filled before the failure keep
                // their values.
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Reloads the product cache and reapplies every current filter. The empty catch means a
        /// failed reload leaves the previous grid contents in place.
        /// </summary>
        private void RefreshList()
        {
            try
            {
                _products = _rep.GetProductViews();
                Search();
            }
            catch { }
        }

        /// <summary>
        /// Clears the tag search text before reloading, so the reloaded list is filtered only by
        /// the combos, brand and link toggle.
        /// </summary>
        private void Refresh()
        {
            try
            {
                txtSearch.Text = "";
                RefreshList();
            }
            catch { }
        }

        #endregion

        #region events

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        #region textChanged

        private void txtSearch_OnTextChanged(object sender, string e)
        {
            Search();
        }

        private void cmbManufacturer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Search();
        }

        private void cmbDepartment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The guard skips the transient -1 selection, for example while ItemsSource is
                // being replaced.
                if (cmbDepartment.SelectedIndex >= 0)
                {
                    // A department Id above 0 means a real department; any other Id brings back
                    // the full category list.
                    if (SelectedDepartment.Id > 0)
                    {
                        // Only categories whose GroupId matches the department are kept, for
                        // example GroupId 3 for department 3.
                        List<ListItem> cate = _categories.Where(x => x.GroupId == SelectedDepartment.Id).ToList();
                        // The inserted heading at index 0 has Id -1, so Search's "index above 0"
                        // rule still treats it as "all categories of this department".
                        cate.Insert(0,
                                new ListItem() { Id = -1, Description = SelectedDepartment.Description + " Categories" });
                        cmbCategory.ItemsSource = cate;
                    }
                    else
                    {
                        cmbCategory.ItemsSource = _categories;
                    }
                    // Resets the category to its heading entry; this may also raise
                    // cmbCategory_SelectionChanged before the explicit Search below.
                    cmbCategory.SelectedIndex = 0;
                    Search();
                }

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void cmbCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Search();
        }

        private void cmbPricing_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Search();
        }

        #endregion

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Pricing and the brand panel are not reset here; only the manufacturer, department,
            // category and search text are.
            cmbManufacturer.SelectedIndex = 0;
            cmbDepartment.SelectedIndex = 0;
            cmbCategory.SelectedIndex = 0;
            txtSearch.Text = "";
            Search();
        }

        // filter

        private void Search()
        {
            // Builds the visible list from the full cache by chaining filters; each filter narrows
            // the result of the one before.
            try
            {
                List<ProductView> list = _products;
                // In every combo, index 0 is the "all" entry, so a filter applies only for an
                // index above 0.
                if (cmbManufacturer.SelectedIndex > 0)
                {
                    list = list.Where(x => x.ManufacturerId == SelectedManufacturer.Id).ToList();
                }
                if (cmbDepartment.SelectedIndex > 0)
                {
                    list = list.Where(x => x.DepartmentId == SelectedDepartment.Id).ToList();
                }
                if (cmbCategory.SelectedIndex > 0)
                {
                    list = list.Where(x => x.CategoryId == SelectedCategory.Id).ToList();
                }
                // The brand at index 0 of the brand list never filters, in the same way as the
                // combos.
                if (lstBrands.SelectedIndex > 0)
                {
                    list = list.Where(x => x.BrandId == SelectedBrand.Id).ToList();
                }
                if (cmbPricing.SelectedIndex > 0)
                {
                    // The selected pricing item's Id is read as a PriceCostFilter. For example,
                    // Price 10 and CostPrice 8 passes Profit, 8 and 8 passes NoProfit, and 7 and 8
                    // passes Loss. Any other value leaves the list unchanged.
                    switch ((PriceCostFilter)((ListItem)cmbPricing.SelectedItem).Id)
                    {
                        case PriceCostFilter.Profit:
                            list = list.Where(x => x.Price > x.CostPrice).ToList();
                            break;

                        case PriceCostFilter.NoProfit:
                            list = list.Where(x => x.Price == x.CostPrice).ToList();
                            break;

                        case PriceCostFilter.Loss:
                            list = list.Where(x => x.Price < x.CostPrice).ToList();
                            break;
                    }
                }

                // There are three states: null shows all products, true shows only those with
                // ValbeVanId above 0, and false shows those with ValbeVanId 0 or below.
                if (_showOnlyLinked != null)
                {
                    // Products are split on ValbeVanId: the true state keeps values above 0, the
                    // false state keeps the rest.
                    if (_showOnlyLinked.Value)
                        list = list.Where(x => x.ValbeVanId > 0).ToList();
                    else
                        list = list.Where(x => x.ValbeVanId <= 0).ToList();
                }

                //Search
                if (!string.IsNullOrEmpty(txtSearch.Text))
                    list = list.Where(x => x.Tags.ToLower().Contains(txtSearch.Text.ToLower())).ToList();

                // Assigned only after every filter succeeds, so a failure leaves the grid as it
                // was.
                Models = list;
            }
            catch (Exception ex)
            {
                // Failures here are only written to debug output; the user sees no alert.
                Debug.WriteLine(ex.Message);
            }
        }

        private void lmNewProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A new-product dialog is created, with the brand panel's selection applied
                // beforehand when there is one.
                var diag = new ProductDialog(_rep);
                TrySetBrand(diag).ShowDialog();
                if (diag.DialogResult == true)
                {
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Product could not be added, " + ex.Message);
            }
        }

        /// <summary>
        /// Pre-fills the dialog's brand only when a brand with Id above 0 is selected, and returns
        /// the same dialog so the call can be chained with ShowDialog.
        /// </summary>
        private ProductDialog TrySetBrand(ProductDialog diag)
        {
            if (lstBrands.SelectedItem != null)
            {
                if (lstBrands.SelectedItem is BrandView brand)
                {
                    if (brand.Id > 0)
                    {
                        diag.SetBrand(brand);
                    }
                }
            }

            return diag;
        }

        private void lmEditProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // The full product is fetched from the repository by ProductId instead of
                    // editing the grid's view row directly.
                    var diag = new ProductDialog(_rep, _rep.GetProduct(((ProductView)lst.SelectedItem).ProductId));
                    TrySetBrand(diag).ShowDialog();
                    if (diag.DialogResult == true)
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

        /// <summary>
        /// Hands every selected row, not just the focused one, to Common.Merge, then reloads the
        /// list.
        /// </summary>
        private void lmMerge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    //Get selected ids
                    var products = lst.SelectedItems.Cast<ProductView>().ToList();

                    Common.Merge(products, _rep);
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        /// <summary>
        /// Disables every selected product after a confirmation.
        /// </summary>
        private void lmDeleteProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    //Get selected ids
                    var products = lst.SelectedItems.Cast<ProductView>();

                    // Confirm action
                    if (App.Alert("Are you sure you want to disable the selected product(s)", MessageBoxButton.YesNo) ==
                        MessageBoxResult.Yes)
                    {
                        // Products are identified by UniversalId here, not ProductId, and the
                        // current username is passed along. The selection is turned into an array
                        // before RefreshList replaces the grid's items.
                        _rep.SwitchProductItem(ProductSwitchItem.DeleteProducts, App.CurrentUser.Username, false, products.Select(x => x.UniversalId).ToArray());
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Product could not be disabled, " + ex.Message);
            }
        }

        /// <summary>
        /// The manufacturer and category dialogs receive ProductIds, while the brand dialog below
        /// receives the whole ProductView rows.
        /// </summary>
        private void lmMoveToManufacturer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    //Get selected ids
                    List<int> ids = lst.SelectedItems.Cast<ProductView>().Select(x => x.ProductId).ToList();

                    var diag = new ChangeManufacturerDialog(_rep, ids);
                    diag.ShowDialog();

                    if (diag.DialogResult == true)
                    {
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmMoveToCategory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    //Get selected ids
                    List<int> ids = lst.SelectedItems.Cast<ProductView>().Select(x => x.ProductId).ToList();

                    var diag = new ChangeCategoryDialog(_rep, ids);
                    diag.ShowDialog();

                    if (diag.DialogResult == true)
                    {
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmMoveToBrand_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    //Get selected ids
                    var products = lst.SelectedItems.Cast<ProductView>().ToList();

                    var diag = new ChangeBrandDialog(_rep, products);
                    diag.ShowDialog();

                    if (diag.DialogResult == true)
                    {
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// No confirmation is asked; the ProductIds of all selected rows are removed from their
        /// brand right away.
        /// </summary>
        private void lmRemoveFromBrand_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    //Get selected ids
                    var products = lst.SelectedItems.Cast<ProductView>().ToList();
                    _rep.RemoveProductsFromBrand(products.Select(x => x.ProductId));
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// The details dialog signals changes through IsDirty rather than DialogResult, so the list
        /// reloads only when something was changed.
        /// </summary>
        private void lmDetails_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (lst.SelectedIndex >= 0)
                {
                    var diag = new ProductDetailsDialog(_rep, ((ProductView)lst.SelectedItem).ProductId);
                    diag.ShowDialog();
                    if (diag.IsDirty)
                    {
                        RefreshList();
                    }

                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmBarcode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var p = (ProductView)lst.SelectedItem;
                    // A System.Drawing bitmap is built from the generated barcode of the product
                    // code, then a GDI handle is taken from it to create the WPF image source.
                    var bitmap = new System.Drawing.Bitmap(Shared.GenerateBarcode(p.Code, true));
                    var hBitmap = bitmap.GetHbitmap();
                    var diag = new BarcodeDialog(p.Description ?? "", p.Description, p.Price, bitmap)
                    {
                        Img =
                        {
                            Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                hBitmap, IntPtr.Zero, Int32Rect.Empty,
                                BitmapSizeOptions.FromEmptyOptions())
                        }
                    };
                    // The GDI handle from GetHbitmap must be released with DeleteObject; this
                    // happens as soon as the image source has been created.
                    DeleteObject(hBitmap);
                    diag.ShowDialog();
                    // The bitmap itself is passed to the dialog, so it is disposed only after the
                    // dialog has closed.
                    bitmap.Dispose();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmChangePrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (lst.SelectedIndex >= 0)
                {
                    // The full product is fetched by ProductId, as in editing, and the list
                    // reloads only when the dialog returns true.
                    var diag = new PriceChangeDialog(_rep, _rep.GetProduct(((ProductView)lst.SelectedItem).ProductId));
                    diag.ShowDialog();
                    if (diag.DialogResult == true)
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

        private void lmApplyMarkup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A row must be selected to open the dialog, but the dialog is given only the
                // repository.
                if (lst.SelectedIndex >= 0)
                {
                    var diag = new MarkupDialog(_rep);
                    diag.ShowDialog();
                    if (diag.DialogResult == true)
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

        private void btnTags_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tags are edited through a separate Misc repository with the product tag type;
                // the list does not reload afterwards.
                var diag = new CustomTagsDialog(new Repository.Misc(), CustomTagType.Product);
                diag.ShowDialog();

            }
            catch (Exception ex)
            {
                App.Alert("Status could not be set, because " + ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Shows or hides the brand panel.
        /// </summary>
        private void btnBrands_Click(object sender, RoutedEventArgs e)
        {
            if (wrpBrands.Visibility == Visibility.Visible)
            {
                wrpBrands.Visibility = Visibility.Collapsed;
                // Hiding the panel clears the brand selection; the brand selection handler then
                // resets the heading and reruns Search, which drops the brand filter.
                lstBrands.SelectedIndex = -1;
            }
            else
            {
                wrpBrands.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// Reloads the brand cache and reapplies the current brand search text.
        /// </summary>
        private void RefreshBrands()
        {
            _brands = _rep.GetBrandViews(true);
            SearchBrands();
        }

        private void txtSearchBrand_OnTextChanged(object sender, string e)
        {
            try
            {
                SearchBrands();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void SearchBrands()
        {
            // The brand search always filters the full _brands cache, not the list currently
            // shown.
            Brands = _brands.Where(x => x.Tags.Search(txtSearchBrand.Text)).ToList();
        }

        private void lmNewBrand_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new BrandDialog(_rep);
                diag.ShowDialog();
                if (diag.DialogResult == true)
                {
                    // Clearing the brand search before reloading keeps the old search text from
                    // narrowing the reloaded list.
                    txtSearchBrand.Text = "";
                    RefreshBrands();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmEditBrand_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstBrands.SelectedIndex >= 0)
                {
                    var diag = new BrandDialog(_rep, lstBrands.SelectedItem as BrandView);
                    diag.ShowDialog();

                    if (diag.DialogResult == true)
                    {
                        RefreshBrands();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDeleteBrand_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstBrands.SelectedIndex >= 0)
                {
                    var brand = lstBrands.SelectedItem as BrandView;
                    // Deletion asks for confirmation by brand description and then deletes by Id.
                    if (App.Alert("Are you sure you want to delete " + brand.Description,
                            MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        //Delete
                        _rep.DeleteBrand(brand.Id);

                        RefreshBrands();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void lmRefreshBrands_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshBrands();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lstBrands_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The heading is reset first so that clearing the selection (index -1) restores
                // it. With a brand selected it becomes, for example, "OAK PRODUCTS" for a brand
                // described as "Oak".
                Heading.Text = "ALL PRODUCTS";
                if (lstBrands.SelectedIndex >= 0)
                {
                    var brand = lstBrands.SelectedItem as BrandView;

                    Heading.Text = (brand.Description + " PRODUCTS").ToUpper();
                }
                Search();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Both lists fill the page below the top panel. For example, a page height of 700 and
            // a panel height of 120 give 700 - 175 = 525; Math.Max keeps the result from going
            // below 0.
            lst.Height = Math.Max(0, ActualHeight - (TopPanel.ActualHeight + 55));
            lstBrands.Height = Math.Max(0, ActualHeight - (TopPanel.ActualHeight + 55));
        }

        private void lst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the selection is cleared the item keeps its last visibility; it is recomputed
            // only for a selected row.
            if (lst.SelectedIndex >= 0)
            {
                // Removing from a brand is offered only to users who can update products, and only
                // when the row has a BrandId above 0.
                lmRemoveFromBrand.Visibility = _canUpdateProduct && (lst.SelectedItem as ProductView).BrandId > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void lmLinkUniversal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var product = lst.SelectedItem as ProductView;
                    var diag = new ProductLinkDialog(_rep, product);
                    diag.ShowDialog();

                    if (diag.DialogResult == true)
                    {
                        RefreshList();
                    }
                }
                else
                {
                    // Unlike the other menu actions, this one tells the user when no row is
                    // selected.
                    App.Alert("Please select a product to link.");
                }
            }
            catch (Exception ex)
            {
                App.Alert("Failed to open product link dialog: " + ex.Message);
            }
        }

        /// <summary>
        /// The header names the state the next click switches to: null offers "only linked" (true),
        /// true offers "only unlinked" (false), and false offers "all" (null).
        /// </summary>
        private void UpdateToggleUniversalLabel()
        {
            if (_showOnlyLinked == null)
                lmToggleUniversal.Header = "Show Only Linked Products";
            else if (_showOnlyLinked == true)
                lmToggleUniversal.Header = "Show Only Unlinked Products";
            else
                lmToggleUniversal.Header = "Show All Products";
        }

        private void lmToggleUniversal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The link filter cycles null, then true, then false, then back to null on each
                // click.
                if (_showOnlyLinked == null)
                    _showOnlyLinked = true;
                else if (_showOnlyLinked == true)
                    _showOnlyLinked = false;
                else
                    _showOnlyLinked = null;

                // The label is updated before Search so that the header and the grid always show
                // the same state.
                UpdateToggleUniversalLabel();
                Search();
            }
            catch (Exception ex)
            {
                App.Alert("Failed to toggle universal link filter: " + ex.Message);
            }
        }
    }
}
