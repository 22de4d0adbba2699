/*
 * Lists ledger lines for display and printing, built from one of three ledger entity types. Each
 * public constructor first runs the private one to load the XAML. It then wraps every entry in a
 * LedgerItem and stores the result as a List, which Items casts back for printing. Asking for
 * details on a selected row opens that row's journal in an invoice dialog.
 */
using System;
using System.Linq;
using System.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System.Collections.Generic;
using Common = ValbeVan.WPF.Common;


namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for LedgerDetails.xaml
    /// </summary>
    public partial class LedgerDetails
    {
        private LedgerDetails()
        {
            InitializeComponent();
        }

        public LedgerDetails( IEnumerable<LedgerView> items): this()
        {
            lst.ItemsSource = items.Select(x => new LedgerItem(x)).ToList();
        }

        public LedgerDetails(IEnumerable<Entities.CashLedger> items) : this()
        {
            lst.ItemsSource = items.Select(x => new LedgerItem(x)).ToList();
        }

        public LedgerDetails(IEnumerable<ValbeVan.Entities.TransactorLedger> items) : this()
        {
            lst.ItemsSource = items.Select(x => new LedgerItem(x)).ToList();
        }

        /// <summary>
        /// The cast holds because every constructor assigns a List of LedgerItem.
        /// </summary>
        private List<LedgerItem> Items
        {
            get { return (List<LedgerItem>)lst.ItemsSource; }
        }

        public string ReportTitle { get; set; }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Prints in portrait on Roll80 paper with the default print mode. The heading is
                // built per row from that row's account and entry time.
                Common.Print("LedgerDetails",
                    Items.Select(x => new ReportData
                    {
                        Date = x.EnteredOn,
                        Description = x.Description,
                        Credit = x.Credit,
                        Debit = x.Debit,
                        ReceiptNo = x.Receipt,
                        Filter = string.Format("{0} Transactions for {1:dd MMM yyy HH:mm}", x.Account, x.EnteredOn)
                    }), default(PrintMode), PrintOrientations.Portrait, PrintSize.Roll80);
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
                    // Id.Value throws when the selected row has no Id, and that exception ends in
                    // the alert.
                    var journal = Report.GetJournal(((LedgerItem)lst.SelectedItem).Id.Value);
                    // A null journal makes the comparison false. So neither a missing journal nor
                    // one with zero items opens the dialog.
                    if (journal?.ItemsCount>0)
                    {
                        var modal = new Inventory.InvoicesDetails(journal);
                        modal.ShowDialog();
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
