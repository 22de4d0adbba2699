/*
 * Shows a grid of product stock with one column per outlet. LoadData fetches a DataTable and its
 * outlet keys from the Stocks repository, inserts a column for each key while the grid still has
 * only its six declared columns, and binds the table's default view. Each key is inserted at
 * position 2 in descending order, so it pushes the previous one right and they end in ascending
 * order; e.g. keys A and B insert B and then A, giving A, B. Typing sets a RowFilter on that view,
 * so filtering needs no new fetch.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for UniversalStocks.xaml: the stock of every active outlet, one column per
    /// outlet, from Stocks.GetAllOutletStocks.
    /// </summary>
    public partial class UniversalStocks : UserControl
    {
        private readonly Repository.Stocks _rep = new Repository.Stocks();
        private DataTable _stocks;

        public UniversalStocks()
        {
            InitializeComponent();
            LoadData();
        }

        private void LoadData()
        {
            try
            {
                // Advanced metrics are requested only when the licence enables advanced inventory
                // and the config does not disable the metrics.
                var data = _rep.GetAllOutletStocks(App.Licence.Options.AdvanceInventory && !App.Config.DisableAdvancedInventoryMetrics);
                _stocks = data.Data;
                // The six declared columns come first; one column per outlet goes after
                // Description, added once.
                if (lstGrd.Columns.Count == 6)
                    foreach (string key in data.Keys.OrderByDescending(x => x))
                        lstGrd.Columns.Insert(2, new GridViewColumn { Header = key, DisplayMemberBinding = new Binding($"[{key}]") });
                // Binding the DefaultView lets the RowFilter set on key-up apply to the grid; a
                // reload replaces the table, so an earlier filter applies again only on the next
                // key press.
                lst.ItemsSource = _stocks.DefaultView;
            }
            catch (Exception ex)
            {
                App.Alert("Failed to load stocks: " + ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Typing before the first successful load does nothing.
                if (_stocks == null) return;
                // Single quotes are doubled to keep the string literal closed; e.g. "ab" gives
                // Code LIKE '%ab%' OR Description LIKE '%ab%'. Any other text that makes the
                // expression invalid ends in the catch and an alert.
                _stocks.DefaultView.RowFilter = string.Format("Code LIKE '%{0}%' OR Description LIKE '%{0}%'", txtQ.Text.Replace("'", "''"));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
