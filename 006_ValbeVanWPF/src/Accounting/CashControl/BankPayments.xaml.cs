/*
 * Lists the bank deposits that are still available, newest first. The user can filter them by tag
 * text, sort by column, record a new one through BankPaymentDialog, or redirect a gateway payment
 * to another outlet. RefreshList reloads _payments from the repository, and the filtered and
 * sorted lists are assigned through Models, which rebinds the list view.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Accounting.CashControl
{
    /// <summary>
    /// Interaction logic for BankPayments.xaml
    /// </summary>
    public partial class BankPayments : UserControl
    {
        readonly Repository.Account _rep = new Repository.Account();
        /// <summary>
        /// Full result of the last reload; the search box filters this list rather than the rows on
        /// screen, so successive keystrokes never narrow an already filtered list.
        /// </summary>
        protected List<BankDepositView> _payments;
        /// <summary>
        /// Sort column and direction kept between header clicks; OrderGridView updates both by ref.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending;

        public BankPayments()
        {
            InitializeComponent();
        }

        protected List<BankDepositView> Models
        {
            get => (List<BankDepositView>)lst.ItemsSource;

            set
            {
                // Clearing ItemsSource first forces the view to rebind even when the same list
                // instance is assigned again, and the refresh reapplies the default view.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// Gets the available bank payments
        /// </summary>
        void RefreshList()
        {
            try
            {
                // The payment-service licence flag and the Available status go to the repository,
                // and the rows are ordered newest first; a failure shows its message and keeps the
                // previous rows.
                _payments = _rep.GetBankDeposits(App.Licence.PaymentServiceActive, BankDepositStatus.Available).
                    OrderByDescending(x => x.Date).ToList();
                Models = _payments;
                lst.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Keeps the payments whose Tags contain the lowercased query; any exception is
                // swallowed and the shown list stays as it was.
                Models = _payments.Where(x => x.Tags.Contains(txtQ.Text.ToLower())).ToList();
            }
            catch { }
        }

        void btnClear_Click(object sender, RoutedEventArgs e)
        {
            txtQ.Text = string.Empty;
            RefreshList();
            txtQ.Focus();
        }

        void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            txtQ.Text = string.Empty;
            RefreshList();
        }

        void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // This reloads from the repository, then applies the query text in the box to the
            // freshly loaded payments.
            RefreshList();
            try
            {
                Models = _payments.Where(x => x.Tags.Contains(txtQ.Text.ToLower())).ToList();
            }
            catch { }
        }

        void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new BankPaymentDialog(_rep);
                dialog.ShowDialog();
                // The list reloads only when the dialog reports success.
                if (dialog.DialogResult.GetValueOrDefault())
                    RefreshList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        async void RedirectPayment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = (BankDepositView)lst.SelectedItem;
                if (item == null)
                {
                    App.Alert("Please select a payment to redirect.");
                    return;
                }

                // Three guards run in turn: a selection, a gateway payment (IsAuto) and Available
                // status; each failure alerts and returns.
                if (!item.IsAuto)
                {
                    App.Alert("Only payments made via the payment gateway can be redirected.");
                    return;
                }

                if (item.Status != BankDepositStatus.Available)
                {
                    App.Alert("Only available payments can be redirected.");
                    return;
                }

                // Outlets other than the configured one are offered; cancelling the choice or
                // declining the confirmation leaves the payment untouched.
                var dialog = new SelectDialog(Shared.GetOtherOutlets(App.Config.OutletId));
                dialog.ShowDialog();

                if (dialog.DialogResult.GetValueOrDefault())
                { 
                    var outlet = dialog.Item;
                    if (App.Alert("Are you sure you want to redirect this payment to " + outlet.Description + "?",
                        MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        return;

                    // The repository call is awaited inside the try, so an error it throws still
                    // reaches the catch; the list refreshes only on a true result.
                    if (await _rep.RedirectBankPayment(item.Reference, outlet.Id, App.Config, App.ProxyServerSettings))
                    {
                        App.Alert("Payment redirected successfully.");
                        RefreshList();
                    }
                    else
                        App.Alert("Failed to redirect payment.");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Ties the list height to the control's height, clamped at zero so a very small
            // control cannot give a negative height.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }

        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            //sort ascending or descending on column
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }
    }
}
