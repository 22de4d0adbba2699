/*
 * Lists customers with sales statistics and lets staff narrow, sort, export and maintain them. The
 * load handler fills the cached list _customers from the repository, and SearchCustomers reloads
 * it from the repository with the chosen outlet, birthday and price profile. Filter then narrows
 * that cache in memory and hands the result to Models, which rebinds the grid. Each add, edit,
 * loyalty, tax, merge or delete action calls the repository and then SearchCustomers, so the grid
 * shows what was saved.
 */
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.Common.Enums;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ValbeVan.Common.Desktop.Utilities;

namespace ValbeVan.WPF.Admin.Transactors
{
    /// <summary>
    /// Interaction logic for Customers.xaml
    /// </summary>
    public partial class Customers : UserControl
    {
        /// <summary>
        /// One repository instance serves every query and change here and is also handed to
        /// CustomerDialog.
        /// </summary>
        private readonly ValbeVan.Repository.Customers _rep = new ValbeVan.Repository.Customers();

        public Customers()
        {
            InitializeComponent();
            // The merge and export menu items appear only for users holding the matching roles.
            if (App.CurrentUser.HasRole(Roles.Checkout))
                lmMerge.Visibility = Visibility;
            if (App.CurrentUser.HasRole(Roles.StockRight))
                lmExport.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Passed as the last argument to every GetCustomersWithStats call.
        /// </summary>
        const int count = 10000;
        private ListItem SelectedOutlet { get { return cmbOutlet.SelectedItem as ListItem; } }
        private BirthdayFilterItem SelectedBirthdayFilter { get { return cmbBirthday.SelectedItem as BirthdayFilterItem; } }
        private PriceProfile SelectedPriceProfile { get { return cmbPriceProfile.SelectedItem as PriceProfile; } }


        protected List<CustomerSalesSummary> _customers;
        protected List<CustomerSalesSummary> Models
        {
            get { return lst.ItemsSource as List<CustomerSalesSummary>; }
            set
            {
                // Clearing ItemsSource first forces a full rebind even when the same list instance
                // is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                var dataView = CollectionViewSource.GetDefaultView(lst.ItemsSource);
                dataView.Refresh();
            }
        }

        /// <summary>
        /// Sort column and direction, kept between header clicks and passed by ref so OrderGridView
        /// can read and update the previous sort.
        /// </summary>
        string _path = string.Empty;
        bool _descending = false;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Fills the cache only; Filter runs later, when the text or a combo selection
                // changes.
                _customers = _rep.GetCustomersWithStats(txtQ.Text, true, count);
                cmbOutlet.ItemsSource = Shared.GetIntegratedOutlets("All Outlets");
                cmbBirthday.ItemsSource = BirthdayFilterItem.GetList("All Birthdays");
                cmbPriceProfile.ItemsSource = Shared.GetPriceProfiles(true, true, "Retail Price", "All Price Profiles");
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void SearchCustomers()
        {
            // Reloads from the repository with the combo choices, then reapplies every local
            // filter, including the text box, to the new cache.
            _customers = _rep.GetCustomersWithStats(txtQ.Text, SelectedOutlet.Key, SelectedBirthdayFilter, SelectedPriceProfile.ProfileId, true, count);
            Filter();
            lst.Focus();
        }

        private void txtQ_KeyUp(object sender, string e)
        {
            Filter();
        }

        private void cmbOutlet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Filter();
        }

        private void cmbBirthday_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Filter();
        }

