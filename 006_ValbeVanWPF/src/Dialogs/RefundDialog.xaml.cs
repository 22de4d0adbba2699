/*
 * Shows a refund's items and moves the refund one step through its workflow, depending on its
 * current status: a pending refund can be authorized or rejected, and an authorized one can be
 * paid through a chosen payment mode. Each handler sets Status, and User or Payment where
 * relevant, and then closes with a true DialogResult, so callers should read these properties only
 * after ShowDialog returns true. Errors are shown with App.Alert and leave the dialog open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    public partial class RefundDialog : ModernDialog
    {
        /// <summary>
        /// Captured from NetWithTax at construction; Pay uses it as the amount of every payment it
        /// builds.
        /// </summary>
        private readonly decimal _amount;

        public RefundDialog(Refund refund)
        {
            InitializeComponent();

            RefundId = refund.RefundId;
            _amount = refund.NetWithTax;

            Title = "Authorize Refnd";
            lst.ItemsSource = refund.RefundItems;
            // Defaults to the signed-in user; Authorize replaces it when re-authorization is
            // enabled.
            User = App.CurrentUser;
            // Only Pending and Authorized attach handlers here; for any other status no handler
            // sets Status, User or Payment.
            switch ((RefundStatus)refund.StatusId)
            {
                case RefundStatus.Pending:
                    Buttons = new[] { new Button { Content = "Authorize", Margin = new Thickness(4, 0, 0, 0) }, new Button { Content = "Reject", Margin = new Thickness(4, 0, 0, 0) }, CancelButton };
                    Buttons.First().Click += Authorize;
                    // Index 1 is the Reject button, given the array order above.
                    Buttons.ToList()[1].Click += Reject;
                    break;

                case RefundStatus.Authorized:
                    wrpButtons.Visibility = Visibility.Visible;
                    cmbPaymentModes.Visibility = Visibility.Visible;

                    var paymentModes = Shared.GetPaymentModes(App.Config.GetRefundPaymentTypes());

                    // When the first item's stock journal has no positive TransactorId, the Credit
                    // mode is left out of the choices.
                    cmbPaymentModes.ItemsSource = refund.RefundItems.First().Stock.Journal.TransactorId <= 0 ? paymentModes.Where(x => x.Id != (int)PaymentMode.Credit) : paymentModes;
                    // A single option is preselected; with several, none is, so the user must pick
                    // one: three modes give index -1, and Pay then rejects the missing selection.
                    cmbPaymentModes.SelectedIndex = cmbPaymentModes.Items.Count > 1 ? -1 : 0;

                    Buttons = new[]
                    {
                        new Button
                        {
                            Content = "Confirm Payment"
                        },
                        CancelButton
                    };
                    Buttons.First().Click += Pay;
                    break;
            }
        }

        public int RefundId { get; }

        public User User { get; private set; }

        public RefundStatus Status { get; private set; }

        public Payment Payment { get; private set; }

        private void Authorize(object sender, RoutedEventArgs e)
        {
            try
            {
                // Status is set before re-authorization, so it already reads Authorized if that
                // step fails and the dialog stays open.
                Status = RefundStatus.Authorized;
                if(App.Config.EnableRefundReAuth)
                {
                    var userDialog = new UserDialog(Roles.RefundAuth);
                    userDialog.ShowDialog();
                    if(userDialog.DialogResult != null && userDialog.DialogResult.Value)
                    {
                        // The authorizing user is looked up by the name typed in the nested
                        // dialog, replacing the current user.
                        User = Shared.GetUser(userDialog.txtUser.Text);
                        DialogResult = true;
                    }
                    else
                    {
                        throw new InvalidOperationException("You must supply a valid user credentials to authorize refund");
                    }
                }
                else
                {
                    DialogResult = true;
                }
            }
            catch(Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Reject(object sender, RoutedEventArgs e)
        {
            try
            {
                Status = RefundStatus.Rejected;
                DialogResult = true;
            }
            catch(Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Pay(object sender, RoutedEventArgs e)
        {
            try
            {
                if(cmbPaymentModes.SelectedItem == null)
                {
                    throw new InvalidOperationException("Please select a payment option");
                }

                var paymentMode = (PaymentMode)((ListItem)cmbPaymentModes.SelectedItem).Id;

                // Credit is settled with no cash against the Receivables account; all other modes
                // are built by Common.GetPayment.
                if(paymentMode == PaymentMode.Credit)
                {
                    Payment = new Payment
                    {
                        Amount = _amount,
                        Cash = decimal.Zero,
                        Date = Shared.Now,
                        Description = "Credit payment",
                        TypeId = (int)paymentMode,
                        AccountId = (int)Accounts.Receivables
                    };
                }
                else
                {
                    Payment = Common.GetPayment(_amount, paymentMode, App.Config.EnableNoneCashAuth, true);
                }
                Status = RefundStatus.Paid;
                DialogResult = true;
            }
            catch(Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
