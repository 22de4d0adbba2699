/*
 * Lets the user pick one available bank deposit as the payment. Initialize loads the available
 * deposits, minus the excluded ids, into the list, each wrapped with display text. Select raises
 * PaymentCompleted with a transfer payment copied from the chosen deposit, or with an error when
 * nothing is selected.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Data;
using Account = ValbeVan.Repository.Account;

namespace ValbeVan.WPF.Dialogs.BankPayment
{
    /// <summary>
    /// Picks a bank deposit that is still available (not yet used for a sale) as the payment.
    /// </summary>
    public class SelectionPaymentControl : UserControl
    {
        private readonly ListBox _lst = new ListBox { Height = 250, DisplayMemberPath = "Description" };

        public event EventHandler<BankPaymentEventArgs> PaymentCompleted;

        public SelectionPaymentControl()
        {
            var btnSelect = new Button { Content = "Select", HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 5, 0, 0) };
            btnSelect.Click += Select_Click;
            var panel = new StackPanel();
            panel.Children.Add(new Label { Content = "Available Deposits" });
            panel.Children.Add(_lst);
            panel.Children.Add(btnSelect);
            Content = panel;
        }

        /// <summary>
        /// excludeDepositIds must not be null. Repository errors here are not caught, so they reach
        /// the caller.
        /// </summary>
        public void Initialize(int[] excludeDepositIds)
        {
            // Each entry reads as the date (dd-MMM-yyyy), account, reference and amount with two
            // decimals.
            _lst.ItemsSource = new Account().GetBankDeposits(App.Licence.PaymentServiceActive, BankDepositStatus.Available)
                .Where(x => !excludeDepositIds.Contains(x.Id))
                .Select(x => new DepositItem { Deposit = x, Description = string.Format("{0:dd-MMM-yyyy} {1} {2} {3:N2}", x.Date, x.Account, x.Reference, x.Amount) })
                .ToList();
        }

        private void Select_Click(object sender, RoutedEventArgs e)
        {
            if (_lst.SelectedItem == null) { PaymentCompleted?.Invoke(this, new BankPaymentEventArgs("Please select a deposit")); return; }

            var deposit = ((DepositItem)_lst.SelectedItem).Deposit;
            // Besides the amount and references, the payment keeps the deposit's Id and
            // CustomerId, and it takes IsAuto from the deposit instead of fixing it to true.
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
                CustomerId = deposit.CustomerId,
                IsAuto = deposit.IsAuto,
                Date = Shared.Now
            }));
        }

        /// <summary>
        /// Pairs a deposit with its display text so the ListBox can show Description through
        /// DisplayMemberPath.
        /// </summary>
        private sealed class DepositItem
        {
            public BankDepositView Deposit { get; set; }

            public string Description { get; set; }
        }
    }
}
