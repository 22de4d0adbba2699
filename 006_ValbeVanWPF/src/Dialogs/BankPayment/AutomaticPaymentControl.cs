/*
 * Waits for a bank transfer that matches an expected total. Initialize stores payable plus charges
 * and shows it. Each Check Payment click looks up available deposits and raises PaymentCompleted,
 * either with a transfer payment built from the match or with an error message. Initialize must
 * run before checking, or the expected total is zero.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using Account = ValbeVan.Repository.Account;

namespace ValbeVan.WPF.Dialogs.BankPayment
{
    /// <summary>
    /// Waits for the customer's transfer to arrive as an automatic bank deposit of the amount due
    /// (plus charges); Check takes the newest such deposit that is still available.
    /// </summary>
    public class AutomaticPaymentControl : UserControl
    {
        private readonly TextBlock _txtInfo = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 5) };
        private decimal _amount;
        private string _customerName;

        public event EventHandler<BankPaymentEventArgs> PaymentCompleted;

        public AutomaticPaymentControl()
        {
            var btnCheck = new Button { Content = "Check Payment", HorizontalAlignment = HorizontalAlignment.Right };
            btnCheck.Click += Check_Click;
            var panel = new StackPanel();
            panel.Children.Add(_txtInfo);
            panel.Children.Add(btnCheck);
            Content = panel;
        }

        public void Initialize(decimal amountPayable, string customerName, decimal charges)
        {
            // A deposit must equal this sum exactly: payable 100.00 plus charges 1.50 matches a
            // deposit of 101.50 but not one of 101.49.
            _amount = amountPayable + charges;
            _customerName = customerName;
            _txtInfo.Text = string.Format("Waiting for a transfer of {0:N2} from {1}.", _amount, _customerName);
        }

        private void Check_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Among available deposits, only automatic ones of exactly the expected amount
                // qualify, and the latest by Date wins when several match.
                var deposit = new Account().GetBankDeposits(App.Licence.PaymentServiceActive, BankDepositStatus.Available)
                    .Where(x => x.IsAuto && x.Amount == _amount)
                    .OrderByDescending(x => x.Date)
                    .FirstOrDefault();
                // A missing match goes out through the same event as an error, so listeners tell
                // the outcomes apart by IsSuccessful.
                if (deposit == null)
                {
                    PaymentCompleted?.Invoke(this, new BankPaymentEventArgs(string.Format("No transfer of {0:N2} has arrived yet", _amount)));
                    return;
                }

                // The payment carries the deposit's Id, both references and its amount, with no
                // cash part and IsAuto set.
                PaymentCompleted?.Invoke(this, new BankPaymentEventArgs(new PaymentModel
                {
                    Type = PaymentMode.Transfer,
                    AccountId = deposit.AccountId,
                    Amount = deposit.Amount,
                    Cash = 0,
                    Ref = deposit.Reference,
                    GatewayRef = deposit.GatewayRef,
                    Description = string.Format("Transfer {0} {1} {2:N2}", deposit.Account, deposit.Reference, deposit.Amount),
                    DepositId = deposit.Id,
                    IsAuto = true,
                    Date = Shared.Now
                }));
            }
            catch (Exception ex)
            {
                // Lookup failures also reach listeners as an error event rather than escaping the
                // click handler.
                PaymentCompleted?.Invoke(this, new BankPaymentEventArgs(ex.Message));
            }
        }
    }
}
