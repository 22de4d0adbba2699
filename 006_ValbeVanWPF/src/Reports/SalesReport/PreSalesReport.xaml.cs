/*
 * Lists pre-sale lines in a ListView with running totals, and lets the user filter, sort, print
 * and open the source journal. Filter seeds a SalesFilter dialog from the stored selections, saves
 * the accepted ones back, and loads rows from Repository.Report.GetPresales into Models. Sorting
 * and filtering both assign through the Models setter, which rebinds the list and rebuilds the
 * totals; Print and ViewDetails read whatever rows are bound.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Extensions;
using ValbeVan.Entities;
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
    /// Interaction logic for PreSalesReport.xaml
    /// </summary>
    public partial class PreSalesReport : UserControl
    {
        /// <summary>
        /// The default range runs from midnight today to midnight tomorrow, one whole day, until
        /// the user picks other dates.
        /// </summary>
        private DateTime from = DateTime.Now.Date, to = DateTime.Now.Date.AddDays(1);
        /// <summary>
        /// Combo box indexes from the last accepted filter, passed back so the dialog reopens with
        /// the same choices.
        /// </summary>
        private int filterList, staff, transactor, store, pos;
        private List<int> filterItems = new List<int>();
        /// <summary>
        /// _path and _descending hold the current sort column and direction between header clicks;
        /// OrderGridView updates them by ref.
        /// </summary>
        private string q = string.Empty, _path = string.Empty;
        private bool _descending;

        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        public PreSalesReport()
        {
            InitializeComponent();

            // Reloads the user by username so the role check uses the stored roles rather than the
            // ones cached in App.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
            if (App.CurrentUser.HasRole(Roles.PrimaryCost))
            {
                // The cost, profit and markup columns get a width of 90 only for users with the
                // PrimaryCost role.
                colCost.Width = 90;
                colProfit.Width = 90;
                colMarkup.Width = 90;
            }
        }

        protected List<Presale> Models
        {
            get => (List<Presale>)lst.ItemsSource;
            set
            {
                // Clearing first makes the ListView rebind even when the same list instance is
                // assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                // N2 gives two decimals with group separators, so a gross sum of 1234.5 shows as
                // "Gross: 1,234.50" under an en-US culture.
                txtTotals.Text = $"Gross: {value.Sum(x => x.Gross):N2}  ";
                txtTotals.Text += $"Discount: {value.Sum(x => x.Discount):N2}  ";
                txtTotals.Text += $"Net: {value.Sum(x => x.Net):N2}  ";
                if (App.CurrentUser.HasRole(Roles.PrimaryCost))
                {
                    txtTotals.Text += $"Cost: {value.Sum(x => x.TotalCost):N2}  ";
                    txtTotals.Text += $"Profit: {value.Sum(x => x.Profit):N2}  ";
                }
                txtTotals.Text += $"Records: {value.Count():N0}";
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var filter = new SalesFilter("All Sales Filter");
                filter.SetPresales(from, to, filterList, staff, transactor, store, pos, filterItems, q);
                filter.ShowDialog();

                // The stored selections and bound rows change only when the dialog returns true.
                if (filter.DialogResult.Value)
                {
                    from = filter.txtFrom.SelectedDate.Value;
                    to = filter.txtTo.SelectedDate.Value;
                    filterList = filter.cmbListModes.SelectedIndex;
                    staff = filter.cmbStaff.SelectedIndex;
                    transactor = filter.cmbTransactor.SelectedIndex;
                    store = filter.cmbStore.SelectedIndex;
                    pos = filter.cmbPointOfSale.SelectedIndex;
                    filterItems = filter.FilterItems;
                    q = filter.SearchText;

                    Models = Repository.Report.GetPresales(from, to, filter.FilterList, filter.FilterItems,
                        filter.StaffId, filter.TransactorId, filter.PointOfSaleId, filter.StoreId).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every row carries the same Filter caption built from the stored dates. The print
                // mode comes from the clicked MenuItem's Uid, parsed as a short, so Uid "2"
                // selects PrintMode 2.
                Common.Print("PreSales", Models.Select(x => new ReportData
                {
                    Date = x.EnteredOn,
                    ReceiptNo = x.ReceiptNo,
                    Product = x.Description,
                    Category = x.Category,
                    Manufacturer = x.Manufacturer,
                    Price = x.Price,
                    Quantity = x.Quantity,
                    Gross = x.Gross,
                    Discount = x.Discount,
                    Net = x.Net,
                    TotalCost = x.TotalCost,
                    Profit = x.Profit,
                    MarkUp = x.MarkUp,
                    Discounter = x.Preseller,
                    Staff = x.Staff,
                    Filter = $"{from:MMM dd, yyy} to {to:MMM dd, yyy}"
                }), (PrintMode)Convert.ToInt16((((MenuItem)sender).Uid)));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var journal = Repository.Report.GetJournal(((Presale)lst.SelectedItem).JournalId);
                    // The details dialog opens only for a journal with items; an empty journal
                    // does nothing.
                    if (journal.AllItems.Count > 0)
                    {
                        var presaleView = new Inventory.InvoicesDetails(journal);
                        presaleView.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Reserves 108 pixels for the rest of the control and clamps at zero, so an ActualHeight
        /// of 500 gives the list 392 and 80 gives 0.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e) => lst.Height = Math.Max(0, this.ActualHeight - 108);
    }
}
