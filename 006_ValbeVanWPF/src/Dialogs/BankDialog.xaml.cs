/*
 * Runs a bank payment dialog that hosts three child payment controls (manual, automatic and
 * selection) and shows one of them at a time. The constructor stores its options and loads the
 * bank accounts into all three controls. It then picks a starting mode from its own flags and the
 * app configuration. When a child control reports a finished payment, the handler keeps the
 * payment, exposes it through Payment and closes the dialog with a true result. Cancel closes it
 * with false. A toggle button switches between the selection control and the default mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs.BankPayment;

namespace ValbeVan.WPF.Dialogs
{
    using Account = ValbeVan.Repository.Account;
    public partial class BankDialog : FirstFloor.ModernUI.Windows.Controls.ModernDialog, IPaymentDialog
    {
        /// <summary>
        /// Passed unchanged to both the manual and the automatic control as the amount to pay.
        /// </summary>
        private readonly decimal _amountPayable;
        private readonly string _customerName;
        private readonly bool _authorize;
        private readonly bool _bypassBankControl;
        private readonly int[] _excludeDepositIds;
        private readonly bool _justSelect;
        private readonly Account _repository;
        private PaymentModel _completedPayment;

        public PaymentModel Payment => _completedPayment;

        private enum PaymentMode
        {
            Manual,
            Automatic,
            Selection
        }

        public void DisableAmount()
        {
        }

        public BankDialog(decimal amountPayable, string customerName = null,
                         bool authorize = false, bool bypassBankControl = false,
                         int[] excludeDepositIds = null, bool justSelect = false)
        {
            InitializeComponent();

            _amountPayable = amountPayable;
            _customerName = customerName ?? "Cash Customer";
            _authorize = authorize;
            _bypassBankControl = bypassBankControl;
            // A null list becomes an empty array, so the selection control always receives an
            // array.
            _excludeDepositIds = excludeDepositIds ?? new int[0];
            _justSelect = justSelect;
            _repository = new Account();

            // Runs only after every field is assigned, because it reads them. Its failures are
            // caught inside it, so the constructor still finishes and sets up the Cancel button.
            InitializeDialog();

            CancelButton.Content = "Cancel";
            CancelButton.Style = App.DangerButtonStyle;
            // Replaces the dialog's default button row with just the Cancel button.
            Buttons = new[] { CancelButton };
        }

        private void InitializeDialog()
        {
            try
            {
                // Loads the bank accounts once and shares the same list with the manual control.
                var bankAccounts = _repository.GetAccounts(AccountType.BankAccount).ToList();
                InitializeControls(bankAccounts);
                SetInitialMode(DetermineDefaultMode());
            }
            catch (Exception ex)
            {
                ShowError($"Failed to initialize payment dialog: {ex.Message}");
            }
        }

        /// <summary>
        /// The checks run in priority order and the first match wins. For example, with justSelect
        /// false, bypassBankControl true and AutomateBankTransactions on, the result is Manual,
        /// because the bypass is checked before the config.
        /// </summary>
        private PaymentMode DetermineDefaultMode()
        {
            if (_justSelect) return PaymentMode.Selection;
            if (_bypassBankControl) return PaymentMode.Manual;
            if (App.Config.AutomateBankTransactions) return PaymentMode.Automatic;
            if (App.Config.EnableBankPaymentControl || App.Config.EnableAutoPayments) return PaymentMode.Selection;
            return PaymentMode.Manual;
        }

        private void SetInitialMode(PaymentMode mode)
        {
            HideError();
            // All three controls are collapsed first, so exactly one ends up visible.
            manualControl.Visibility = Visibility.Collapsed;
            automaticControl.Visibility = Visibility.Collapsed;
            selectionControl.Visibility = Visibility.Collapsed;

            switch (mode)
            {
                case PaymentMode.Manual:
                    manualControl.Visibility = Visibility.Visible;
                    break;
                case PaymentMode.Automatic:
                    automaticControl.Visibility = Visibility.Visible;
                    break;
                case PaymentMode.Selection:
                // Any unrecognised mode falls back to the selection control.
                default:
                    selectionControl.Visibility = Visibility.Visible;
                    break;
            }
        }

        private void InitializeControls(List<AccountView> bankAccounts)
        {
            manualControl.Initialize(_amountPayable, bankAccounts, _authorize, _bypassBankControl);
            automaticControl.Initialize(_amountPayable, _customerName, 0m);
            selectionControl.Initialize(_excludeDepositIds);
        }

        private void PaymentControl_PaymentCompleted(object sender, BankPaymentEventArgs e)
        {
            try
            {
                if (e.IsSuccessful)
                {
                    // The payment is stored before closing, so callers can read Payment after the
                    // dialog returns. On failure it stays unset.
                    _completedPayment = e.Payment;
                    ShowSuccess("Payment completed successfully!");
                    DialogResult = true;
                    Close();
                }
                else
                {
                    ShowError(e.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                ShowError($"Error handling payment completion: {ex.Message}");
            }
        }

        private void ShowError(string message)
        {
        }

        private void ShowSuccess(string message)
        {
            HideError();
        }

        private void HideError()
        {
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // A false result leaves Payment null unless an earlier payment already succeeded.
            DialogResult = false;
            Close();
        }

        private void btnSelectExisting_Click(object sender, RoutedEventArgs e)
        {
            // Uses the selection control's visibility as the toggle state. For example, from a
            // default of Manual, a click shows Selection and relabels the button "New Payment",
            // and a second click returns to Manual.
            if (selectionControl.Visibility == Visibility.Visible)
            {
                // Back to default mode
                SetInitialMode(DetermineDefaultMode());
                btnSelectExisting.Content = "Select Payment";
            }
            else
            {
                // Show selection control
                SetInitialMode(PaymentMode.Selection);
                btnSelectExisting.Content = "New Payment";
            }
        }
    }
}
