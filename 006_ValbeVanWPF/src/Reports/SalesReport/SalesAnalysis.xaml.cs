/*
 * Compares product sales across two date ranges, A and B, in a WPF list. The Filter handler opens
 * a filter dialog seeded with the last chosen dates and combo indexes, and saves the new choices
 * in fields. It then loads rows from Report.GetSalesAnalysis into the Models property, whose
 * setter rebinds the list and rebuilds the totals line. Print, export and header sorting all work
 * on whatever Models currently holds. Cost, profit and markup are shown only to users with the
 * SeeProfit role, which the constructor checks once.
 */
using FirstFloor.ModernUI.Presentation;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.SalesReport
{
    /// <summary>
    /// Interaction logic for SalesAnalysis.xaml
    /// </summary>
    public partial class SalesAnalysis : UserControl
    {

        #region Variables

        protected List<SalesAnalysisItem> Models

        {
            get
            {
                // Casts the list's ItemsSource back to a List, so this returns null until a list
                // has been assigned.
                return (List<SalesAnalysisItem>)lst.ItemsSource;
            }

            set
            {
                // Clearing ItemsSource first makes the ListView drop its old items even if the
                // same list instance is assigned again; Refresh then re-reads the default view.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
             
                // Each figure reads as range A / range B with two decimals; for example GrossA
                // totals of 1234.5 and GrossB totals of 980 give "Gross: 1,234.50 / 980.00" under
                // a culture using commas for thousands. The Sum calls mean a null value throws
                // here.
                txSummary.Text = $"Gross: {value.Sum(x => x.GrossA):N2} / {value.Sum(x=>x.GrossB):N2}  ";
                txSummary.Text += $"Net: {value.Sum(x => x.NetA):N2} / {value.Sum(x => x.NetB):N2}  ";
                // Cost and margin totals are appended only for users allowed to see profit,
                // matching the hidden columns.
                if (_allowProfit)
                {
                    txSummary.Text += $"Cost: {value.Sum(x => x.TotalCostA):N2} / {value.Sum(x => x.TotalCostB):N2}  ";
                    txSummary.Text += $"Margin: {value.Sum(x => x.ProfitA):N2} / {value.Sum(x => x.ProfitB):N2}  ";
                }
                txSummary.Text += $"Records: {value.Count:N0}";
            }
        }

        /// <summary>
        /// Selected indexes of the filter combos, kept so the dialog reopens with the previous
        /// choices; all start at the first item.
        /// </summary>
        private int dept, category, manufacturer, store = 0;
        /// <summary>
        /// Both ranges default to the current time until the user picks dates in the dialog.
        /// </summary>
        private DateTime fromA = DateTime.Now, toA = DateTime.Now,fromB = DateTime.Now, toB = DateTime.Now;
        /// <summary>
        /// Sort state that GridViewColumnHeader_Click passes by ref to Common.OrderGridView, so it
        /// persists between header clicks.
        /// </summary>
        private bool _descending;
        private string _path = string.Empty;
        private readonly bool _allowProfit;
        #endregion


        #region Constructor

        public SalesAnalysis()
        {
            InitializeComponent();
            // Reloads the current user by username so the role check below uses the stored roles.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
            _allowProfit = App.CurrentUser.HasRole(Roles.SeeProfit);
            if (_allowProfit)
            {
                // Cost, profit and markup columns get a width of 100 only for SeeProfit users;
                // otherwise they keep their declared width.
                this.colCostA.Width = 100;
                this.colCostB.Width = 100;
                this.colProfitA.Width = 100;
                this.colProfitB.Width = 100;
                this.colMarkUpA.Width = 100;
                this.colMarkUpB.Width = 100;
            }
        }

        #endregion


        #region Other methods

        /// <summary>
        /// Filter the sales data based on dates/department/category/manufacturer/store
        /// before displaying the result on the list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new SalesAnalysisFilter(Report.GetCategories("All Categories"))
                {
                    cmbDepartment = { ItemsSource = Report.GetDepartments("All Departments"), SelectedIndex = dept },
                    cmbManufacturer = { ItemsSource = Report.GetManufacturers("All Manufacturers"), SelectedIndex = manufacturer },
                    cmbStore = { ItemsSource = Report.GetStores(), SelectedIndex = store },
                    txtFromA = {SelectedDate = fromA},
                    txtToA = {SelectedDate = toA},
                    txtFromB = { SelectedDate = fromB },
                    txtToB = { SelectedDate = toB },
                    cmbCategory = {SelectedIndex = category},
                };
                dlg.ShowDialog();
                // DialogResult is a nullable bool, so comparing with true skips both Cancel and
                // closing the window.
                if (dlg.DialogResult == true)
                {
                    // If a date picker was left empty, .Value throws and the catch below shows the
                    // message without changing Models.
                    fromA = dlg.txtFromA.SelectedDate.Value;
                    toA = dlg.txtToA.SelectedDate.Value;
                    fromB = dlg.txtFromB.SelectedDate.Value;
                    toB = dlg.txtToB.SelectedDate.Value;
                    // Indexes are stored for reopening the dialog, while the report query below
                    // uses the Id of each selected ListItem.
                    dept = dlg.cmbDepartment.SelectedIndex;
                    category = dlg.cmbCategory.SelectedIndex;
                    manufacturer = dlg.cmbManufacturer.SelectedIndex;
                    store = dlg.cmbStore.SelectedIndex;

                    //bind the list to datasource
                    Models = Report.GetSalesAnalysis(fromA, toA, fromB, toB, ((ListItem)dlg.cmbDepartment.SelectedItem).Id,
                        ((ListItem)dlg.cmbCategory.SelectedItem).Id, ((ListItem)dlg.cmbManufacturer.SelectedItem).Id, ((ListItem)dlg.cmbStore.SelectedItem).Id)
                        .ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Responsible for print and export op
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's Uid holds the numeric PrintMode value; a non-numeric Uid throws
                // and is reported by the catch.
                var p = (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid);
                // The "yyy" specifier prints at least three year digits, so four-digit years
                // appear in full.
                var filter = $"{fromA:dd MMM yyy} to {toA:dd MMM yyy} and {fromB:dd MMM yyy} to {toB:dd MMM yyy}";
                // Print gets these rows, and so does export when the user may not see profit:
                // cost, profit and markup are 0 in them.
                var rows = Models.Select(x => new ReportData
                {
                    Product = x.Description,
                    QuantityA = x.QuantityA,
                    QuantityB = x.QuantityB,
                    GrossA = x.GrossA,
                    GrossB = x.GrossB,
                    DiscountA = x.DiscountA,
                    DiscountB = x.DiscountB,
                    NetA = x.NetA,
                    NetB = x.NetB,
                    TotalCostA = _allowProfit ? x.TotalCostA : decimal.Zero,
                    TotalCostB = _allowProfit ? x.TotalCostB : decimal.Zero,
                    ProfitA = _allowProfit ? x.ProfitA : decimal.Zero,
                    ProfitB = _allowProfit ? x.ProfitB : decimal.Zero,
                    MarkUpA = _allowProfit ? x.MarkUpA : decimal.Zero,
                    MarkUpB = _allowProfit ? x.MarkUpB : decimal.Zero,
                    TotalSalesA = _allowProfit ? x.NetA : decimal.Zero,
                    TotalSalesB = _allowProfit ? x.NetB : decimal.Zero,
                    TotalMarginA = _allowProfit ? x.ProfitA : decimal.Zero,
                    TotalMarginB = _allowProfit ? x.ProfitB : decimal.Zero,
                    Manufacturer = x.Manufacturer,
                    Category = x.Category,
                    Department = x.Department,
                    Filter = filter
                }).ToList();
                // Export goes to Excel; every other mode is sent to the print routine.
                if (p==PrintMode.Export)
                {
                    // The export receives the raw models, including cost and profit fields,
                    // only when the user may see profit.
                    if (_allowProfit)
                        Common.ExportToExcel(Models, filter);
                    else
                        Common.ExportToExcel(rows, filter);
                }
                else
                {
                    // The report name "SalesAnalysis" selects the print layout, always landscape
                    // on legal paper.
                    Common.Print("SalesAnalysis", rows, (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape,
                    PrintSize.Legal);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// inverse the orders of the item in the listview on column header click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Before the first successful Filter there is no list to sort.
            if (Models == null) return;
            // Assigning the sorted result goes through the Models setter, which rebinds the list
            // and recomputes the summary totals.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader) sender, ref _path,
                ref _descending);
        }

        #endregion

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list height is tied to the control height; 110 leaves room for the toolbar and
            // summary above and below it. Below about 110 the value stays 0.
            lst.Height = Math.Max(0, ActualHeight - 110);
        }
    }
}
