/*
 * Summarises pending notices, such as expired and expiring stock, reorder items, overdue
 * schedules, refunds, transfers, appointments, suspected frauds, new prices and refills, as one
 * panel per kind. The constructor receives the counts, keeps them in readonly fields, and shows
 * each panel only when its count is above zero. It fills that panel's text by using the XAML text
 * as a format string. Each panel's button opens a detail dialog. The two expiry dialogs reuse the
 * lists passed in, while the other dialogs query Misc for fresh data at click time. Three handlers
 * rewrite their panel text after the detail dialog returns true.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for NotificationDialog.xaml
    /// </summary>
    public partial class NotificationDialog : ModernDialog
    {
        /// <summary>
        /// Only this field is read after construction, by the two expiry handlers; the counts serve
        /// the constructor alone.
        /// </summary>
        private readonly ExpiryListsModel _expiryLists;
        private readonly int _reorderItemsCount;
        private readonly int _schedulesCount;
        /// <summary>
        /// Refund counts keyed by status; only the Pending and Approved entries reach the displayed
        /// text.
        /// </summary>
        private readonly Dictionary<RefundStatus, int> _pendingRefundsCount;
        private readonly int _pendingTransfersCount;
        private readonly int _appointmentsCount;
        private readonly int _fraudtxCounts;
        private readonly int _newPriceCount;
        private readonly int _refillCount;

        public NotificationDialog(ExpiryListsModel expiryLists, int reorderItems, int schedules, Dictionary<RefundStatus, int> pendingRefunds, int pendingTransfers, int appointmentsCount, int frauds, int newPriceCount, int refillCount)
        {
            InitializeComponent();

            _expiryLists = expiryLists;
            _reorderItemsCount = reorderItems;
            _schedulesCount = schedules;
            _pendingRefundsCount = pendingRefunds;
            _pendingTransfersCount = pendingTransfers;
            _appointmentsCount = appointmentsCount;
            _fraudtxCounts = frauds;
            _newPriceCount = newPriceCount;
            _refillCount = refillCount;

            // Each string.Format below replaces the XAML placeholders in place, so it must run
            // once; a second pass would find no placeholders left.
            if (expiryLists.ExpiredItems.Count > 0)
            {
                bdExpired.Visibility = Visibility.Visible;
                txExpired.Text = string.Format(txExpired.Text, expiryLists.ExpiredItems.Count).Trim();
            }

            if (expiryLists.ExpiringItems.Count > 0)
            {
                bdExpiry.Visibility = Visibility.Visible;
                txExpiry.Text = string.Format(txExpiry.Text, expiryLists.ExpiringItems.Count);
            }

            if (_reorderItemsCount > 0)
            {
                bdReorder.Visibility = Visibility.Visible;
                txReorder.Text = string.Format(txReorder.Text, _reorderItemsCount);
            }
            if (_schedulesCount > 0)
            {
                bdSchedules.Visibility = Visibility.Visible;
                txSchedules.Text = string.Format(txSchedules.Text, _schedulesCount);
            }

            // The refunds panel shows when the counts summed over all statuses exceed zero. A
            // missing Pending or Approved key is filled as 0, so with Pending=2 only, the text
            // gets {0}=2 and {1}=0.
            if (_pendingRefundsCount.Sum(x => x.Value) > 0)
            {
                bdRefunds.Visibility = Visibility.Visible;
                txRefunds.Text = string.Format(txRefunds.Text, _pendingRefundsCount.ContainsKey(RefundStatus.Pending) ? _pendingRefundsCount[RefundStatus.Pending] : 0, _pendingRefundsCount.ContainsKey(RefundStatus.Approved) ? _pendingRefundsCount[RefundStatus.Approved] : 0);
            }

            if (_pendingTransfersCount > 0)
            {
                bdTransfers.Visibility = Visibility.Visible;
                txTransfers.Text = string.Format(txTransfers.Text, _pendingTransfersCount);
            }

            if (_appointmentsCount > 0)
            {
                bdAppointments.Visibility = Visibility.Visible;
                txAppointments.Text = string.Format(txAppointments.Text, _appointmentsCount);
            }

            if (_fraudtxCounts > 0)
            {
                bdFrauds.Visibility = Visibility.Visible;
                txFrauds.Text = string.Format(txFrauds.Text, _fraudtxCounts);
            }

            if (_newPriceCount > 0)
            {
                bdNewPrices.Visibility = Visibility.Visible;
                txNewPrices.Text = string.Format(txNewPrices.Text, _newPriceCount);
            }

            if(_refillCount > 0)
            {
                bdRefills.Visibility = Visibility.Visible;
                txRefills.Text = string.Format(txRefills.Text, _refillCount);
            }
        }

        private void BtExpired_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Expired items get their own title; the expiring dialog below keeps the title set
                // in its XAML.
                NotiExpiryDialog dlg = new NotiExpiryDialog(_expiryLists.ExpiredItems);
                dlg.Title = "Expired Products - Notification";
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void BtExpiry_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NotiExpiryDialog dlg = new NotiExpiryDialog(_expiryLists.ExpiringItems);
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void BtReorder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // From here on, each detail dialog is given data fetched from Misc on each click,
                // not the count passed to the constructor.
                NotiReorderDialog dlg = new NotiReorderDialog(Misc.GetReorderItems());
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void BtSchedules_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NotiSchedulesDialog dlg = new NotiSchedulesDialog(Misc.GetOverduePayments());
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void BtRefunds_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NotiRefundsDialog dlg = new NotiRefundsDialog(Misc.GetPendingRefunds());
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void BtTransfers_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NotiTransfersDialog dlg = new NotiTransfersDialog(Misc.GetPendingTransfers());
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void BtAppointments_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NotiAppointmentsDialog dlg = new NotiAppointmentsDialog(Misc.GetUpcomingAppointments());
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void BtFrauds_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NotiFraudsDialog dlg = new NotiFraudsDialog(Misc.GetFraudTransactions());
                dlg.ShowDialog();

                // The panel text is rebuilt from a literal string because the original placeholder
                // was consumed in the constructor. DialogResult is nullable, so a
                // closed-without-result dialog counts as false and leaves the text alone.
                if (dlg.DialogResult.GetValueOrDefault())
                {
                    txFrauds.Text = string.Format("There are {0} suspicious transactions that may be fraudulent.", dlg.NewCount);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void BtNewPrices_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NotiNewPricesDialog dlg = new NotiNewPricesDialog(Misc.GetNewPrices());
                dlg.ShowDialog();

                // As with frauds, the new-price text is rewritten from NewCount only on a true
                // result; the stored count field is not changed.
                if (dlg.DialogResult.GetValueOrDefault())
                {
                    txNewPrices.Text = string.Format("There are {0} new prices. You might need to attend to print out new labels.", dlg.NewCount);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void BtRefills_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NotiRefillsDialog dlg = new NotiRefillsDialog(Misc.GetRefills());
                dlg.ShowDialog();

                // Refills follow the same pattern: replace the text with the dialog's NewCount
                // when it returns true.
                if (dlg.DialogResult.GetValueOrDefault())
                {
                    txRefills.Text = string.Format("There are {0} possible refills / resales. Please click the button to take action.", dlg.NewCount);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
