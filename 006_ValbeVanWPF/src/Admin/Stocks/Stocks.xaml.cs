/*
 * Shows every product's stock per store in one list, with sorting, filtering, CSV export and
 * product actions that are offered according to the licence, configuration and the current user's
 * roles. LoadData fetches a table on a background worker while a modal progress dialog blocks,
 * adds one column per store key, then calls Filter. Filter turns the combo and text inputs into a
 * DataView RowFilter on the loaded table and assigns it to Models, whose setter rebinds the list
 * and updates the count label. Column header clicks add a Sort to the same DataView, so sorting
 * and filtering combine. Product actions open dialogs and call Refresh when those dialogs report a
 * change.
 */
using FirstFloor.ModernUI.Presentation;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ValbeVan.WPF.Customs;

using Data = ValbeVan.Data;
using ValbeVan.WPF.Admin.Products;
using System.IO;
using System.Diagnostics;
using LiveCharts.Defaults;
using ValbeVan.Permit;
using ValbeVan.Common.Desktop.Utilities;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for Stocks.xaml
    /// </summary>
    public partial class Stocks: UserControl
    {
        /// <summary>
        /// Stores used for the quantity filter, the CSV store columns and the pack dialogs, set
        /// once in the constructor and ordered by name wherever they are used.
        /// </summary>
        List<Store> _stores;
        /// <summary>
        /// Set only in the constructor when the licence has advanced inventory. It controls the
        /// extra filters, the extra CSV columns and the start month shown in the count label.
        /// </summary>
        private readonly bool _advance;
        private readonly ValbeVan.Repository.Stocks _stockrep = new ValbeVan.Repository.Stocks();
        private readonly ValbeVan.Repository.Products _productrep = new ValbeVan.Repository.Products();
        /// <summary>
        /// Sort state shared by header clicks: the direction and the binding path of the column
        /// sorted last. Path starts empty, so the first click on any column sorts ascending.
        /// </summary>
        bool Descending;
        string Path = string.Empty;
        /// <summary>
        /// Sorts by the clicked column's binding path. Clicking the same column again flips the
        /// direction, and clicking a different one starts ascending. For example, two clicks on
        /// Total give "Total ASC" and then "Total DESC".
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sort key is the column's DisplayMemberBinding path, which is the DataTable
                // column name. If a header's column has no such binding, this throws and the catch
                // shows the message as an alert.
                string binded = ((Binding)((GridViewColumnHeader)sender).Column.DisplayMemberBinding).Path.Path;
                if (Path.Equals(binded, StringComparison.CurrentCultureIgnoreCase))
                {
                    Descending = !Descending;
                }
                else
                {
                    Descending = false;
                }

                Path = binded;
                // _models and stocks are the same table after Filter has run, so this Sort sits
                // beside the RowFilter on one DataView and both apply together.
                _models.DefaultView.Sort = binded + " " + (Descending ? "DESC" : "ASC");
                // Reassigning through the setter rebinds the list and recounts the rows.
                Models = _models;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }            
        }

        /// <summary>
        /// Reads from the single SelectedItem, which is a DataRowView because the list is bound to
        /// a DataView. Callers check SelectedIndex first because a missing selection makes this
        /// cast fail.
        /// </summary>
        private int ProductId => Convert.ToInt32(((DataRowView)lst.SelectedItem)["ProductId"]);

        private string ProductDescription => ((DataRowView)lst.SelectedItem)["Description"].ToString();

        /// <summary>
        /// Sets up the view from the licence, the configuration and the roles, loads the data, then
        /// fills the filter combos. Any failure is shown as an alert instead of being thrown from
        /// the constructor.
        /// </summary>
        public Stocks()
        {
            try
            {
                InitializeComponent();

                if (App.Licence.Options.AdvanceInventory)
                {
                    txTitle.Text = "STOCKS (ADVANCE)";
                    _advance = true;
                    // A Width of NaN makes a GridViewColumn size itself to its content, which
                    // shows these advanced columns.
                    colAdvRate.Width = double.NaN;
                    colAdvDayToLast.Width = double.NaN;
                    colAdvQtyInOrder.Width = double.NaN;
                    colAdvOrderDays.Width = double.NaN;
                    colAdvTotalDays.Width = double.NaN;
                    colAdvImpact.Width = double.NaN;
                    colAdvDemand.Width = double.NaN; 
                    colAdvTotalDemand.Width = double.NaN;
                    colAdvMeanDemand.Width = double.NaN;                    
                    colAdvMaxDemand.Width = double.NaN;
                    colAdvPercentProfit.Width = double.NaN;
                    colAdvDays.Width = double.NaN;
                    colAdvDemandDays.Width = double.NaN;
                    colAdvPercentDemand.Width = double.NaN;
                }

                if (App.CurrentUser.HasRole(Roles.EditProductCostAndMarkup))
                {
                    // Cost, markup, margin and profit columns are sized to content only for users
                    // allowed to edit cost and markup.
                    colCost.Width = double.NaN; 
                    colMarkup.Width = double.NaN; 
                    colMargin.Width = double.NaN; 
                    colProfit.Width = double.NaN;
                }

                if (App.CurrentUser.HasRole(Roles.ProductTraceability))
                    lmExport.Visibility = Visibility.Visible;

                if (App.Config.EnableStockInTransit)
                    lmViewTransit.Visibility = Visibility.Visible;


                if (App.CurrentUser.HasRole(Roles.IncentivePoint))
                {
                    // These menu items take this control's own Visibility value rather than a
                    // fixed constant.
                    sepIncentive.Visibility = Visibility;
                    lmIncentiveIn.Visibility = Visibility;
                    sepSamples.Visibility = Visibility;
                    lmSamplesIn.Visibility = Visibility;
                    sepPack.Visibility = Visibility;
                    lmPackProduct.Visibility = Visibility;
                    lmUnpackProduct.Visibility = Visibility;
                }

                if (App.CurrentUser.HasRole(Roles.SendIncentive))
                {
                    sepIncentive.Visibility = Visibility;
                    lmIncentiveOut.Visibility = Visibility;
                }

                if (App.CurrentUser.HasRole(Roles.SendSample))
                {
                    sepSamples.Visibility = Visibility;
                    lmSamplesOut.Visibility = Visibility;
                }

                if (App.CurrentUser.HasRole(Roles.AddNewProduct))
                {
                    sepModi.Visibility = Visibility;
                    lmProductDetails.Visibility = Visibility;
                    lmNew.Visibility = Visibility;
                    lmEdit.Visibility = Visibility;
                    lmLinkUniversal.Visibility = Visibility;
                    // The merge item needs the MergeProduct role in addition to AddNewProduct,
                    // because it is checked inside that block.
                    if (App.CurrentUser.HasRole(Roles.MergeProduct))
                        lmMergeProduct.Visibility = Visibility;
                }
                
                // Either price or general product edit rights show the price change item.
                if (App.CurrentUser.HasRole(Roles.EditProductPrice) || App.CurrentUser.HasRole(Roles.EditProduct))
                {
                    sepModi.Visibility = Visibility;
                    lmChangePrice.Visibility = Visibility;
                }

                if (App.CurrentUser.HasRole(Roles.DeleteProduct))
                {
                    sepModi.Visibility = Visibility;
                    lmDelete.Visibility = Visibility;
                }

                if (Shared.CheckStreak(App.Config.Streak))
                    lblCount.Visibility = Visibility.Collapsed;

                // The validity number stays at 0 and disabled until a validity period is chosen;
                // cmbValidity_SelectionChanged enables it.
                txtValidity.Text = "0";
                txtValidity.IsEnabled = false;
                // This call blocks until the load finishes, because LoadData shows its progress
                // dialog modally. As a result, stocks is set before the combo assignments below
                // fire their Filter calls.
                Refresh();
                // A placeholder with Id -1 goes at index 0, and Filter treats index 0 as "no
                // validity filter".
                var pds = Shared.GetPeriodOptions(); pds.Insert(0, new ListItem(-1, "Validity"));
                cmbValidity.ItemsSource = pds;
                cmbValidity.SelectedIndex = 0;

                var mds = Shared.GetProductSelectModes();
                // Relabels the mode whose Id is 4. First throws if no mode has that Id, and the
                // constructor's catch reports it.
                mds.First(x => x.Id == 4).Description = "Suppliers";
                cmbSelectModes.ItemsSource = mds;
                cmbSelectModes.SelectedIndex = 0;

                // With stock in transit enabled, the transit-aware store list is used, and it
                // depends on the ViewAllTransitItems role. Otherwise the stores come from the
                // current user.
                _stores = App.Config.EnableStockInTransit ? _stockrep.GetStoresWithTransit(App.CurrentUser.HasRole(Roles.ViewAllTransitItems)) : _stockrep.GetStores(App.CurrentUser);
                // The last argument of each item holds the data column name that Filter brackets
                // into the expression. Store columns are named after the store, and the three
                // extra entries use negative Ids.
                var matrix = _stores.OrderBy(x => x.Name).Select(x=> new ListItem(x.StoreId, x.Name, 0, x.Name)).ToList();
                matrix.Add(new ListItem(-1, "Total", 0, "Total"));
                matrix.Add(new ListItem(-2, "Reorder Qty", 0, "TotalReorderQty"));
                matrix.Add(new ListItem(-3, "Validity", 0, "Validity"));
                cmbQty.ItemsSource = Shared.GetQuantityFilter(matrix, "All Stocks");
                cmbQty.SelectedIndex = 0;

                if (_advance)
                {
                    // Each entry's last argument is the name of an advanced-metric column that
                    // Filter compares against the number in txtDays.
                    var adv = new List<ListItem> {
                        new ListItem(0, "Consumption Rate", 0, "Rate"),
                        new ListItem(1, "Days to Last", 0, "DaysToLast"),
                        new ListItem(2, "Order to Last", 0, "OrderDays"),
                        new ListItem(3, "Total to Last", 0, "TotalDays"),
                        new ListItem(4, "Percentage Profit", 0, "PercentageProfit"),
                        new ListItem(5, "Available Days", 0, "Days"),
                        new ListItem(6, "Demand Days", 0, "DemandDays"),
                        new ListItem(7, "Demand Days Percent", 0, "DemandDaysPercent"),
                        new ListItem(8, "Total Demand", 0, "TotalDemand"),
                        new ListItem(9, "Average Demand", 0, "MeanDemand"),
                        new ListItem(10, "Max Demand", 0, "MaxDemand"),
                        new ListItem(11, "Reorder Qty", 0, "TotalReorderQty"),
                    };
                    cmbDays.ItemsSource = Shared.GetQuantityFilter(adv, "All Stocks");
                    cmbDays.SelectedIndex = 0;
                    bdDays.Visibility = Visibility.Visible;

                    // Impact and Demand lists get an Id -1 placeholder at index 0. Filter matches
                    // a real choice by its Description text against the column value.
                    var imp = Shared.GetProductImpactOptions();
                    imp.Insert(0, new ListItem(-1, "Impact"));
                    cmbImpact.ItemsSource = imp;
                    cmbImpact.SelectedIndex = 0;
                    cmbImpact.Visibility = Visibility.Visible;

                    var dmd = Shared.GetProductDemandOptions();
                    dmd.Insert(0, new ListItem(-1, "Demand"));
                    cmbDemand.ItemsSource = dmd;
                    cmbDemand.SelectedIndex = 0;
                    cmbDemand.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// stocks is the table returned by the last load. _models is whatever Models was last set
        /// to, which Filter sets to stocks.
        /// </summary>
        DataTable stocks;
        DataTable _models;
        protected DataTable Models
        {
            get { return _models; }
            // Clearing ItemsSource before assigning the view again forces the list to rebind even
            // when the same table comes back. The label then shows the visible rows against all
            // rows, for example "12 of 40".
            set
            {
                _models = value;
                lst.ItemsSource = null;
                lst.ItemsSource = value.DefaultView;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                lblCount.Content = string.Format("{0} of {1}", value.DefaultView.Count, value.Rows.Count);
                // In advanced mode with more than one row, the month of the first row's StartDate
                // is appended to the count.
                if (this._advance && value.Rows.Count > 1)
                    lblCount.Content += string.Format(" | {0:MMM-yyy}", Convert.ToDateTime(value.Rows[0]["StartDate"]));
            }
        }

        void this_loaded(object sender, RoutedEventArgs e) { }

        public void Refresh() => LoadData();

        /// <summary>
        /// Loads all store stocks off the UI thread and applies them when done. Refresh routes
        /// here, so every action that changes products goes through this path.
        /// </summary>
        public void LoadData()
        {
            try
            {
                var progressDialog = new BlockingProgressDialog();
                progressDialog.UpdateStatus("Loading stock data, please wait...");

                var worker = new System.ComponentModel.BackgroundWorker();
                worker.WorkerReportsProgress = true;

                PivotResultModel data = null;
                Exception loadException = null;

                worker.DoWork += (sender, e) =>
                {
                    try
                    {
                        // Advanced metrics are requested only when the licence allows them and the
                        // configuration does not turn them off.
                        data = _stockrep.GetAllStoreStocks(App.Licence.Options.AdvanceInventory && !App.Config.DisableAdvancedInventoryMetrics);
                    }
                    catch (Exception ex)
                    {
                        // The error is kept in a captured variable so the completion handler can
                        // report it on the UI thread.
                        loadException = ex;
                    }
                };

                worker.ProgressChanged += (sender, e) =>
                {
                    if (e.UserState is string status)
                        progressDialog.UpdateStatus(status);
                };

                worker.RunWorkerCompleted += (sender, e) =>
                {
                    // Completion runs on the UI thread. Closing the dialog here ends the
                    // ShowDialog call below, which is why LoadData returns only after the data has
                    // been applied.
                    progressDialog.Close();

                    if (loadException != null)
                    {
                        App.Alert("Failed to load stocks: " + loadException.Message);
                        // Returning here leaves stocks and the columns as they were before the
                        // failed load, since data is still null.
                        return;
                    }

                    stocks = data.Data;
                    // The XAML declares 29 columns, and one column is added per store key. Store
                    // columns are added only while the grid has just its 29 declared columns, so
                    // a refresh after any were added leaves them as they are.
                    if (lstGrd.Columns.Count() <= 29)
                        foreach (string key in data.Keys.OrderByDescending(x => x))
                        {
                            // Each new column goes in at index 2 with keys in descending order, so
                            // the store columns end up ascending. For keys A, B, C, inserting C,
                            // then B, then A at index 2 leaves A, B, C from position 2 onward.
                            var clmn = new GridViewColumn
                            {
                                Header = new GridViewColumnHeader
                                {
                                    Content = key,
                                    Padding = new Thickness(10, 0, 10, 0),
                                    HorizontalContentAlignment = HorizontalAlignment.Left,
                                },
                                DisplayMemberBinding = new Binding(key)
                            };
                            (clmn.Header as GridViewColumnHeader).Click += GridViewColumnHeader_Click;
                            lstGrd.Columns.Insert(2,clmn);
                        }
                    // Filter reapplies the current inputs to the new table and rebinds it through
                    // Models.
                    Filter();
                };

                // The worker must start before ShowDialog, because ShowDialog does not return
                // until the completion handler closes the dialog.
                worker.RunWorkerAsync();
                progressDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert("Error loading stocks: " + ex.Message);
            }
        }


        /// <summary>
        /// Writes the rows currently shown, after filter and sort, to a CSV file in the user's
        /// documents folder and opens it.
        /// </summary>
        private void lmExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // The advanced header names must stay in the same order as the advanced values
                // built for each row below.
                var adv = _advance ? ",StartDate,Rate,DaysToLast,QtyInOrder,OrderDays,TotalDays,Impact,PercentageProfit,Demand,Days,DemandDays,DemandDaysPercent,TotalDemand,MeanDemand,MaxDemand" : string.Empty;
                // Store columns appear in store name order, both here and in every row, so headers
                // and values line up.
                sb.AppendLine($"Code,Description,{string.Join(",", _stores.OrderBy(x => x.Name).Select(x => x.Name))},Total{adv},Unit,Cost,Markup,Price,Margin,Profit,Validity,TotalReorderQty,Category,Department,Manufacturer,LastSupplier");
                // ToTable on the DefaultView copies only the rows that pass the RowFilter, in the
                // current sort order.
                foreach (DataRow trow in this.Models.DefaultView.ToTable().Rows)
                {
                    var advv = _advance ?
                        ","
                        + Shared.CSVSafe(trow["StartDate"]) + ","
                        + Shared.CSVSafe(trow["Rate"]) + ","
                        + Shared.CSVSafe(trow["DaysToLast"]) + ","
                        + Shared.CSVSafe(trow["QtyInOrder"]) + ","
                        + Shared.CSVSafe(trow["OrderDays"]) + ","
                        + Shared.CSVSafe(trow["TotalDays"]) + ","
                        + Shared.CSVSafe(trow["Impact"]) + ","
                        + Shared.CSVSafe(trow["PercentageProfit"]) + ","
                        + Shared.CSVSafe(trow["Demand"]) + ","
                        + Shared.CSVSafe(trow["Days"]) + ","
                        + Shared.CSVSafe(trow["DemandDays"]) + ","
                        + Shared.CSVSafe(trow["DemandDaysPercent"]) + ","
                        + Shared.CSVSafe(trow["TotalDemand"]) + ","
                        + Shared.CSVSafe(trow["MeanDemand"]) + ","
                        + Shared.CSVSafe(trow["MaxDemand"])
                        : string.Empty;
                    // The code is wrapped in square brackets. Store quantities are read by store
                    // name, the same names used for the header.
                    sb.AppendLine($"[{Shared.CSVSafe(trow["Code"])}],{Shared.CSVSafe(trow["Description"])},{string.Join(",", _stores.OrderBy(x => x.Name).Select(x => trow[x.Name]))},{Shared.CSVSafe(trow["Total"])}{advv},{Shared.CSVSafe(trow["Unit"])},{Shared.CSVSafe(trow["Cost"])},{Shared.CSVSafe(trow["Markup"])},{Shared.CSVSafe(trow["Price"])},{Shared.CSVSafe(trow["Margin"])},{Shared.CSVSafe(trow["Profit"])},{Shared.CSVSafe(trow["Validity"])},{Shared.CSVSafe(trow["TotalReorderQty"])},{Shared.CSVSafe(trow["Category"])},{Shared.CSVSafe(trow["Department"])},{Shared.CSVSafe(trow["Manufacturer"])},{Shared.CSVSafe(trow["LastSupplier"])}");
                }
                // A generated code is added to the file name so that each export gets its own
                // file.
                string tempPath = $"{Environment.GetFolderPath(Environment.SpecialFolder.Personal)}\\stocks-{Shared.GenerateCode()}.csv";

                Shared.WriteToFile(sb, tempPath);
                // The file path is passed to Process.Start to open the file once it has been
                // written.
                Process.Start(tempPath);

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
                return;
            }
        }

        /// <summary>
        /// Typed views of the current combo selections, which Filter reads when building its
        /// predicates.
        /// </summary>
        protected ListItem Mode => (ListItem)cmbSelectModes.SelectedItem;
        protected ListItem Selection => (ListItem)cmbSelection.SelectedItem;
        protected ListItem Period => (ListItem)cmbValidity.SelectedItem;
        protected ListItem Impact => (ListItem)cmbImpact.SelectedItem;
        protected ListItem Demand => (ListItem)cmbDemand.SelectedItem;

        protected int PeriodQty
        {
            get
            {
                // Text that App.IsNumeric rejects counts as 0, so for example "abc" filters
                // against 0.
                return !App.IsNumeric(txtValidity.Text) ? 0 : Convert.ToInt32(txtValidity.Text);
            }
        }

        protected ListItem QtyOption => (ListItem)cmbQty.SelectedItem;
        protected int Qty
        {
            get
            {
                return !App.IsNumeric(txtQty.Text) ? 0 : Convert.ToInt32(txtQty.Text);
            }
        }

        protected ListItem DaysOption => (ListItem)cmbDays.SelectedItem;
        protected int Days
        {
            get
            {
                return !App.IsNumeric(txtDays.Text) ? 0 : Convert.ToInt32(txtDays.Text);
            }
        }

        /// <summary>
        /// Fills the second combo with the choices for the chosen mode, each list starting with an
        /// "All ..." entry. Setting SelectedIndex to 0 then triggers cmbSelection_SelectionChanged
        /// and so Filter.
        /// </summary>
        private void cmbSelectModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var selections = new List<ListItem>();
                switch ((ProductSelectMode)(cmbSelectModes.SelectedItem as ListItem).Id)
                {
                    case ProductSelectMode.AllProducts:
                        selections = new[] { new ListItem { Id= (int)ProductSelectMode.AllProducts, Description = "All Products" } }.ToList();
                        break;
                    case ProductSelectMode.ByDepartment:
                        selections = ValbeVan.Repository.Report.GetDepartments("All Departments"); break;
                    case ProductSelectMode.ByCategory:
                        selections = ValbeVan.Repository.Report.GetCategories("All Categories"); break;
                    case ProductSelectMode.ByManufacturer:
                        selections = ValbeVan.Repository.Report.GetManufacturers("All Manufacturers"); break;
                    case ProductSelectMode.BySuppliers:
                        selections = ValbeVan.Repository.Report.GetSuppliers("All Suppliers"); break;
                }

                cmbSelection.ItemsSource = selections;
                cmbSelection.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void cmbSelection_SelectionChanged(object sender, SelectionChangedEventArgs e) => Filter();

        private void txtValidity_KeyUp(object sender, KeyEventArgs e) => Filter();

        private void cmbValidity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The number box is enabled only for a real period, since index 0 is the placeholder.
            txtValidity.IsEnabled = cmbValidity.SelectedIndex > 0;
            Filter();
        }

        private void cmbQty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            txtQty.IsEnabled = cmbQty.SelectedIndex > 0;
            Filter();
        }
        
        private void txtQty_KeyUp(object sender, KeyEventArgs e) => Filter();

        private void cmbDays_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            txtDays.IsEnabled = cmbDays.SelectedIndex > 0;
            Filter();
        }
        
        private void txtDays_KeyUp(object sender, KeyEventArgs e) => Filter();

        private void this_KeyUp(object sender, KeyEventArgs e)
        {
            // Key names are compared in lowercase against Tools.FNKeys, and CatchFNKeys acts on
            // "f3".
            if (Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
                CatchFNKeys(e.Key.ToString());
        }

        private void cmbImpact_SelectionChanged(object sender, SelectionChangedEventArgs e) => Filter();

        private void cmbDemand_SelectionChanged(object sender, SelectionChangedEventArgs e) => Filter();

        /// <summary>
        /// Builds a DataView RowFilter from every active input, joining them with AND. With no
        /// active inputs the filter is empty and all rows show. Index 0 in each combo means "no
        /// filter".
        /// </summary>
        private void Filter()
        {
            try
            {
                // Selection handlers can fire before any data has been loaded, and then there is
                // nothing to filter.
                if (stocks == null) return;
                List<string> predicates = new List<string>();

                // Index 0 in cmbSelection is the "All ..." entry, so only a specific choice adds a
                // predicate.
                if(cmbSelection.SelectedIndex > 0)
                {
                    switch ((ProductSelectMode)Mode.Id)
                    {
                        case ProductSelectMode.ByDepartment: predicates.Add($"DepartmentId = {Selection.Id}"); break;
                        case ProductSelectMode.ByCategory: predicates.Add($"CategoryId = {Selection.Id}"); break;
                        case ProductSelectMode.ByManufacturer: predicates.Add($"ManufacturerId = {Selection.Id}"); break;
                        case ProductSelectMode.BySuppliers: 
                            var sup = _stockrep.GetSupplierProductIds(Selection.Id);
                            // The supplier's product ids go into an IN list. An empty list becomes
                            // "IN (0)" because an empty "IN ()" would not parse.
                            predicates.Add("ProductId IN (" + (sup.Count > 0 ? string.Join(",", sup) : "0") + ")");
                            break;
                    }
                }

                if (!String.IsNullOrEmpty(txtQ.Text))
                    predicates.Add($"Tags LIKE '%{txtQ.Text.Replace("'", "''")}%'");

                if(cmbValidity.SelectedIndex > 0)
                {
                    // Shared.GetDays turns the typed number and the chosen period into a day
                    // count, and Validity is compared against that count.
                    predicates.Add($"Validity <= {Shared.GetDays(PeriodQty, (PeriodOptions)Period.Id)}");
                }

                if (cmbQty.SelectedIndex > 0)
                {
                    var pred = QtyOption;
                    // The item's Key is bracketed as the column name, so store names with spaces
                    // still parse. Its Tags is placed between the column and the number. If Tags
                    // held ">" and Qty were 5 on Total, the predicate would be "[Total] > 5".
                    predicates.Add($"[{pred.Key}] {pred.Tags} {Qty}");
                }

                if (cmbDays.SelectedIndex > 0)
                {
                    var pred = DaysOption;
                    predicates.Add($"[{pred.Key}] {pred.Tags} {Days}");
                }
                
                if (cmbImpact.SelectedIndex > 0)
                    predicates.Add($"[Impact] = '{Impact.Description}'"); 
                
                if (cmbDemand.SelectedIndex > 0)
                    predicates.Add($"[Demand] = '{Demand.Description}'");

                // The RowFilter goes on the table's own DefaultView. The header sort also uses
                // that view, so both stay in effect.
                stocks.DefaultView.RowFilter = string.Join(" AND ", predicates);
                Models = stocks;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, string e) => Filter();

        /// <summary>
        /// Resets the mode, selection, validity and quantity combos and the search text, then
        /// filters again. The days, impact and demand combos keep their choices.
        /// </summary>
        public void ClearSearch()
        {
            cmbSelectModes.SelectedIndex = 0;
            cmbSelection.SelectedIndex = 0;
            cmbValidity.SelectedIndex = 0;
            cmbQty.SelectedIndex = 0;

            // Focus is moved to the search box before it is cleared, so the user can start typing
            // straight away.
            txtQ.Focus();
            txtQ.Text = string.Empty;
            Filter();
        }

        private void btnClearSearch_Click(object sender, RoutedEventArgs e) => ClearSearch();

        void CatchFNKeys(string key)
        {
            if (key.ToLower() == "f3")
                ClearSearch();
        }

        /// <summary>
        /// Opens product details for the selected row and reloads only if the dialog reports a
        /// change through IsDirty.
        /// </summary>
        private void View_Details(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0)
                    return;

                var dlg = new ProductDetailsDialog(_productrep, ProductId);
                dlg.ShowDialog();
                
                if (dlg.IsDirty)
                    Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmViewTransit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no selection this does nothing, unlike the link action, which alerts.
                if (lst.SelectedIndex >= 0)
                {
                    var dlg = new TransitStockItemsDiag(_stockrep, ProductId, ProductDescription);
                    dlg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Could not view transit items because " + ex.Message);
            }
        }

        /// <summary>
        /// Uses every selected row, not only SelectedItem, so delete and merge act on a
        /// multi-selection.
        /// </summary>
        private List<Data.ProductView> GetSelectedProductViews()
        {
            return _productrep.GetProductViews(lst.SelectedItems.Cast<DataRowView>().Select(x => Convert.ToInt32(x["ProductId"])));
        }

        private void lmIncentiveIn_Click(object sender, RoutedEventArgs e) => CallIncentiveDiag(IncentiveType.Incentive, false);

        private void lmIncentiveOut_Click(object sender, RoutedEventArgs e) => CallIncentiveDiag(IncentiveType.Incentive, true);

        private void lmSamplesIn_Click(object sender, RoutedEventArgs e) => CallIncentiveDiag(IncentiveType.Sample, false);

        private void lmSamplesOut_Click(object sender, RoutedEventArgs e) => CallIncentiveDiag(IncentiveType.Sample, true);

        /// <summary>
        /// Opens the incentive or sample dialog in receive or send mode, and reloads only when the
        /// dialog returns true.
        /// </summary>
        private void CallIncentiveDiag(IncentiveType type, bool sendMode)
        {
            try
            {
                var dlg = new IncentiveDialog(_stockrep, type, sendMode);
                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Packing requires a formula with at least one material. The exception thrown otherwise is
        /// caught below and shown as an alert.
        /// </summary>
        private void lmPackProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var product = _productrep.GetProduct(ProductId);

                    if (product.ProductFormula == null || !product.ProductFormula.ProductFormulaMaterials.Any())
                    {
                        throw new InvalidOperationException("Can't continue because the product has no formula");
                    }

                    // The boolean argument is true here and false in the unpack handler. The
                    // dialog returns the quantity and store passed to PackProduct.
                    var diag = new PackProductDialog(product, _stores, 0, true, _stockrep);
                    diag.ShowDialog();
                    if (diag.DialogResult == true)
                    {
                        _stockrep.PackProduct(product, diag.Quantity, diag.Store, App.CurrentUser);
                        Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmUnpackProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var product = _productrep.GetProduct(ProductId);

                    if (product.ProductFormula == null || !product.ProductFormula.ProductFormulaMaterials.Any())
                    {
                        throw new InvalidOperationException("Can't continue becaue the product has no formula");
                    }

                    var diag = new PackProductDialog(product, _stores, 0, false, _stockrep);
                    diag.ShowDialog();
                    if (diag.DialogResult == true)
                    {
                        // Unpack mirrors pack: the same dialog with false, then UnpackProduct with
                        // the chosen quantity and store.
                        _stockrep.UnpackProduct(product, diag.Quantity, diag.Store, App.CurrentUser);
                        Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmNewProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var w = new ProductDialog(_productrep);
                w.ShowDialog();

                // DialogResult is read with .Value, so a dialog that leaves it null throws here,
                // and the catch reports it.
                if (w.DialogResult.Value)
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Product could not be added, " + ex.Message);
            }
        }

        private void lmProductDetails_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var dlg = new ValbeVan.WPF.Admin.Products.ProductDetailsDialog(_productrep, ProductId);
                    dlg.ShowDialog();

                    if (dlg.IsDirty)
                        Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmEditProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var w = new ProductDialog(_productrep, _productrep.GetProduct(ProductId));
                    w.ShowDialog();
                    if (w.DialogResult.Value)
                    {
                        Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be updated, " + ex.Message);
            }
        }

        private void lmDeleteProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // The selected products are looked up before the confirmation. Disabling uses
                    // their UniversalId values, not their ProductId values.
                    var products = GetSelectedProductViews();
                    if (App.Alert("Are you sure you want to disable the selected product(s)",
                        MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _productrep.SwitchProductItem(ProductSwitchItem.Disable, App.CurrentUser.Username, false, products.Select(x=>x.UniversalId).ToArray());
                        Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Product could not be disabled, " + ex.Message);
            }
        }

        private void lmMergeProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var products = GetSelectedProductViews();
                    // Merging runs on all selected products, and the list is reloaded afterwards
                    // whatever the outcome.
                    Common.Merge(products, _productrep);
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }
		
        private void lmChangePrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var w = new PriceChangeDialog(_productrep, _productrep.GetProduct(ProductId));
                    w.ShowDialog();
                    if (w.DialogResult.Value)
                    {
                        Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be updated, " + ex.Message);
            }
        }

        private void lmLinkUniversal_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (lst.SelectedIndex >= 0)
                {
                    // Passes the product view for the selected row. The list reloads only when the
                    // link dialog returns true.
                    var dialog = new ValbeVan.WPF.Admin.Products.ProductLinkDialog(this._productrep, _productrep.GetProductView(ProductId));
                    dialog.ShowDialog();

                    if (dialog.DialogResult == true)
                    {
                        this.Refresh();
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

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The search text is cleared first, so the Filter run at the end of the load shows all
            // rows matching the other filters.
            txtQ.Text = "";
            Refresh();
            lst.Focus();
        }

        /// <summary>
        /// Keeps 108 pixels for the controls around the list. For example, a height of 500 gives
        /// 392. Math.Max stops a small height such as 80 from producing -28, a value Height does
        /// not accept.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e) => lst.Height = Math.Max(0, ActualHeight - 108);
    }
}
