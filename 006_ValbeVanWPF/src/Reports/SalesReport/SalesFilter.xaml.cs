/*
 * Builds a report filter dialog: a date range, a choice of filter group whose entries fill a
 * searchable multi-select list, and optional report-specific combo boxes. The constructor loads
 * every candidate list once from the report repository and selects the first group, which makes
 * the selection handler copy that group into the working list shown in the list box. A caller then
 * runs one SetFor… method to restore earlier choices and reveal the combos that report needs, and
 * reads the result properties after Submit sets DialogResult. Group-stripping methods must run
 * before SetForBasic, because the saved group index is applied to the reduced group list.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Reports.SalesReport
{
    /// <summary>
    /// Interaction logic for SalesFilter.xaml
    /// </summary>
    public partial class SalesFilter : ModernDialog
    {
        #region Lists
        /// <summary>
        /// Not readonly, because the strip methods replace it with a shorter list of groups.
        /// </summary>
        List<ListItem> _filterGroups;
        readonly List<ListItem> _departments, _categories, _manufacturers, _products, _stores, _transactors;
        /// <summary>
        /// Working copy of the selected group's entries; Search filters it into the list box.
        /// </summary>
        List<ListItem> _currentList;

        #endregion

        #region Constructor
        public SalesFilter(string title)
        {
            InitializeComponent();
            Title = title;

            // if the current user has no report range limit, we can check set range from the app config.
            if (!App.CurrentUser.HasRole(Roles.ManageReportRangeLimit) && App.Config.ReportLimit > 0)
            {
                // Example: with ReportLimit 30, from is 30 days before now, and the blackout below
                // covers the 100 years up to that date.
                var from = Shared.Now.AddDays(-1 * (App.Config.ReportLimit));  //the last date at this range
                var range = new CalendarDateRange(from.AddYears(-100), from);   // from the beginning of time to min allowed date
                // Blacked-out dates cannot be picked, so a user without the range-limit role can
                // only start a report after that cutoff.
                txtFrom.SetBlackouts(range);
            }

            _filterGroups = Repository.Report.GetSalesFilterModes();
            _departments = Repository.Report.GetDepartments("All Departments");
            _categories = Repository.Report.GetCategories("All Categories");
            _manufacturers = Repository.Report.GetManufacturers("All Manufacturers");
            _products = Repository.Report.GetProducts();
            _stores = Repository.Report.GetStores();
            _transactors = Repository.Report.GetTransactors();
            _currentList = new List<ListItem>();
            cmbListModes.ItemsSource = _filterGroups;
            // Moving the index from -1 to 0 raises SelectionChanged, so lst is filled before any
            // SetFor… method tries to restore selected items.
            cmbListModes.SelectedIndex = 0;

            //we need the submit button too
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            // Submit is the first button in the array, so First() gets it; IsDefault lets Enter
            // trigger it as well.
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// The order of steps matters: the group index must load lst before FilterItems re-selects
        /// entries by Id. The search text is applied last, narrowing the list around the restored
        /// selection.
        /// </summary>
        public void SetForBasic(DateTime from, DateTime to, int filterListIndex, List<int> filterItems, string searchedText)
        {
            txtFrom.SelectedDate = from;
            txtTo.SelectedDate = to;
            cmbListModes.SelectedIndex = filterListIndex;
            // The setter casts lst.ItemsSource to a list, so the group's entries must already be
            // loaded at this point.
            FilterItems = filterItems;
            if (!string.IsNullOrEmpty(searchedText))
            {
                txtSearch.Text = searchedText;
                Search();
            }
        }

        /// <summary>
        /// Restores a sales report's choices and shows the transactor, staff, transaction, type,
        /// point-of-sale and store combos. Each index refers to a position in the list that the
        /// repository returns.
        /// </summary>
        public void SetForSales(DateTime from, DateTime to, int filterListIndex, int staffIndex,
            int transactorIndex, int trnxIndex, int typeIndex, int storeIndex, int pointOfSaleIndex,
            List<int> filterItems, string searchedText)
        {
            SetForBasic(from, to, filterListIndex, filterItems, searchedText);

            wrpTransactor.Visibility = Visibility.Visible;
            // The transactor combo here uses the repository's customer list, not the cached
            // _transactors that SetForSupplies uses.
            cmbTransactor.ItemsSource = Repository.Report.GetCustomers();
            cmbTransactor.SelectedIndex = transactorIndex;

            wrpStaff.Visibility = Visibility.Visible;
            cmbStaff.ItemsSource = Repository.Report.GetStaffs(false);
            cmbStaff.SelectedIndex = staffIndex;

            wrpTranx.Visibility = Visibility.Visible;
            cmbTranx.ItemsSource = Repository.Report.GetSalesTranxKeys();
            cmbTranx.SelectedIndex = trnxIndex;

            wrpType.Visibility = Visibility.Visible;
            cmbType.ItemsSource = Repository.Report.GetSalesReportItemTypes();
            cmbType.SelectedIndex = typeIndex;

            wrpPointOfSale.Visibility = Visibility.Visible;
            cmbPointOfSale.ItemsSource = Repository.Report.GetPointOfSales();
            cmbPointOfSale.SelectedIndex = pointOfSaleIndex;

            wrpStore.Visibility = Visibility.Visible;
            cmbStore.ItemsSource = Repository.Report.GetStores();
            cmbStore.SelectedIndex = storeIndex;
        }

        /// <summary>
        /// Same as the sales setup, but without the transaction and type combos.
        /// </summary>
        public void SetPresales(DateTime from, DateTime to, int filterListIndex, int staffIndex, int transactorIndex,
            int storeIndex, int pointOfSaleIndex, List<int> filterItems, string searchedText)
        {
            SetForBasic(from, to, filterListIndex, filterItems, searchedText);

            wrpTransactor.Visibility = Visibility.Visible;
            cmbTransactor.ItemsSource = Repository.Report.GetCustomers();
            cmbTransactor.SelectedIndex = transactorIndex;

            wrpStaff.Visibility = Visibility.Visible;
            cmbStaff.ItemsSource = Repository.Report.GetStaffs(false);
            cmbStaff.SelectedIndex = staffIndex;

            wrpPointOfSale.Visibility = Visibility.Visible;
            cmbPointOfSale.ItemsSource = Repository.Report.GetPointOfSales();
            cmbPointOfSale.SelectedIndex = pointOfSaleIndex;

            wrpStore.Visibility = Visibility.Visible;
            cmbStore.ItemsSource = Repository.Report.GetStores();
            cmbStore.SelectedIndex = storeIndex;
        }

        /// <summary>
        /// Shows only the transaction and store combos on top of the basic fields.
        /// </summary>
        public void SetForProductRanking(DateTime from, DateTime to, int filterListIndex, int trnxIndex, int storeIndex,
            List<int> filterItems, string searchedText)
        {
            SetForBasic(from, to, filterListIndex, filterItems, searchedText);

            wrpTranx.Visibility = Visibility.Visible;
            cmbTranx.ItemsSource = Repository.Report.GetSalesTranxKeys();
            cmbTranx.SelectedIndex = trnxIndex;

            wrpStore.Visibility = Visibility.Visible;
            cmbStore.ItemsSource = Repository.Report.GetStores();
            cmbStore.SelectedIndex = storeIndex;
        }

        /// <summary>
        /// Shows the staff and store combos; the overloads for typed stocks, supplies and
        /// incentives build on it.
        /// </summary>
        public void SetForStocks(DateTime from, DateTime to, int filterListIndex, int storeIndex, int staffIndex, List<int> filterItems, string searchedText)
        {
            SetForBasic(from, to, filterListIndex, filterItems, searchedText);

            wrpStaff.Visibility = Visibility.Visible;
            cmbStaff.ItemsSource = Repository.Report.GetStaffs(false);
            cmbStaff.SelectedIndex = staffIndex;

            wrpStore.Visibility = Visibility.Visible;
            cmbStore.ItemsSource = Repository.Report.GetStores();
            cmbStore.SelectedIndex = storeIndex;
        }

        public void SetForStockHistory(DateTime from, DateTime to, int filterListIndex, int storeIndex, List<int> filterItems, string searchedText)
        {
            SetForBasic(from, to, filterListIndex, filterItems, searchedText);

            wrpStore.Visibility = Visibility.Visible;
            cmbStore.ItemsSource = Repository.Report.GetStores();
            cmbStore.SelectedIndex = storeIndex;
            // The store combo is the only extra field here, so it is widened to fill the row.
            wrpStore.Width = 445;
            cmbStore.Width = 445;
        }

        /// <summary>
        /// Overload that adds a stock-type combo on top of the staff and store setup.
        /// </summary>
        public void SetForStocks(DateTime from, DateTime to, int filterListIndex, int storeIndex, int staffIndex, int typeIndex, List<int> filterItems, string searchedText)
        {
            SetForStocks(from, to, filterListIndex, storeIndex, staffIndex, filterItems, searchedText);

            wrpType.Visibility = Visibility.Visible;
            cmbType.ItemsSource = Repository.Report.GetStockTypes();
            cmbType.SelectedIndex = typeIndex;
        }

        public void SetForSupplies(DateTime from, DateTime to, int filterListIndex, int storeIndex, int staffIndex,
            int transactorIndex, List<int> filterItems, string searchedText)
        {
            // The shared stock setup adds the staff and store combos, and this method then adds a
            // transactor combo filled from the list cached in the constructor.
            SetForStocks(from, to, filterListIndex, storeIndex, staffIndex, filterItems, searchedText);

            wrpTransactor.Visibility = Visibility.Visible;
            cmbTransactor.ItemsSource = _transactors;
            cmbTransactor.SelectedIndex = transactorIndex;
        }

        public void SetForSupplyInvoices(DateTime from, DateTime to, int filterListIndex, int storeIndex, int staffIndex,
            int transactorIndex, List<int> filterItems, string searchedText)
        {
            // Runs first, so filterListIndex is read against the reduced group list; index 0 then
            // means the Transactor group.
            StrpProductsFromFilters();
            SetForSupplies(from, to, filterListIndex, storeIndex, staffIndex, transactorIndex, filterItems, searchedText);
        }

        void StrpProductsFromFilters()
        {
            // Keeps only the Transactor group, despite the name. Assigning ItemsSource refreshes
            // the combo with that one group.
            _filterGroups = _filterGroups.Where(x => x.Id == (int)SalesFilterList.Transactor).ToList();
            cmbListModes.ItemsSource = _filterGroups;
        }

        void StripStoreAndTransactor()
        {
            // Removes the Store and Transactor groups, which shifts the index of every group
            // listed after them.
            _filterGroups = _filterGroups.Where(x => x.Id != (int)SalesFilterList.Store && x.Id != (int)SalesFilterList.Transactor).ToList();
            cmbListModes.ItemsSource = _filterGroups;
        }

        public void SetForIncentives(DateTime from, DateTime to, int filterListIndex, int storeIndex, int staffIndex,
            int transactorIndex, int typeIndex, List<int> filterItems, string searchedText)
        {
            // Group stripping happens before the base setup so that filterListIndex is applied to
            // the stripped list.
            StrpProductsFromFilters();
            SetForSupplies(from, to, filterListIndex, storeIndex, staffIndex, transactorIndex, filterItems, searchedText);

            wrpType.Visibility = Visibility.Visible;
            cmbType.ItemsSource = Repository.Report.GetIncentiveTypes();
            cmbType.SelectedIndex = typeIndex;
        }

        /// <summary>
        /// Overload that also shows the transaction combo after the incentive setup.
        /// </summary>
        public void SetForIncentives(DateTime from, DateTime to, int filterListIndex, int storeIndex, int staffIndex,
            int transactorIndex, int typeIndex, int trnxIndex, List<int> filterItems, string searchedText)
        {
            SetForIncentives(from, to, filterListIndex, storeIndex, staffIndex, transactorIndex, typeIndex, filterItems, searchedText);

            wrpTranx.Visibility = Visibility.Visible;
            cmbTranx.ItemsSource = Repository.Report.GetSalesTranxKeys();
            cmbTranx.SelectedIndex = trnxIndex;
        }

        public void SetForReorder(int filterListIndex, int locationIndex, int validity, int validityIndex,
            List<int> filterItems, string searchedText)
        {
            StripStoreAndTransactor();
            // The dates are filled with now, even though the pickers are hidden next, so that
            // Submit's empty-date check still passes for this date-less report.
            SetForBasic(DateTime.Now, DateTime.Now, filterListIndex, filterItems, searchedText);
            // Hidden, unlike Collapsed, keeps the controls' layout space, so the other fields do
            // not shift.
            lblFrom.Visibility = Visibility.Hidden;
            txtFrom.Visibility = Visibility.Hidden;
            lblTo.Visibility = Visibility.Hidden;
            txtTo.Visibility = Visibility.Hidden;

            wrpLocation.Visibility = Visibility.Visible;
            cmbLocation.ItemsSource = Repository.Report.GetLocations();
            cmbLocation.SelectedIndex = locationIndex;

            wrpValidity.Visibility = Visibility.Visible;
            txtValidity.Text = validity.ToString();
            var list = Shared.GetPeriodOptions().ToList();
            // The extra "All Products" entry sits at index 0; ValidityDays treats that index as no
            // validity limit and returns 0.
            list.Insert(0, new ListItem((int)PeriodOptions.All, "All Products"));
            cmbValidity.ItemsSource = list;
            cmbValidity.SelectedIndex = validityIndex;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Like the other combo-backed properties below, this reads the Id of the current
        /// selection, so it is only valid once that combo has a selected item.
        /// </summary>
        public SalesFilterList FilterList { get { return (SalesFilterList)((ListItem)cmbListModes.SelectedItem).Id; } }

        /// <summary>
        /// Reads the same combo as Tranx, typed as the SalesTranx enum instead of a raw Id.
        /// </summary>
        public SalesTranx SalesTranx { get { return (SalesTranx)((ListItem)cmbTranx.SelectedItem).Id; } }

        public int Tranx { get { return ((ListItem)cmbTranx.SelectedItem).Id; } }


        public int TypeId { get { return ((ListItem)cmbType.SelectedItem).Id; } }

        public int StaffId { get { return ((ListItem)cmbStaff.SelectedItem).Id; } }

        public int TransactorId { get { return ((ListItem)cmbTransactor.SelectedItem).Id; } }

        public int StoreId { get { return ((ListItem)cmbStore.SelectedItem).Id; } }

        public int PointOfSaleId { get { return ((ListItem)cmbPointOfSale.SelectedItem).Id; } }


        public int LocationId { get { return ((ListItem)cmbLocation.SelectedItem).Id; } } 

        public ListItem Period { get { return (ListItem)cmbValidity.SelectedItem; } }

        /// <summary>
        /// Returns 0 when the validity text is not numeric, and otherwise the typed number.
        /// </summary>
        public int PeriodQty
        {
            get
            {
                if (!App.IsNumeric(txtValidity.Text)) { return 0; }
                return Convert.ToInt32(txtValidity.Text);
            }
        }

        /// <summary>
        /// Gives 0 for the "All Products" entry at index 0 or for non-numeric text; otherwise
        /// Shared.GetDays converts the quantity and the chosen period into days.
        /// </summary>
        public int ValidityDays
        {
            get
            {
                if (cmbValidity.SelectedIndex > 0 && App.IsNumeric(txtValidity.Text))
                    return Shared.GetDays(PeriodQty, (PeriodOptions)Period.Id);

                return 0;
            }
        }

        public string SearchText { get { return txtSearch.Text; } }

        /// <summary>
        /// The getter returns the Ids of the selected list entries. The setter clears the selection
        /// and re-selects each entry whose Id is in the given list; Ids with no entry are ignored.
        /// </summary>
        public List<int> FilterItems
        {
            get
            {
                return lst.SelectedItems.Cast<ListItem>().Select(x => x.Id).ToList();
            }
            set
            {
                var all = (List<ListItem>)this.lst.ItemsSource;
                this.lst.SelectedItems.Clear();
                foreach (var li in all.Where(x => value.Contains(x.Id)))
                {
                    this.lst.SelectedItems.Add(li);
                }
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Runs the search on each key release, so the list follows the text as it is typed.
        /// </summary>
        private void txtSearch_KeyUp(object sender, KeyEventArgs e)
        {
            Search();
        }

        /// <summary>
        /// Always filters the full working list and never the list already shown, so deleting
        /// characters brings back entries removed earlier.
        /// </summary>
        public void Search()
        {
            lst.ItemsSource = _currentList.Where(x => x.Key.Search(txtSearch.Text)).ToList();
        }

        /// <summary>
        /// Copies the cached list with ToList, so the working list is separate from the cache. The
        /// search box is cleared because old search text does not apply to the new group. A group
        /// Id with no case keeps the previous working list. Errors are shown to the user, not
        /// thrown.
        /// </summary>
        private void cmbListModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cmbListModes.SelectedItem != null)
                {
                    switch ((SalesFilterList)((ListItem)cmbListModes.SelectedItem).Id)
                    {
                        case SalesFilterList.Category:
                            _currentList = _categories.ToList();
                            break;
                        case SalesFilterList.Department:
                            _currentList = _departments.ToList();
                            break;
                        case SalesFilterList.Manufacturer:
                            _currentList = _manufacturers.ToList();
                            break;
                        case SalesFilterList.Product:
                            _currentList = _products.ToList();
                            break;
                        case SalesFilterList.Store:
                            _currentList = _stores.ToList();
                            break;
                        case SalesFilterList.Transactor:
                            _currentList = _transactors.ToList();
                            break;
                    }
                    txtSearch.Text = "";
                    lst.ItemsSource = _currentList;
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// Only checks that both date texts are non-empty, not their order. On failure the alert
        /// shows and the dialog stays open; setting DialogResult to true closes it and reports
        /// success to the caller.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text))
                    throw new InvalidOperationException("Please enter a start date");
                if (string.IsNullOrEmpty(txtTo.Text))
                    throw new InvalidOperationException("Please enter an end date");
                this.DialogResult = true;
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        #endregion

    }
}