        private void cmbPriceProfile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Filter();
        }

        private void this_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The key name is lower-cased to match Tools.FNKeys; CatchFNKeys handles only F3,
            // which clears the search.
            if (Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
                CatchFNKeys(e.Key.ToString());
        }

        /// <summary>
        /// Builds the visible list from _customers without touching the repository, so results are
        /// only as current as the last load or search.
        /// </summary>
        private void Filter()
        {
            try
            {
                var query = _customers.AsQueryable();
                if (!string.IsNullOrEmpty(this.txtQ.Text)) query = query.Where(x => StringExtension.Search(x.Tags, this.txtQ.Text));
                // Index 0 of each combo means no filter for that field.
                if (this.cmbOutlet.SelectedIndex > 0) query = query.Where(x => x.CreatedOutletId == this.SelectedOutlet.Key);
                if (this.cmbBirthday.SelectedIndex > 0) query = query.Where(BirthdayFilterItem.GetFilterExpression<CustomerSalesSummary>(this.SelectedBirthdayFilter.Filter, Shared.Now));
                if (this.cmbPriceProfile.SelectedIndex > 0)
                {
                    // Index 1 keeps customers whose PriceProfileId is null; higher indexes match
                    // the selected profile's ProfileId.
                    if (this.cmbPriceProfile.SelectedIndex == 1)
                        query = query.Where(x => x.PriceProfileId == null);
                    else query = query.Where(x => x.PriceProfileId == SelectedPriceProfile.ProfileId);
                }
                this.Models = query.ToList();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Setting each combo to index 0 raises SelectionChanged, and so runs Filter, only when the
        /// index actually changes; the final Filter call covers the text box being cleared.
        /// </summary>
        public void ClearSearch()
        {

            cmbOutlet.SelectedIndex = 0;
            cmbBirthday.SelectedIndex = 0;
            cmbPriceProfile.SelectedIndex = 0;
            this.txtQ.Focus();
            txtQ.Text = string.Empty;
            Filter();
        }

        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            ClearSearch();
        }

        private void CatchFNKeys(string key)
        {
            if (key.ToLower() == "f3") ClearSearch();
        }

        /// <summary>
        /// Refresh only resets the filters over the cached data; it does not reload from the
        /// repository.
        /// </summary>
        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            ClearSearch();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SearchCustomers();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lmExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Exports the currently filtered and sorted rows, not the whole cache.
                Common.ExportToExcel(this.Models, "", null);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new CustomerDialog(_rep);
                diag.ShowDialog();
                // The list is reloaded only when the dialog reports success.
                if (diag.DialogResult.Value)
                    SearchCustomers();
            }
            catch (Exception ex) { App.Alert("The customer could not be created, because " + ex.Message); }
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var diag = new CustomerDialog(_rep, lst.SelectedItem as ICustomerView);
                    diag.ShowDialog();
                    if (diag.DialogResult.Value)
                        SearchCustomers();
                }
            }
            catch (Exception ex) { App.Alert("The customer details could not be updated, because " + ex.Message); }
        }

        private void lmSetLoyal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var item = (CustomerSalesSummary)lst.SelectedItem;
                    // The confirmation appears only when loyalty for creditors is disabled in
                    // config and the selected customer is a credit customer who is not yet loyal;
                    // any other case goes straight to the repository toggle.
                    if (!App.Config.EnableLoyaltyForCreditors && item.IsCredit && !item.IsLoyal)
                        if (App.Alert(item.FullName + " is a credit customer, are you sure you want to " + (item.IsLoyal ? "disable" : "enable") + " loyalty?", MessageBoxButton.YesNo) == MessageBoxResult.No)
                            return;
                    _rep.ChangeLoyaltyStatus(item.Id, item.FullName);
                    SearchCustomers();
                }
            }
            catch (Exception ex) { App.Alert("Status could not be set, because " + ex.Message); }
        }

        private void lmSetTax_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var item = (CustomerSalesSummary)lst.SelectedItem;
                    _rep.ChangeTaxStatus(item.Id, item.FullName);
                    SearchCustomers();
                }
            }
            catch (Exception ex) { App.Alert("Status could not be set, because " + ex.Message); }
        }

        private void lmMerge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Merging needs at least two selected rows; with one or none the click does
                // nothing.
                if (lst.SelectedItems.Count > 1)
                {
                    var models = lst.SelectedItems.Cast<CustomerSalesSummary>().ToList();
                    // The selected customers become the choices in the dialog, and the one the
                    // user picks is the merge target.
                    var diag = new SelectDialog(models.Select(x => new ListItem()
                    {
                        Id = x.Id,
                        Description = x.FullName + " " + x.MobileNo + " " + x.EmailAddress + " " + x.Code,
                        Key = x.UniversalId
                    }).ToList(), "", null, false);
                    diag.Title = "MERGER CUSTOMERS";
                    diag.ShowDialog();
                    if (diag.DialogResult == true)
                    {
                        if (App.Alert("Are you sure you want to merge these customers into\n" + diag.Item.Description + " because this action cannot be reversed\n\n- " + string.Join("\n- ", models.Select(x => x.FullName)), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            // The target is found again by Id among the selected rows, so it is
                            // always one of the models passed to Merge.
                            _rep.Merge(models, models.First(x => x.Id == diag.Item.Id));
                            SearchCustomers();
                        }
                    }
                }
            }
            catch (Exception ex) { App.Alert("Customers could not be merged, " + ex.Message); }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var item = (CustomerSalesSummary)lst.SelectedItem;
                    // The prompt warns that the delete may be refused when transactions or items
                    // are attached; such an error is caught and shown as an alert below.
                    if (App.Alert("Are you sure you want to delete " + item.FullName + "'s account? This will not be possible if there are any attached transactions / items", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(item.Id, item.FullName);
                        SearchCustomers();
                    }
                }
            }
            catch (Exception ex) { App.Alert("Status could not be set, because " + ex.Message); }
        }

        private void btnTags_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new CustomTagsDialog(new Repository.Misc(), CustomTagType.Customers);
                diag.ShowDialog();
            }
            catch (Exception ex) { App.Alert("Status could not be set, because " + ex.Message); }
        }

        /// <summary>
        /// Swaps this control for a new instance of the same runtime type, which reruns the
        /// constructor and load logic. The parent must be a StackPanel, and the type needs a
        /// parameterless constructor for Activator.
        /// </summary>
        public void Refresh()
        {
            var parent = (StackPanel)this.Parent;
            var replacement = (UserControl)Activator.CreateInstance(this.GetType());
            replacement.Height = parent.ActualHeight;
            parent.Children.Clear();
            parent.Children.Add(replacement);
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reserves 105 units for the controls above the list; for example, a height of 600
            // gives the list 495, and any height below 105 gives 0.
            this.lst.Height = Math.Max(0, this.ActualHeight - 105);
        }
    }
}
