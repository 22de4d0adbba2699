/*
 * Loyalty statistics over a date range, with drill-down into a customer's ledger and journal
 * entries. Filter edits from and to in a DateRangeFilter, loads Report.GetLoyaltyStats ordered by
 * CouponCount highest first, and sets the title that Print sends as the filter heading. Header
 * sorting is delegated to Common.OrderGridView, which updates _path and _descending by reference.
 * ViewDetails fetches the selected customer's ledger for the same from and to and opens
 * LoyaltyStatsDetails, which can open journal details for entries with a JournalId.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Repository;
using static System.Windows.Visibility;

namespace ValbeVan.WPF.Reports.Transactors
{
    /// <summary>
    /// Interaction logic for LoyaltyStats.xaml
    /// </summary>
    public partial class LoyaltyStats : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Same ItemsSource-backed pattern as in Patients: it is null until the first filter, and
        /// each assignment rebinds the ListView.
        /// </summary>
        protected List<CouponStats> Models
        {
            get
            {
                return (List<CouponStats>)this.lst.ItemsSource;
            }
            set
            {
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value;

                CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// The default range is the month before the view was created. Each submitted filter
        /// replaces it, and it also bounds the ledger query in ViewDetails.
        /// </summary>
        DateTime from = DateTime.Now.AddMonths(-1);
        DateTime to = DateTime.Now;
       

        private bool _descending;
        private readonly string _title = "Loyalty Stats";
        private string _path = string.Empty;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Before any filter has loaded data there is nothing to sort.
            if (Models == null) return;
            // Passing _path and _descending by ref lets the helper remember the last column and
            // direction between clicks.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        public LoyaltyStats()
        {
            InitializeComponent();
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new DateRangeFilter("Loyalty Stats", from, to);
                dlg.ShowDialog();
                if (dlg.DialogResult.Value)
                {
                    from = dlg.txtFrom.SelectedDate.Value;
                    to = dlg.txtTo.SelectedDate.Value;

                    // The initial order is coupon count descending; a later header click replaces
                    // it.
                    Models = Report.GetLoyaltyStats(from, to).OrderByDescending(x => x.CouponCount).ToList();

                    // This title is reused as the Filter text of every printed row.
                    txTitle.Text = Shared.GetReportTitle(_title, from, to);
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
                var data = Models.Select(x => new ReportData
                {
                    Code = x.Code,
                    FullName = x.FullName,
                    Credit = x.Credit,
                    Debit = x.Debit,
                    Count = x.Count,
                    TransactionCount = x.TransactionCount,
                    CouponCount = x.CouponCount,
                    Filter = txTitle.Text
                });
                // The print mode comes from the clicked MenuItem's Uid, as in the patients report.
                Common.Print("LoyaltyStats", data, (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// This is async void because it is an event handler. The try block also catches failures
        /// of the awaited ledger call.
        /// </summary>
        private async void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no row selected, nothing happens.
                if (lst.SelectedIndex >= 0)
                {
                    var model = lst.SelectedItem as CouponStats;

                    // The ledger uses the view's current from and to, not dates stored on the row.
                    var items = await Report.GetLoyalCustomerLedger(from, to, model.CustomerId);
                    var dlg = new LoyaltyStatsDetails(model, items);
                    dlg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lst.Height = Math.Max(0, this.ActualHeight - 90);
        }
    }

    public partial class LoyaltyStatsDetails : ModernDialog
    {
        /// <summary>
        /// Kept so Print can put the row's StartDate and EndDate into the heading.
        /// </summary>
        readonly CouponStats _couponStats;
        public LoyaltyStatsDetails(CouponStats couponStats, List<LedgerItem> items)
        {
            InitializeComponent();
            Title = couponStats.FullName + " Details";
            _couponStats = couponStats;
            // Print casts ItemsSource back to List<LedgerItem>, so it reads the list passed in
            // here.
            lst.ItemsSource = items;
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                var data = ((List<LedgerItem>)lst.ItemsSource).Select(x => new ReportData
                {
                    Date = x.Date,
                    Description = x.Description,
                    Credit = x.Credit,
                    Debit = x.Debit,
                    Balance = x.Balance,
                    ReceiptNo = x.Receipt,
                    Status = x.Status,
                    Staff = x.SoldBy,
                    EndDate = x.SoldOn,
                    Authourization = x.AuthorizedBy,
                    Filter = Shared.GetReportTitle(Title,_couponStats.StartDate,_couponStats.EndDate)
                });
                // Always uses PrintMode.Print, unlike the list view, which takes the mode from the
                // menu item.
                Common.Print("LoyalLedger", data, PrintMode.Print);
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
                if (lst.SelectedIndex >= 0)
                {
                    var ledger = (LedgerItem)lst.SelectedItem;
                    // Ledger entries without a JournalId have no journal breakdown, so selecting
                    // one opens nothing.
                    if (ledger.JournalId.HasValue)
                    {
                        var dlg = new LoyalLedgerDetails();
                        dlg.Title = ledger.Description;
                        // Custom format giving a two-digit day, the abbreviated month name, then
                        // the year.
                        dlg.ReportTilte = String.Format("{0:dd MMM yyy}", ledger.Date);
                        dlg.lst.ItemsSource = Report.GetJournalDetails(ledger.JournalId.Value).ToList();
                        dlg.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
