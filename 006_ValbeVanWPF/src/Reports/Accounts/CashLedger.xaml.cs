/*
 * Lists a cash account's ledger over a date range. Filter opens a LedgerFilter pre-filled with the
 * last date range, search text and account position. When the dialog is accepted, it stores these
 * back in fields so the next Filter call restores them, then loads the ledger rows. Account, kept
 * from that dialog, supplies the titles used by Print and by ViewDetails, which opens the
 * transactions for one row's account and date.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Accounts
{
    public partial class CashLedger : UserControl
    {
        /// <summary>
        /// Position of the chosen account in the filter dialog's list, not an account id; the next
        /// Filter reapplies it as SelectedIndex.
        /// </summary>
        int acc = 0;
        ListItem Account { get; set; }
        DateTime from = DateTime.Now.AddMonths(-1), to = DateTime.Now;
        string q = string.Empty;
        public CashLedger()
        {
            InitializeComponent();
        }

        protected System.Collections.Generic.List<LedgerItem> Models
        {
            get
            {
                return lst.ItemsSource as System.Collections.Generic.List<LedgerItem>;
            }
            set
            {
                lst.ItemsSource = null;
                this.lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new LedgerFilter(Report.GetCashAccountsForLedger());
                dlg.txtFrom.SelectedDate = from;
                dlg.txtTo.SelectedDate = to;
                dlg.txtQ.Text = q;
                // The dialog's list is searched before SelectedIndex is restored, so the stored
                // position applies to the filled list.
                dlg.Search();
                dlg.lst.SelectedIndex = acc;
                dlg.ShowDialog();
                if (dlg.DialogResult.Value)
                {
                    from = dlg.txtFrom.SelectedDate.Value;
                    to = dlg.txtTo.SelectedDate.Value;
                    q = dlg.txtQ.Text;
                    acc = dlg.lst.SelectedIndex;
                    Account = dlg.SelectedAccount;
                    // The ledger is fetched by the Id of the selected list item, and the dialog's
                    // Summarize choice is passed through.
                    this.Models = Report.GetCashLedger(from, to, ((ListItem)dlg.lst.SelectedItem).Id, dlg.Summarize).ToList();
                    Title.Text = (Account.Description + " CASH LEDGER").ToUpper();
                    dlg = null;
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                Common.Print("Ledger", this.Models.Select(x => new ReportData
                {
                    Date = x.Date,
                    Description = x.Description,
                    Credit = x.Credit,
                    Debit = x.Debit,
                    Balance = x.Balance,
                    Count = x.Count,
                    Filter = string.Format("{0} Ledger from {1:MMM dd, yyy} to {2:MMM dd, yyy}", Account.Description, from, to)
                }), Common.Pmode((MenuItem)sender), PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Same height rule as the balance sheet: ActualHeight less 108, never below zero.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only rows after the first open details; index 0 and no selection (-1) do
                // nothing.
                if (lst.SelectedIndex > 0)
                {
                    var x = (LedgerItem)lst.SelectedItem;
                    // Details are loaded by account and date, so the dialog shows that account's
                    // cash transactions for the row's day.
                    var dlg = new LedgerDetails(Report.GetCashLedgers(x.AccountId, x.Date))
                    {
                        Title = string.Format("Transactions for {0:dd MMM yyy}", x.Date),
                        ReportTitle = string.Format("{0} Transactions for {1:dd MMM yyy}", Account.Description, x.Date)
                    };
                    dlg.ShowDialog();
                    dlg = null;
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
