/*
 * Loads core productions newest first, filters them in memory by batch number and description, and
 * moves them through the stocks repository: create, start, finalize, cancel and delete. Every
 * action except New works on Selected and ignores the click when no row is selected. Each action
 * reloads the list only after its repository call succeeds. Start, Cancel and Delete ask for
 * confirmation first, while Finalize asks for the quantity made of each output in turn.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Productions
{
    /// <summary>
    /// Interaction logic for Productions.xaml: the recent core productions of
    /// Stocks.GetRecentProductions. New Production builds one from a product's formula as the
    /// front desk's kitchen request does (Common.NewProduction, Save); Start, Finalize (the
    /// quantities made of each output), Cancel and Delete call the repository's own steps.
    /// </summary>
    public partial class Productions : UserControl
    {
        /// <summary>
        /// One repository serves list loads, product lookups and every production step.
        /// </summary>
        private readonly Repository.Stocks _rep = new Repository.Stocks();
        /// <summary>
        /// The last unfiltered load; the Models setter rebinds the list for loads and filters
        /// alike.
        /// </summary>
        protected List<ValbeVan.Entities.Production> _models;

        protected List<ValbeVan.Entities.Production> Models
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public Productions()
        {
            InitializeComponent();
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                _models = _rep.GetRecentProductions(ProductionType.Core).OrderByDescending(x => x.Date).ToList();
                Models = _models;
            }
            catch (Exception ex)
            {
                App.Alert("Failed to load items, " + ex.Message);
            }
        }

        /// <summary>
        /// Null when no row is selected. It is read again on each use, so it always follows the
        /// current selection.
        /// </summary>
        private ValbeVan.Entities.Production Selected => lst.SelectedIndex >= 0 ? (ValbeVan.Entities.Production)lst.SelectedItem : null;

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Case-insensitive substring match on batch number and description joined by a space.
            Models = _models.Where(x => (x.BatchNo + " " + x.Description).ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing is saved when NewProduction returns null.
                var production = Common.NewProduction(_rep, ProductionType.Core);
                if (production != null)
                {
                    _rep.Save(production);
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmFinalize_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Selected == null) return;
                // Each output's quantity made, asked with its planned quantity.
                var stocks = new List<ProductionItem>();
                // The outputs come from a fresh load of the production, not from the list row, and
                // rows with IsOutput false are not asked about.
                foreach (var output in _rep.GetProduction(Selected.Id).ProductionStocks.Where(x => x.IsOutput))
                {
                    // Each dialog opens at the planned quantity and applies the product's fraction
                    // rule.
                    var diag = new ProductionQuantityDialog(_rep.GetProduct(output.ProductId), output.Quantity);
                    diag.ShowDialog();
                    // Cancelling any dialog abandons the whole finalize, even after earlier
                    // outputs were answered, and nothing is sent.
                    if (!diag.DialogResult.GetValueOrDefault()) return;
                    // Each answer is tied to its production stock row by Id. For example, two
                    // outputs planned at 10 and 5 and entered as 9 and 5 give two items with
                    // quantities 9 and 5.
                    stocks.Add(new ProductionItem { Id = output.Id, ProductId = output.ProductId, Quantity = diag.Quantity, IsOutput = true });
                }
                // The production is finalized against the configured store and the current user.
                _rep.FinalizeProduction(Selected.Id, App.AppSettings.Store.Id, stocks, App.CurrentUser);
                RefreshList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmStart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Selected != null && App.Alert("Are you sure you want to start " + Selected.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The production is started against the configured store and the current user.
                    _rep.StartProduction(Selected.Id, App.AppSettings.Store.Id, App.CurrentUser);
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Selected != null && App.Alert("Are you sure you want to cancel " + Selected.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    _rep.CancelProduction(Selected.Id);
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Selected != null && App.Alert("Are you sure you want to delete " + Selected.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // Delete receives the list row object itself, while the other steps pass only
                    // its id.
                    _rep.Delete(Selected);
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list takes the control's height less 108 pixels, and never goes below zero.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
