/*
 * Lists refunds in Authorized status, newest authorization first, and lets the user pay one. The
 * constructor loads the list through the repository. Opening the selected refund shows a
 * RefundDialog, and if it is confirmed, the payment is recorded with the store, user, point of
 * sale and current time. The list is then reloaded.
 */
#region

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;

#endregion

namespace ValbeVan.WPF.Sales
{
    /// <summary>
    ///     Interaction logic for PayRefundDialog.xaml
    /// </summary>
    public partial class PayRefundDialog : ModernDialog
    {
        private readonly Repository.Stocks _rep;

        public PayRefundDialog(Repository.Stocks rep)
        {
            InitializeComponent();
            _rep = rep;
            // Must follow InitializeComponent, because RefreshList writes to lst.
            RefreshList();
        }

        protected System.Collections.Generic.List<Refund> Models
        {
            set
            {
                // Clearing ItemsSource first detaches the old list before the new one is bound.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void RefreshList()
        {
            try
            {
                Models =
                    _rep.GetRefunds(RefundStatus.Authorized)
                        .OrderByDescending(x => x.Authorized.EnteredOn)
                        .ToList();
                lst.Focus();
            }
            catch
            {
                // ignored
            }
        }

        #region Events

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when nothing is selected, so the click does nothing.
                if (lst.SelectedIndex >= 0)
                {
                    var dialog =
                        new RefundDialog((Refund) lst.SelectedItem);
                    dialog.ShowDialog();
                    // A null DialogResult, as when the window is closed without a choice, counts
                    // as cancel.
                    if (dialog.DialogResult.GetValueOrDefault())
                    {
                        _rep.PayRefund(dialog.RefundId, dialog.Payment, App.AppSettings.Store.Id, App.CurrentUser,
                            App.CurrentPOS, Shared.Now);
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion
    }
}
