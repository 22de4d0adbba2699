/*
 * Shows the stock locations available to the current user alongside the active products stocked at
 * the selected location, with search boxes and menu commands that edit either side. The full lists
 * are cached in _locations and _products, and the search handlers build filtered, sorted copies
 * from them through the Models and Products properties. Selecting a location sets Models' index to
 * the first item, which fires lstLocations_SelectionChanged to reload that location's products, so
 * every location reload also reloads the right-hand list. Location edits save through the
 * repository, refetch _locations and then replay the current search text so the visible list keeps
 * its filter.
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Stocks
{
    using Products = ValbeVan.Repository.Products;
    /// <summary>
    /// Interaction logic for Locations.xaml
    /// </summary>
    public partial class Locations : UserControl
    {
        /// <summary>
        /// Repository used for all reads and writes on this screen.
        /// </summary>
        private readonly Products _rep = new Products();
        /// <summary>
        /// Unfiltered location list from the last repository fetch; the location search always
        /// filters this, never the on-screen list.
        /// </summary>
        public List<Location> _locations;
        /// <summary>
        /// Sort direction and column path are kept between header clicks and handed to
        /// Common.OrderGridView by reference.
        /// </summary>
        private bool _descending = false;
        /// <summary>
        /// Unfiltered products of the selected location, used as the source for the product search.
        /// </summary>
        private List<Product> _products;
        private string _path = string.Empty;

        public Locations()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any assigned list is copied and sorted by Description, so the caller's list is never
        /// bound directly.
        /// </summary>
        protected List<Location> Models
        {
            get { return (List<Location>)lstLocations.ItemsSource; }
            set
            {
                // Clearing ItemsSource first forces the ListView to rebind even when the new list
                // has the same contents.
                lstLocations.ItemsSource = null;
                lstLocations.ItemsSource = value.OrderBy(x => x.Description).ToList();

                CollectionViewSource.GetDefaultView(lstLocations.ItemsSource).Refresh();
                // Selecting index 0 raises SelectionChanged, which loads the products of the first
                // location; on an empty list nothing ends up selected.
                lstLocations.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Null when no location is selected.
        /// </summary>
        protected Location Location
        {
            get { return (Location)lstLocations.SelectedItem; }
        }
        protected List<Product> Products
        {
            get { return (List<Product>)lstProducts.ItemsSource; }
            set
            {
                lstProducts.ItemsSource = null;
                lstProducts.ItemsSource = value;

                CollectionViewSource.GetDefaultView(lstProducts.ItemsSource).Refresh();
            }
        }
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // OrderGridView receives the clicked header together with the stored path and
            // direction, and its sorted result replaces the product list.
            Products = Common.OrderGridView<Product>(Products, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }
        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try { RefreshLocations(); }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // The query is lowercased once here; TextContains lowercases each field it is
                // compared against.
                var txt = txtQ.Text == "" ? string.Empty : txtQ.Text.ToLower();
                // Matches on location description, store name or group description; a missing
                // store or group counts as an empty string, not a failure.
                Models = _locations.Where(x => TextContains(x.Description, txt)
                    || TextContains(x.Store?.Name, txt)
                    || TextContains(x.LocationGroup?.Description, txt)).ToList();
            }
            catch { }
        }

        /// <summary>
        /// A null source is treated as empty, so it matches only an empty search text.
        /// </summary>
        private static bool TextContains(string source, string text)
        {
            return (source ?? string.Empty).ToLower().Contains(text);
        }

        private void txtPQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Each field is lowercased and checked against the lowercased box text; any
                // exception is swallowed by the empty catch, and because assignment happens only
                // after ToList completes, the shown list stays as it was.
                Products = _products.Where(x => x.Code.ToLower().Contains(txtPQ.Text.ToLower())
                                || x.Description.ToLower().Contains(txtPQ.Text.ToLower())
                                || x.GenericName.ToLower().Contains(txtPQ.Text.ToLower())
                                || x.Category.Description.ToLower().Contains(txtPQ.Text.ToLower())
                                || x.Category.Department.Description.ToLower().Contains(txtPQ.Text.ToLower())
                                || x.Manufacturer.Name.ToLower().Contains(txtPQ.Text.ToLower()))
                            .OrderBy(x => x.Description).ToList();
            }
            catch { }
        }
        /// <summary>
        /// Reloads all locations, rebinds them and clears the location search text.
        /// </summary>
        private void RefreshLocations()
        {
            _locations = _rep.GetLocations();
            Models = _locations;
            txtQ.Text = "";
            // Count is checked first, so Location is never read on an empty list.
            if (Models.Count() > 0 && Location.LocationId > 0)
            {
                lstLocations.SelectedItem = Models.First(x => x.LocationId == Location.LocationId);
            }
            lstLocations.Focus();
        }
        /// <summary>
        /// Fetches the location's products through GetLocationProducts, unlike the selection
        /// handler, which reads them from GetLocation; no product list is loaded when LocationId is
        /// not above zero.
        /// </summary>
        private void RefreshProducts()
        {
            if (Location.LocationId > 0)
            {
                _products = _rep.GetLocationProducts(Location.LocationId).ToList();
                Products = _products.OrderBy(x => x.Description).ToList();
            }
            txtPQ.Text = "";
            lstProducts.Focus();
        }
        private void lstLocations_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.lstLocations.SelectedIndex >= 0)
                {
                    var loc = this.Location;
                    // Refetches the location so the heading and product links come from the
                    // repository, not from the cached list item.
                    var location = _rep.GetLocation(loc.LocationId);
                    Heading.Text = $"Products in Location: {location.Description}".ToUpper();
                    // Only products flagged Active are listed.
                    _products = location.ProductLocations.Where(x => x.Product.Active).Select(x => x.Product).ToList();
                    Products = _products.OrderBy(x => x.Description).ToList();
                }
                else
                {
                    // With no selection the product side is emptied, so the product search then
                    // finds nothing.
                    _products = new List<Product>();
                    Products = _products;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

        }

        private List<Store> GetAvailableStores() => _rep.GetStores(App.CurrentUser);

        /// <summary>
        /// Puts a "No Group" entry with Id 0 at the head of the store's groups, sorted by
        /// description.
        /// </summary>
        private List<LocationGroup> GetLocationGroups(int storeId)
        {
            var groups = _rep.GetLocationGroups(storeId)
                             .OrderBy(x => x.Description)
                             .ToList();

            groups.Insert(
                0,
                new LocationGroup
                {
                    Id = 0,
                    Description = "No Group",
                    StoreId = storeId
                });

            return groups;
        }

        /// <summary>
        /// With no selectedGroupId, GetValueOrDefault gives 0, so the "No Group" entry is chosen;
        /// for example, a new location whose store is picked shows "No Group". An unmatched id
        /// leaves no group selected.
        /// </summary>
        private void LoadLocationGroups(LocationDialog diag, int? selectedGroupId = null)
        {
            if (diag.cmbStores.SelectedItem is Store store)
            {
                diag.cmbGroups.ItemsSource = GetLocationGroups(store.StoreId);
                diag.cmbGroups.SelectedItem = ((List<LocationGroup>)diag.cmbGroups.ItemsSource)
                    .FirstOrDefault(x => x.Id == selectedGroupId.GetValueOrDefault());
            }
            else
            {
                diag.cmbGroups.ItemsSource = new List<LocationGroup>();
            }
        }

        private void ConfigureLocationDialog(LocationDialog diag, int? selectedGroupId = null)
        {
            // Captured by the handler below, so only the first store change applies
            // selectedGroupId; later store changes fall back to "No Group".
            var selectInitialGroup = true;

            diag.cmbStores.ItemsSource = GetAvailableStores();
            diag.cmbGroups.DisplayMemberPath = "Description";

            // Groups load only on a store change, so callers must set a store after this call for
            // the group combo to fill.
            diag.cmbStores.SelectionChanged += (s, e) =>
            {
                LoadLocationGroups(diag, selectInitialGroup ? selectedGroupId : null);
                selectInitialGroup = false;
            };
        }

        private void lmNewLocation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new LocationDialog();
                ConfigureLocationDialog(diag);
                diag.ShowDialog();

                // A cancelled or closed dialog gives a null DialogResult, which is treated as
                // false.
                if (diag.DialogResult.GetValueOrDefault())
                {
                    _rep.Save(diag.Model);
                    _locations = _rep.GetLocations();
                    // Replaying the search with null arguments filters the fresh _locations by the
                    // current text and rebinds the list.
                    txtQ_KeyUp(null, null);
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        private void lmEditLocation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstLocations.SelectedIndex >= 0)
                {
                    var model = (Location)lstLocations.SelectedItem;
                    var diag = new LocationDialog { Title = "Update Location" };
                    // Configured before the store is set, so setting the store below fires the
                    // handler and selects the location's existing group.
                    ConfigureLocationDialog(diag, model.LocationGroupId);
                    diag.LocationId = model.LocationId;
                    diag.txtName.Text = model.Description;
                    // First throws when the location's store is not among the user's stores; the
                    // catch below reports it.
                    diag.cmbStores.SelectedItem = ((List<Store>)diag.cmbStores.ItemsSource).First(x => x.StoreId == model.StoreId);

                    diag.ShowDialog();
                    if (diag.DialogResult.GetValueOrDefault())
                    {
                        _rep.Save(diag.Model);
                        _locations = _rep.GetLocations();
                        txtQ_KeyUp(null, null);
                    }
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        private void lmDeleteLocation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstLocations.SelectedIndex >= 0)
                {
                    var loc = (Location)lstLocations.SelectedItem;
                    // The alert's result is compared as lowercase text with "yes"; any other
                    // answer leaves the location untouched.
                    if (App.Alert("Are you sure you want to delete " + loc.Description, MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                    {
                        _rep.Delete(loc);
                        _locations = _rep.GetLocations();
                        txtQ_KeyUp(null, null);
                    }
                }
            }
            catch (Exception ex) { App.Alert("Item could not be deleted, " + ex.Message); }
        }
        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshLocations();
        }

        private void lmManageLocationGroups_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new LocationGroupsDialog();
                diag.RefreshGroups();
                diag.ShowDialog();
                // Runs after the groups dialog closes so group names shown against locations are
                // current.
                RefreshLocations();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lmAddProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstLocations.SelectedIndex >= 0)
                {
                    var loc = Location;
                    // The dialog is given the products not yet linked to this location within the
                    // same store.
                    var diag = new AddItemsDialog(_rep.GetNoneLocationProducts(loc.LocationId, loc.StoreId));
                    diag.ShowDialog();
                    if (diag.DialogResult.Value)
                    {
                        // One ProductLocation link is saved per product picked in the dialog.
                        _rep.Save(diag.SelectedItems.Select(x => new ProductLocation { ProductId = x.Id, LocationId = loc.LocationId }));
                        RefreshProducts();
                    }
                }
            }
            catch (Exception ex) { App.Alert("Products could not be added, " + ex.Message); }
        }
        private void lmRemoveProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.lstProducts.SelectedIndex >= 0)
                {
                    var products = lstProducts.SelectedItems.Cast<Product>();
                    if (App.Alert("Are you sure you want to remove the selected product(s) from watch list", MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                    {
                        // Every selected product is unlinked from the current location, not only
                        // the first one.
                        _rep.Delete(products.Select(x => new ProductLocation { ProductId = x.ProductId, LocationId = this.Location.LocationId }));
                        RefreshProducts();
                    }
                }
            }
            catch (Exception ex) { App.Alert("Product could not be disabled, " + ex.Message); }
        }
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Both lists take the control's height minus 113, never below 0; at an ActualHeight of
            // 600 each becomes 487.
            lstLocations.Height = Math.Max(0, this.ActualHeight - 113);
            lstProducts.Height = Math.Max(0, this.ActualHeight - 113);
        }
    }
}
