/*
 * Shows one customer's ledger over a date range. Filter awaits GetReport, which fills a
 * LoyalLedgerFilter with the customer list, the stored dates and the stored list position. When
 * the dialog is confirmed, it saves those choices and loads Models asynchronously from
 * Report.GetLoyalCustomerLedger using the chosen item's Id. ViewDetails opens the journal lines
 * behind the selected row, and Print sends the rows as ReportData. Errors from these steps are
 * reported through App.Alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Reports.Transactors
{
    public partial class LoyalLedger : UserControl
    {
        /// <summary>
        /// Position of the customer last chosen in the dialog's list, used to restore the selection
        /// next time; it starts at 0, the first entry offered.
        /// </summary>
        private int customer;
        private DateTime from = DateTime.Now.AddMonths(-1), to = DateTime.Now;

        #region PROPERTIES  

        protected List<LedgerItem> Models
        {
            get => (List<LedgerItem>)(lst.ItemsSource);
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        #endregion PROPERTIES 


        #region Constructors 

        public LoyalLedger()
        {
            InitializeComponent();
        }

        #endregion Constructors 


        #region EVENT HANDLERS  

        /// <summary>
        /// async void matches the event handler signature; GetReport catches its own exceptions.
        /// </summary>
        async void Filter(object sender, RoutedEventArgs e)
        {
            await GetReport();
        }

        async Task GetReport()
        {
            try
            {
                var f = new LoyalLedgerFilter();

                var customers = Report.GetCustomers().ToList();
                // The first entry returned by GetCustomers is dropped before the list is offered,
                // so stored positions count from the entry after it.
                customers.RemoveAt(0);
                // Customers keeps the full list that the dialog's search filters against, while
                // lst starts bound to that same list.
                f.Customers = customers;
                f.lst.ItemsSource = f.Customers;
                f.txtFrom.SelectedDate = from;
                f.txtTo.SelectedDate = to;
                f.lst.SelectedIndex = customer;

                f.ShowDialog();

                if (f.DialogResult.Value)
                {
                    from = f.txtFrom.SelectedDate.Value;
                    to = f.txtTo.SelectedDate.Value;
                    customer = f.lst.SelectedIndex;

                    // The Id is read from the selected ListItem; the saved index is only used to
                    // restore the selection.
                    Models = await Report.GetLoyalCustomerLedger(from, to, ((ListItem)f.lst.SelectedItem).Id);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The filter text is built for each row from that row's Account, placed before the
                // date range by the {2} placeholder. The print mode comes from the menu item's
                // Uid.
                Common.Print("LoyalLedger", Models.Select(x => new ReportData { Date = x.Date, Description = x.Description, Credit = x.Credit, Debit = x.Debit, Balance = x.Balance, ReceiptNo = x.Receipt, Status = x.Status, Staff = x.SoldBy, EndDate = x.SoldOn, Authourization = x.AuthorizedBy, Filter = string.Format("{2}, {0:MMM dd, yyy} to {1:MMM dd, yyy}", from, to, x.Account) }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid));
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
                // With no selected row nothing is opened.
                if (lst.SelectedIndex >= 0)
                {
                    var ledger = (LedgerItem)lst.SelectedItem;

                    // Rows without a JournalId have no journal lines and are skipped without a
                    // message.
                    if (ledger.JournalId != null)
                    {
                        var f = new LoyalLedgerDetails();
                        f.Title = ledger.Description;
                        f.ReportTilte = string.Format("{0:dd MMM yyy}", ledger.Date);
                        f.lst.ItemsSource = Report.GetJournalDetails(ledger.JournalId.Value).ToList();
                        f.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion EVENT HANDLERS 


        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Math.Max keeps the height at zero or above when the control is shorter than the 90
            // pixels left for the rest of the layout.
            lst.Height = Math.Max(0, ActualHeight - 90);
        }
    }
}
