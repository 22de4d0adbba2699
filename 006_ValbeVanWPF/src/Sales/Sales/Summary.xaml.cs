/*
 * Shows the current user's sales and cash evacuations for the day given by Shared.Now. On load it
 * fetches the daily sales into one list, then the daily evacuations into a ledger. The ledger's
 * first row credits the sales cash total, each later row debits one evacuation, and the net
 * appears as the total. Evacuations must be set after Transactions, because its setter sums the
 * transaction list. Saving a new evacuation through the dialog reloads both lists.
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Sales.Sales
{
    using Account = ValbeVan.Repository.Account;
    public partial class Summary : UserControl
    {
        protected IEnumerable<Journal> Transactions
        {
            get => (IEnumerable<Journal>)lst.ItemsSource;
            set
            {
                // Clearing ItemsSource first makes the list rebind even when the same collection
                // is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                // Count() enumerates value again, so a lazy query runs a second time here.
                txCount.Text = $"No of Transactions: {value.Count()}";
            }
        }
        protected IEnumerable<Evacuation> Evacuations
        {
            set
            {
                var items = new List<EvacItem> {
                    new EvacItem { 
                        // Reads whatever the Transactions setter bound, so that setter has to run
                        // first.
                        Credit= Transactions.Sum(x => x.CashAmount), 
                        Debit=0, 
                        Date=Shared.Now, 
                        Description="Transaction Total" 
                    } };
                items.AddRange(value.Select(x => new EvacItem
                {
                    Credit = 0,
                    Debit = x.Amount,
                    Date = Shared.Now,
                    Description = $"Evacuation at {x.EnteredOn:HH:mm}",
                }));
                lstCart.ItemsSource = null;
                lstCart.ItemsSource = items;
                CollectionViewSource.GetDefaultView(lstCart.ItemsSource).Refresh();
                // For example, 500.00 in sales with evacuations of 200 and 100 shows "200.00".
                txTotal.Text = items.Sum(x => x.Credit - x.Debit).ToString("N2");
            }
        }
        private readonly Account rep = new Account();

        public Summary() => InitializeComponent();

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Transactions = rep.GetDailySales(App.CurrentUser.UserId, Shared.Now);
                Evacuations = rep.GetDailyEvacuations(App.CurrentUser.UserId, Shared.Now);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void lmEvacuate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var wnd = new EvacuateDialog(rep, App.CurrentUser.UserId, Shared.Now);
                wnd.ShowDialog();
                // Reloads only when the dialog reports success, reusing the Loaded handler to
                // refetch both lists.
                if (wnd.DialogResult.Value)
                    this_Loaded(this, null);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Math.Max keeps the heights from going negative when the control is shorter than
            // these fixed offsets.
            lst.Height = Math.Max(0, ActualHeight - 95);
            cartWrp.Height = Math.Max(0, ActualHeight - 78);
            cartScroll.MaxHeight = Math.Max(0, ActualHeight - 125);
        }
    }
}
