/*
 * Lets a staff member record picked quantities for the stock items of one invoice, optionally
 * narrowed by batch and by search text. Refresh reloads the invoice's items from the Stocks
 * repository into _models. Filter builds the visible list from _models and the batch and search
 * controls. The quantity handlers change a model in place and then refilter. UpdatePick saves a
 * model's new quantity for the chosen store and reloads the items. If any pick was saved,
 * unloading the dialog sends the invoice to the cloud.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Sales
{
    public partial class PickBatchDialog
    {
        private readonly int _invoiceId;
        private readonly int _batchNo;
        private readonly int _staffId;
        private readonly Stocks _repo;
        /// <summary>
        /// Holds every stock item of the loaded invoice. Filter only narrows the list's ItemsSource
        /// and never this list, so handlers can find a model by Id here even when its row is
        /// hidden.
        /// </summary>
        private List<InvoiceItemPickModel> _models;

        /// <summary>
        /// Set once any pick has been saved. Callers can read it after the dialog closes, and it
        /// triggers the cloud send on unload.
        /// </summary>
        public bool AnyItemWasUpdated { get; private set; }

        public PickBatchDialog(int invoiceId, int batchNo, int staffId, Stocks repo)
        {
            try
            {
                InitializeComponent();
                cmbBatches.Visibility = Visibility.Hidden;

                _invoiceId = invoiceId;
                _batchNo = batchNo;
                _staffId = staffId;
                _repo = repo;
                cmbStores.ItemsSource = _repo.GetStoresByUser(staffId);

                // A batch number of 0 means no fixed batch. The batch combo is then shown with the
                // invoice's batches and its first entry selected, so the user can narrow the list.
                if (batchNo == 0)
                {
                    cmbBatches.ItemsSource = repo.GetInvoiceBatches(invoiceId);
                    cmbBatches.SelectedIndex = 0;
                    cmbBatches.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                App.Alert("Could not activate picker because " + ex.Message);
            }

        }

        private void This_Loaded(object sender, RoutedEventArgs e)
        {
            this.Refresh();
            // The title uses the first loaded item's invoice number; with no items that part is
            // blank.
            Title = $"Pick {_models?.FirstOrDefault()?.InvoiceNo} Items - Batch {_batchNo}";
        }

        private void Refresh()
        {
            try
            {
                // Only stock items are kept. Items are loaded for the app's configured store and
                // _batchNo, which can differ from the store picked in cmbStores for saving the
                // pick.
                _models = _repo.GetInvoiceItems(_invoiceId, App.AppSettings.Store.Id, _batchNo)
                    .Where(x => x.SalesItemTypeId == SalesItemType.StockItem)
                    .Select(x => new InvoiceItemPickModel(x)).ToList();
                Filter();
            }
            catch (Exception ex)
            {
                App.Alert("Could not load items in batch because " + ex.Message);
            }
        }

        private void txtSearch_OnTextChanged(object sender, string e)
        {
            Filter();
        }

        private void cmbBatches_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Filter();
        }

        private void Filter()
        {
            // Until a Refresh succeeds there is nothing to filter, which also covers selection
            // events raised during construction.
            if (_models == null) return;
            var models = _models.AsQueryable();

            // A batch entry whose Id is 0 or less leaves items from all batches shown.
            if (cmbBatches.SelectedItem is ListItem batch && batch.Id > 0)
                models = models.Where(x => x.BatchNo == batch.Id);

            if (!string.IsNullOrWhiteSpace(txtSearch.Text))
                models = models.Where(x => x.Tags.Search(txtSearch.Text));

            lst.ItemsSource = models.ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.Refresh();
        }

        private void UpdatePick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            button.Content = "..";
            try
            {
                if (cmbStores.SelectedIndex < 0) throw new InvalidOperationException("Please select a store");
                var store = cmbStores.SelectedItem as Store;
                // Each row's button carries its model Id in Uid. A missing Uid or an Id no longer
                // in _models throws here, and the error is shown as an alert.
                var model = _models.First(x => x.Id == int.Parse(button.Uid));
                model.ValidateQuantity();
                // Only a positive NewPickQuantity is saved. After saving, Refresh reloads the
                // items so the list shows the stored picks.
                if (model.NewPickQuantity > 0)
                {
                    _repo.UpdateInvoiceItemPick(model.Id, model.NewPickQuantity, store.StoreId, _staffId);
                    AnyItemWasUpdated = true;
                    this.Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            // The button's ".." busy text is replaced whether or not the save failed.
            button.Content = "•";
        }

        private void IncreaseQty(object sender, RoutedEventArgs e)
        {
            try
            {
                var model = _models.First(x => x.Id == int.Parse((sender as Button).Uid));
                model.IncreaseQuantity();
                Filter();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void DecreaseQty(object sender, RoutedEventArgs e)
        {
            try
            {
                var model = _models.First(x => x.Id == int.Parse((sender as Button).Uid));
                model.DecreaseQuantity();
                Filter();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ValidateQty(object sender, RoutedEventArgs e)
        {
            try
            {
                // This handler is attached to a TextBox, so the model Id comes from that text
                // box's Uid. The list is rebuilt only when ValidateQuantity returns true.
                var model = _models.First(x => x.Id == int.Parse((sender as TextBox).Uid));
                if (model.ValidateQuantity()) 
                    Filter();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void This_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The invoice is sent once, when the dialog unloads, rather than after each pick.
                // A failure is shown as an alert and is not retried here.
                if (AnyItemWasUpdated)
                    _repo.SendInvoiceToCloud(_invoiceId, App.AppSettings.Store.Id);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

    }
}
