/*
 * Lets a user receive pending stock transfers for the current store. The combo box lists the
 * transfers, and choosing one fills the item list and sets the audit controls. Items are received
 * either in bulk through the confirm button, or one at a time through a row button, a menu or a
 * double-click. Partially receivable transfers of type Transfer stay open, and the list reloads
 * after each receipt; other transfers are received in one call and the dialog closes. While an
 * audit is active, each item must first be counted in a count dialog. Users with more than one
 * store pick the receiving store first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for ReceiveStocksDialog.xaml
    /// </summary>
    public partial class ReceiveStocksDialog : ModernDialog
    {
        /// <summary>
        /// Shared by loading, store lookup and receiving; _stores is loaded once, in the
        /// constructor.
        /// </summary>
        private readonly Repository.Stocks _rep = new Repository.Stocks();
        private readonly List<Store> _stores;
        /// <summary>
        /// Stays null for users without the ConfirmEndOfDay role, so every use of it checks for
        /// null first.
        /// </summary>
        private readonly Button _confirmButton;
        public ReceiveStocksDialog()
        {
            InitializeComponent();
            LoadTransfers();

            _stores = _rep.GetStores(App.CurrentUser);

            // Only this role gets a confirm button; without it the dialog shows just Cancel, and
            // ReceiveItem checks the same role itself.
            if (App.CurrentUser.HasRole(Roles.ConfirmEndOfDay))
            {
                _confirmButton = new Button { Content = @"Confirm Stocks", IsDefault = true };
                // Define Buttons
                Buttons = new[] { _confirmButton, CancelButton };
                // In order for any extra buttons to work, we have to handle their Click event.
                _confirmButton.Click += Submit_Click;
            }
            CancelButton.Content = @"Cancel";
        }

        /// <summary>
        /// Marks already received items as selected so their state shows in the list. An audit is
        /// offered only for a Transfer that can be received partially, has nothing received yet and
        /// has no count session. It is active once a session exists. For example, a transfer with 2
        /// items received and no session hides the audit box and leaves confirm enabled.
        /// </summary>
        protected void SetItems(GeneralPendingTransfer transfer)
        {
            var source = transfer.Items;

            foreach (var i in source)
                i.IsSelected = i.IsReceived;

            txtProgress.Text = transfer.ReceiveProgress;
            var supportsAudit = transfer.Type == TransferType.Transfer && transfer.CanReceivePartially &&
                                transfer.ReceivedItemsCount == 0 && !transfer.StockCountSessionId.HasValue;
            var auditActive = transfer.StockCountSessionId.HasValue;
            chkAudit.Visibility = supportsAudit ? Visibility.Visible : Visibility.Collapsed;
            chkAudit.IsEnabled = supportsAudit;
            chkAudit.IsChecked = auditActive;
            txtAuditStatus.Visibility = auditActive ? Visibility.Visible : Visibility.Collapsed;
            // lst.Tag holds the audit flag as a bool; this method and AuditSelectionChanged keep
            // it in step with chkAudit.
            lst.Tag = auditActive;
            btnCheckAll.IsEnabled = !auditActive;
            if (_confirmButton != null)
            {
                _confirmButton.IsEnabled = !auditActive;
                _confirmButton.ToolTip = auditActive ? @"Audit is active. Receive items one at a time." : null;
            }
            // Clearing ItemsSource first makes the list rebind even when the same collection is
            // assigned again.
            lst.ItemsSource = null;
            lst.ItemsSource = source;
            CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
        }

        /// <summary>
        /// Loads the list fresh from the repository for the configured store, so new objects
        /// replace the old ones. Passing an id reselects the transfer by Id. If that transfer is no
        /// longer pending, SelectedItem ends up null, and callers use this to close the dialog.
        /// </summary>
        private void LoadTransfers(int? selectedTransferId = null)
        {
            var transfers = _rep.GetPendingTransfers(App.AppSettings.Store.Id).ToList();
            cmb.ItemsSource = transfers;
            if (selectedTransferId.HasValue)
            {
                cmb.SelectedItem = transfers.FirstOrDefault(x => x.Id == selectedTransferId.Value);
            }
        }

        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With no selection, for example after a reload without an id, only the progress
                // text is cleared and the item list keeps its previous items.
                if (cmb.SelectedIndex >= 0)
                {
                    var transfer = (GeneralPendingTransfer)cmb.SelectedItem;

                    SetItems(transfer);

                }
                else
                {
                    txtProgress.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void AuditSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Guards against being called before lst exists, such as while the XAML is still
            // loading.
            if (lst == null)
                return;

            // Does what SetItems does for the audit controls, but takes its state from the
            // checkbox instead of the transfer.
            lst.Tag = chkAudit.IsChecked == true;
            txtAuditStatus.Visibility = chkAudit.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            btnCheckAll.IsEnabled = chkAudit.IsChecked != true;
            if (_confirmButton != null)
            {
                _confirmButton.IsEnabled = chkAudit.IsChecked != true;
                _confirmButton.ToolTip = chkAudit.IsChecked == true ? @"Audit is active. Receive items one at a time." : null;
            }
            var view = CollectionViewSource.GetDefaultView(lst.ItemsSource);
            view?.Refresh();
        }

        private void CheckAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selecting everything at once would go against counting each item, so it is
                // refused while the audit box is checked.
                if (chkAudit.IsChecked == true)
                    throw new InvalidOperationException("Audit is active. Please receive items one at a time.");

                foreach (PendingTransferItem i in lst.Items)
                {
                    // Items that cannot be received are left as they are.
                    if (i.CanReceive)
                        i.IsSelected = true;
                }
                var view = CollectionViewSource.GetDefaultView(lst.ItemsSource);
                view?.Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmb.SelectedIndex >= 0)
                {
                    var transfer = (GeneralPendingTransfer)cmb.SelectedItem;

                    // Works out the receiving store the same way EnsureReceivingStore does. Once
                    // items have been received, the stored StoreId must already be positive.
                    // Otherwise a user with several stores picks one in StoreSetupDialog, and a
                    // single store is taken directly.
                    if (transfer.Type == TransferType.Transfer)
                    {
                        if (transfer.ReceivedItemsCount > 0)
                        {
                            if (transfer.StoreId <= 0)
                                throw new InvalidOperationException(
                                    "The receiving store could not be determined for this transfer.");
                        }
                        else if (_stores.Count > 1)
                        {
                            var sst = new StoreSetupDialog(true);
                            sst.cmbStores.ItemsSource = _stores;
                            // First throws if the current store is not among _stores; the catch
                            // below shows that message.
                            sst.cmbStores.SelectedItem = _stores.First(x => x.StoreId == App.AppSettings.Store.Id);
                            sst.ShowDialog();
                            if (sst.DialogResult == true)
                            {
                                transfer.StoreId = sst.Store.StoreId;
                            }
                            else
                                throw new InvalidOperationException("You must select a store to continue");
                        }
                        else
                        {
                            transfer.StoreId = _stores.First().StoreId;
                        }
                    }

                    if (transfer.Type == TransferType.Transfer && transfer.CanReceivePartially)
                    {
                        // The same audit condition as ReceiveItem. For example, with 0 items
                        // received and the audit box checked, bulk receiving is refused.
                        if (transfer.StockCountSessionId.HasValue || (transfer.ReceivedItemsCount == 0 && chkAudit.IsChecked == true))
                            throw new InvalidOperationException("Audit is active. Please receive items one at a time.");

                        // This list is used only to require a selection and to word the message;
                        // ReceiveProducts gets transfer-level arguments.
                        var source = transfer.Items.Where(x => x.IsSelected && x.CanReceive).ToList();
                        if (!source.Any())
                            throw new InvalidOperationException("Please select at least one pending item to receive.");

                        _rep.ReceiveProducts(transfer.Id, transfer.StoreId, App.CurrentUser, App.CurrentPOS, transfer.Type);
                        var status = source.Count == 1 ? "item has" : "items have";
                        // Reloads and reselects the transfer; if it is no longer pending, the
                        // selection is null and the dialog closes with true.
                        LoadTransfers(transfer.Id);
                        App.Alert($"The selected {status} been received successfully.");
                        if (cmb.SelectedItem == null)
                            DialogResult = true;
                    }
                    else
                    {
                        // A transfer that is not partial is received in a single call, and the
                        // dialog closes.
                        _rep.ReceiveProducts(transfer.Id, transfer.StoreId, App.CurrentUser, App.CurrentPOS, transfer.Type);
                        DialogResult = true;
                    }
                }
                else
                {
                    throw new InvalidOperationException("Please select a Stock GeneralPendingTransfer from the list.");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ReceiveStockButton_Click(object sender, RoutedEventArgs e)
        {
            // e.Source is the clicked row button, whose DataContext is that row's item.
            ReceiveItem(((Button)e.Source).DataContext as PendingTransferItem);
        }

        private void ReceiveStockMenu_Click(object sender, RoutedEventArgs e)
        {
            ReceiveItem(lst.SelectedItem as PendingTransferItem);
        }

        private void lst_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ReceiveItem(lst.SelectedItem as PendingTransferItem);
        }

        private void RefreshListMenu_Click(object sender, RoutedEventArgs e)
        {
            RefreshSelectedTransfer();
        }

        /// <summary>
        /// The checks run in order. A null item is ignored silently. Already received items, a
        /// missing transfer selection and a missing role each raise an alert. These entry points
        /// work even without the confirm button, hence the role check here.
        /// </summary>
        private void ReceiveItem(PendingTransferItem item)
        {
            try
            {
                if (item == null)
                    return;

                if (item.IsReceived)
                    throw new InvalidOperationException("This item has already been received.");

                if (cmb.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a transfer first.");

                if (!App.CurrentUser.HasRole(Roles.ConfirmEndOfDay))
                    throw new InvalidOperationException("You do not have permission to receive stocks.");

                var transfer = (GeneralPendingTransfer)cmb.SelectedItem;
                EnsureReceivingStore(transfer);

                // Such transfers can only be received whole, so the user confirms and the dialog
                // closes afterwards.
                if (transfer.Type != TransferType.Transfer || !transfer.CanReceivePartially)
                {
                    if (App.Alert($"Are you sure you want to receive {transfer.Description}?", MessageBoxButton.YesNo) == MessageBoxResult.No)
                        return;

                    _rep.ReceiveProducts(transfer.Id, transfer.StoreId, App.CurrentUser, App.CurrentPOS, transfer.Type);
                    DialogResult = true;
                    return;
                }

                // While an audit is active the item must be counted first; if the count dialog is
                // cancelled, nothing is received.
                if ((transfer.StockCountSessionId.HasValue || (transfer.ReceivedItemsCount == 0 && chkAudit.IsChecked == true)) &&
                    !CountTransferItem(transfer, item))
                {
                    return;
                }

                _rep.ReceiveProducts(transfer.Id, transfer.StoreId, App.CurrentUser, App.CurrentPOS, transfer.Type);

                LoadTransfers(transfer.Id);
                App.Alert($"{item.Product} has been received successfully.");
                if (cmb.SelectedItem == null)
                    DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private bool CountTransferItem(GeneralPendingTransfer transfer, PendingTransferItem item)
        {
            // The count dialog gets the product UId, the adjustment types and the shared
            // repository. The heading shows the quantity with group separators, for example 1500
            // as "1,500" in an English culture.
            var countDialog = new Admin.Stocks.StockCountDialog(new PendingTransferAuditCountInfo { ProductUId = item.ProductUId }, _rep.GetAdjustmentTypes(), _rep)
            {
                lblHeading = { Text = $"Count {item.Product} before receiving {item.Quantity:N0}." }
            };
            countDialog.ShowDialog();
            // Counts as done only when the dialog returns true; closing it in any other way gives
            // false.
            return countDialog.DialogResult == true;
        }

        /// <summary>
        /// Sets transfer.StoreId by the same rules as Submit_Click and does nothing for types other
        /// than Transfer. It throws when no store can be chosen, and the caller's catch shows that
        /// message.
        /// </summary>
        private void EnsureReceivingStore(GeneralPendingTransfer transfer)
        {
            if (transfer.Type != TransferType.Transfer)
                return;

            if (transfer.ReceivedItemsCount > 0)
            {
                if (transfer.StoreId <= 0)
                    throw new InvalidOperationException("The receiving store could not be determined for this transfer.");

                return;
            }

            if (_stores.Count > 1)
            {
                var sst = new StoreSetupDialog(true);
                sst.cmbStores.ItemsSource = _stores;
                sst.cmbStores.SelectedItem = _stores.First(x => x.StoreId == App.AppSettings.Store.Id);
                sst.ShowDialog();
                if (sst.DialogResult == true)
                {
                    transfer.StoreId = sst.Store.StoreId;
                    return;
                }

                throw new InvalidOperationException("You must select a store to continue");
            }

            // Reached with a single store; if _stores is empty, First throws.
            transfer.StoreId = _stores.First().StoreId;
        }

        private void RefreshSelectedTransfer()
        {
            // Keeps the current transfer selected across the reload when one is chosen; otherwise
            // the list reloads with no selection.
            if (cmb.SelectedItem is GeneralPendingTransfer transfer)
            {
                LoadTransfers(transfer.Id);
                return;
            }

            LoadTransfers();
        }
    }
}
