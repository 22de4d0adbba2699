/*
 * Lists loyalty balances, loaded asynchronously from the account repository when the page loads or
 * refresh is clicked. The full result is kept in Balances. Each key-up in the search box filters
 * that stored list rather than the displayed one, so clearing the text restores every row. Every
 * assignment to Models replaces the list's source with a copy sorted by FullName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Accounting.Accounts
{
    /// <summary>
    /// Interaction logic for LoyalBalances.xaml
    /// </summary>
    public partial class LoyalBalances
    {
        private readonly Repository.Account _rep = new Repository.Account();

        public LoyalBalances()
        {
            InitializeComponent();
        }

        protected List<UniversalLoyalBalance> Balances { get; set; }

        protected List<UniversalLoyalBalance> Models
        {
            set
            {
                // Resetting the source to null before assigning the sorted copy makes the list
                // rebuild its items.
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.FullName).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private async void this_loaded(object sender, RoutedEventArgs e)
        {
            await RefreshList();
        }

        private async Task RefreshList()
        {
            try
            {
                Balances = await _rep.GetLoyalBalances();
                Models = Balances;

                txtQ.Text = "";
                lst.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }

        private void txtQ_KeyUp(object sender, string e)
        {
            Models = Balances.Where(x => x.Tags.Search(txtQ.Text)).ToList();
        }

        private async void lRefresh_Click(object sender, RoutedEventArgs e)
        {
            await RefreshList();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 105 pixels for the rest of the page and clamps at 0, so a small window never
            // yields a negative height.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }
    }
}
