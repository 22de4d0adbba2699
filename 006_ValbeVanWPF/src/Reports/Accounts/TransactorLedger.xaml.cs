/*
 * Shows one transactor's ledger over a date range, optionally summarized, and prints it. Filter
 * opens LedgerFilter prefilled with the last range, search text and row index. On confirmation it
 * stores these along with the chosen account, then loads the rows into the list. Print and the
 * title both use the stored Transactor. ViewDetails opens LedgerDetails with the selected row's
 * account entries for that row's date.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System.Collections.Generic;
using Common = ValbeVan.WPF.Common;
using ValbeVan.WPF.Reports.Inventory;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for TransactorLedger.xaml
    /// </summary>
    public partial class TransactorLedger
    {
        /// <summary>
        /// Row index in the filter dialog's filtered list, not an account Id. The value 0
        /// preselects the first match on the first open.
        /// </summary>
        private int customer = 0;
        private ListItem Transactor { get; set; }
        private DateTime from = DateTime.Now.AddMonths(-1);
        private DateTime to = DateTime.Now;
        private string q = string.Empty;

        public TransactorLedger()
        {
            this.InitializeComponent();
        }

        protected List<LedgerItem> Models
        {
            get { return (List<LedgerItem>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var modal = new LedgerFilter(Report.GetTransactorsForLedger())
                {
                    txtFrom = { SelectedDate = from },
                    txtTo = { SelectedDate = to },
                    txtQ = { Text = q }
                };
                // Search must run before the index is set. It rebuilds the list from the saved
                // query, so the saved index points into the same filtered list it was taken from.
                modal.Search();
                modal.lst.SelectedIndex= customer;
                modal.ShowDialog();

                if (modal.DialogResult.Value)
                {
                    from = modal.txtFrom.SelectedDate.Value;
                    to = modal.txtTo.SelectedDate.Value;
                    q = modal.txtQ.Text;
                    customer = modal.lst.SelectedIndex;
                    Transactor = modal.SelectedAccount;

                    // Rows are loaded by the selected account's Id. The title is that account's
                    // Description in upper case, so a description of Main gives MAIN TRANSACTOR
                    // LEDGER.
                    Models = Report.GetTransactorLedger(from, to, ((ListItem)modal.lst.SelectedItem).Id,modal.Summarize).ToList();
                    Title.Text = (Transactor.Description + " TRANSACTOR LEDGER").ToUpper();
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
                // Prints landscape on Roll80 paper, with the mode parsed from the clicked menu
                // item's Uid. Before any filter, Models and Transactor are null, so the call
                // throws and the message goes to the alert.
                Common.Print("Ledger",
                    Models.Select(x => new ReportData
                    {
                        Date = x.Date,
                        Description = x.Description,
                        Credit = x.Credit,
                        Debit = x.Debit,
                        Balance = x.Balance,
                        Count = x.Count,
                        Filter = string.Format("{0} Ledger from {1:MMM dd, yyy} to {2:MMM dd, yyy}", Transactor.Description, from, to)
                    }),
                    (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.Roll80);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Uses the same 108-pixel allowance above the list as EvacuationSummary.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex > 0)
                {
                    var model = (LedgerItem)lst.SelectedItem;
                    // Entries are fetched by the row's AccountId and Date. Title sets the window
                    // caption, while ReportTitle holds the longer heading with the account name.
                    var modal = new LedgerDetails(Report.GetTransactorLedgers(model.AccountId,model.Date))
                    {
                        Title = string.Format("Transactions for {0:dd MMM yyy}", model.Date),
                        ReportTitle = string.Format("{0} Transactions for {1:dd MMM yyy}", model.Account, model.Date)
                    };

                    modal.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
