/*
 * Shows the ledger of one account over a date range, with a drill-down to the transactions of a
 * single day. The dialog's dates, search text and list index are kept in fields so that reopening
 * the filter restores the previous choice. The chosen account is kept in Account for the title,
 * the print caption and the detail titles. Print and ViewDetails read Models and Account, which
 * only Filter sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for GeneralLedger.xaml
    /// </summary>
    public partial class GeneralLedger : UserControl
    {
        protected List<LedgerItem> Models
        {
            get { return (List<LedgerItem>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Replaced on each accepted filter; its Description supplies every title and caption shown
        /// below.
        /// </summary>
        ListItem Account { get; set; }

        /// <summary>
        /// An index into the dialog's account list, not an account Id.
        /// </summary>
        int acc;
        /// <summary>
        /// The default range is the month leading up to now.
        /// </summary>
        System.DateTime from = System.DateTime.Now.AddMonths(-1);
        System.DateTime to = System.DateTime.Now;
        string q = string.Empty;

        public GeneralLedger()
        {
            InitializeComponent();
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new LedgerFilter(Report.GetAccountsForLedger());
                dialog.txtFrom.SelectedDate = from;
                dialog.txtTo.SelectedDate = to;
                dialog.txtQ.Text = q;
                // Search runs with the saved search text before the saved index is applied, so the
                // index is set on the list as it stands after that search, in the same order the
                // values were captured.
                dialog.Search();
                dialog.lst.SelectedIndex = acc;
                dialog.ShowDialog();
                if (dialog.DialogResult.Value)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    q = dialog.txtQ.Text;
                    acc = dialog.lst.SelectedIndex;
                    Account = dialog.SelectedAccount;
                    // The account Id comes from the selected list item, and the dialog's Summarize
                    // choice is passed straight to the query.
                    Models = Report.GetGeneralLedger(from, to, ((ListItem)dialog.lst.SelectedItem).Id, dialog.Summarize).ToList();
                    Title.Text = (Account.Description + " - LEDGER").ToUpper();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                Common.Print("Ledger", Models.Select(x =>
                    new ReportData() { Date = x.Date, Description = x.Description, Credit = x.Credit, Debit = x.Debit, Balance = x.Balance,
                    Count = x.Count, Filter = string.Format("{0} Ledger from {1:MMM dd, yyy} to {2:MMM dd, yyy}", Account.Description,from, to)  }),
                    (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                // Index 0 is excluded as well as -1 (no selection), so only the second row onward
                // opens details.
                if (lst.SelectedIndex > 0)
                {
                    var x = (LedgerItem)lst.SelectedItem;
                    // Details are fetched by the row's account Id and date and shown in a modal
                    // window.
                    var details = new LedgerDetails(Report.GetLedgers(x.AccountId, x.Date));
                    details.Title = string.Format("Transactions for {0:dd MMM yyy}", x.Date);
                    details.ReportTitle = string.Format("{0} Transactions for {1:dd MMM yyy}", Account.Description, x.Date);
                    details.ShowDialog();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
