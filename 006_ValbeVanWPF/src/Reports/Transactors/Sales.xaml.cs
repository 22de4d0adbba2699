/*
 * Shows sale lines for a date range and other criteria picked in a SalesFilter dialog, then sorts,
 * prints or opens the journal behind a chosen line. The filter choices are kept in fields and
 * handed back to the dialog on the next Filter click. The rows come from Report.GetAllSales.
 * Assigning Models rebinds the list and rebuilds the totals text, and the sort, print and details
 * handlers all read the rows it holds. CouponsFilter and CreditorLedgerFilter are ModernDialogs
 * that filter a customer list as the user types, and they close with a true DialogResult only
 * after their required fields pass the checks.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Reports.Inventory;
using ValbeVan.WPF.Reports.SalesReport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Web.WebView2.Core;
using ValbeVan.Common;

namespace ValbeVan.WPF.Reports.Transactors
{
    /// <summary>
    /// Interaction logic for Sales.xaml
    /// </summary>
    public partial class Sales : UserControl
    {
        #region Attributes & Properties

        /// <summary>
        /// The list's ItemsSource is the only store of loaded rows. The setter clears it before
        /// assigning so the view is rebound, refreshes the default view, then recomputes the totals
        /// for the new rows.
        /// </summary>
        protected List<Sale> Models
        {
            get { return (List<Sale>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                txtTotals.Text = Common.GetTotalsText(value, _showProfit);
            }
        }

        // filter
        private DateTime from = DateTime.Now.Date, to = DateTime.Now.Date.AddDays(+1);
        /// <summary>
        /// These hold combo box SelectedIndex positions, not ids. With from and to, which default
        /// to today at midnight through tomorrow at midnight, they go back into
        /// SalesFilter.SetForSales so the dialog reopens with the last accepted choices.
        /// </summary>
        private int filterList = 0, staff = 0, transactor = 0, trnx = 0, store = 0, pos = 0, type = 0;
        /// <summary>
        /// Replaced by the dialog's FilterItems list each time a filter is accepted, and passed
        /// back on the next open.
        /// </summary>
        private List<int> filterItems = new List<int>();
        private string q = string.Empty;

        #endregion

        /// <summary>
        /// Set once in the constructor and read by the totals text in the Models setter.
        /// </summary>
        private readonly bool _showProfit;

        public Sales()
        {
            InitializeComponent();
            // Reloads the current user by username so the HasRole check below sees freshly loaded
            // permissions.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username); //load permissions

            _showProfit = App.CurrentUser.HasRole(Roles.ShowInventoryCostsAndProfits);
            // Cost, profit and markup columns are widened to 90 only for users with the role;
            // otherwise they keep the width set in markup.
            if (_showProfit)
            {
                colCost.Width = 90;
                colProfit.Width = 90;
                colMarkup.Width = 90;
            }
        }

        #region List Sorting

        /// <summary>
        /// Sort column and direction, passed by ref so Common.OrderGridView can update them between
        /// header clicks.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // No rows are loaded until the first accepted filter, so there is nothing to sort.
            if (Models == null) return;
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        #endregion

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var modal = new SalesFilter("Customer Sales Filter");

                modal.SetForSales(from, to, filterList, staff, transactor, trnx, type, store, pos, filterItems, q);
                modal.ShowDialog();
                // Cancelling leaves both the saved filter state and the loaded rows unchanged.
                if (modal.DialogResult.Value)
                {
                    // The saved indices are updated before the query runs. The query itself uses
                    // the dialog's resolved ids (StaffId, TransactorId and so on), not these
                    // indices.
                    from = modal.txtFrom.SelectedDate.Value;
                    to = modal.txtTo.SelectedDate.Value;
                    filterList = modal.cmbListModes.SelectedIndex;
                    staff = modal.cmbStaff.SelectedIndex;
                    transactor = modal.cmbTransactor.SelectedIndex;
                    trnx = modal.cmbTranx.SelectedIndex;
                    store = modal.cmbStore.SelectedIndex;
                    pos = modal.cmbPointOfSale.SelectedIndex;
                    type = modal.cmbType.SelectedIndex;
                    filterItems = modal.FilterItems;
                    q = modal.SearchText;

                    //fill self
                    Models =
                        Report.GetAllSales(from, to, modal.FilterList, modal.FilterItems, modal.StaffId, modal.TransactorId,
                            modal.PointOfSaleId,
                            modal.StoreId, modal.SalesTranx, modal.TypeId, true)
                            .ToList();
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog or the query are shown as an alert, and the current rows
                // stay in place.
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Builds one ReportData per loaded row for the "LoyalSales" report, with the current date
        /// range as the filter caption, and prints it landscape on A4.
        /// </summary>
        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked MenuItem's Uid holds the numeric PrintMode, so each print menu entry
                // chooses its mode through its Uid.
                Common.Print("LoyalSales", Models.Select(x => new ReportData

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
                    Filter = string.Format("{0:MMM dd, yyy} to {1:MMM dd, yyy}", from, to)

                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid),

                PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs only when a row is selected; the selected Sale's JournalId loads the
                // journal shown in InvoicesDetails.
                if (lst.SelectedIndex >= 0)
                {
                    var modal = new InvoicesDetails(Report.GetJournal(((Sale)lst.SelectedItem).JournalId));
                    modal.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list fills the control's height minus 108. Math.Max keeps it non-negative: an
            // ActualHeight of 80 gives 0, not -28.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }

    public partial class CouponsFilter : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        /// <summary>
        /// Replaces the dialog buttons with a default Submit button, which Enter triggers, and the
        /// built-in Cancel, then hooks Submit_Click to the first one.
        /// </summary>
        public CouponsFilter()
        {
            InitializeComponent();
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Full customer source set by the caller; Search narrows it without changing it.
        /// </summary>
        public IEnumerable<ListItem> Customers;

        /// <summary>
        /// Rebinds the combo box to the filtered list and selects its first entry.
        /// </summary>
        protected List<ListItem> customers
        {
            set
            {
                cmbCustomers.ItemsSource = null;
                cmbCustomers.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(cmbCustomers.ItemsSource).Refresh();
                cmbCustomers.SelectedIndex = 0;
            }
        }

        public void Search(object sender, KeyEventArgs e)
        {
            try
            {
                // Matches Key case-insensitively as a substring: "ann" matches a Key of "Joanna".
                // Any exception, such as a null Customers, is swallowed and leaves the combo as it
                // was.
                customers = Customers.Where(x => x.Key.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Failed checks throw and are caught below to show the message. DialogResult is
                // then never set, so the dialog stays open.
                if (string.IsNullOrEmpty(txtFrom.Text))
                    throw (new InvalidOperationException("Please enter a start date"));
                if (string.IsNullOrEmpty(txtTo.Text))
                    throw (new InvalidOperationException("Please enter an end date"));

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }

    public partial class CreditorLedgerFilter : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        public CreditorLedgerFilter()
        {
            InitializeComponent();
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public IEnumerable<ListItem> Customers;

        /// <summary>
        /// True when any entry after the first is chosen.
        /// </summary>
        public bool Summarize => (cmbSummarize.SelectedIndex > 0);

        protected List<ListItem> customers
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Search(object sender, KeyEventArgs e)
        {
            try
            {
                customers = Customers.Where(x => x.Key.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text))
                    throw (new InvalidOperationException("Please enter a start date"));
                if (string.IsNullOrEmpty(txtTo.Text))
                    throw (new InvalidOperationException("Please enter an end date"));

                // Besides both dates, a customer row must be selected before the dialog can close.
                if (lst.SelectedIndex < 0)
                    throw (new InvalidOperationException("Please select a customer from the list"));


                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
