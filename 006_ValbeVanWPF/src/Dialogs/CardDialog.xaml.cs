/*
 * Collects a card payment for an amount due and exposes the result through Payment once
 * DialogResult is set to true. Submit_Click routes each submission: a Local provider or an
 * inactive payment service goes through manual entry of reference, bank and card type, while
 * otherwise the terminal connection mode picks a TCP or serial terminal provider whose completion
 * event fills Payment, or a remote API request whose reference is kept in _reference for later
 * checks. Every successful path ends in SetPayment, which reads the selected account from
 * cmbAccount. The second constructor reloads an existing card payment so it can be edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Payment;
using ValbeVan.ECR;
using ValbeVan.Entities;
using System.Threading.Tasks;
using ValbeVan.Common.Desktop.Services;
using ValbeVan.Common;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for CardDialog.xaml
    /// </summary>
    public partial class CardDialog : ModernDialog, IPaymentDialog
    {
        /// <summary>
        /// Reference of the remote payment request, set by HandleRemotePayment and read by
        /// CheckForBankTransaction; it stays null until a remote request is made, and
        /// CheckPaymentStatus refuses to check while it is empty.
        /// </summary>
        private string _reference;
        /// <summary>
        /// The amount payable
        /// </summary>
        protected decimal AmountPayable { get; set; }

        /// <summary>
        /// The amount paid
        /// </summary>
        protected decimal Amount => Convert.ToDecimal(txtAmount.Text);

        /// <summary>
        /// Read once when the dialog is created, so a later change to the terminal settings does
        /// not affect an open dialog.
        /// </summary>
        private readonly string _port = App.PosTerminalSettings.CommPort;

        /// <summary>
        /// The amount box starts at the payable amount formatted N2, e.g. 1234.5 shows as
        /// "1,234.50" in a culture that groups with commas; Amount parses that text back with
        /// Convert.ToDecimal.
        /// </summary>
        public CardDialog(decimal amountPayable, List<Account> bankAccounts)
        {
            InitializeComponent();
            AmountPayable = amountPayable;
            txtAmount.Text = amountPayable.ToString("N2");

            cmbAccount.ItemsSource = bankAccounts;
            try
            {
                // First throws when no account has the configured BankAccount id, and the catch
                // then falls back to the first account in the list.
                cmbAccount.SelectedItem = bankAccounts.First(x => x.AccountId == App.PosTerminalSettings.BankAccount);
            }
            catch
            {
                cmbAccount.SelectedIndex = 0;
            }

            // The bank and card type fields are shown only for a Local terminal provider, and only
            // when extra POS details are not disabled.
            if (App.PosTerminalSettings.Provider == POSTerminalProviders.Local && !App.Config.DisablePOSExtraDetails)
            {
                wrpExtra.Visibility = Visibility.Visible;
                // A comma-separated list split into the bank dropdown choices, with "None" as the
                // first entry.
                var banks = "None,Access,Citibank,Ecobank,Fidelity,FirstBank,FCMB,Globus,GTBank,Keystone,Kuda,Moniepoint,Nova Commercial,Opay,Optimus,Parallex,Polaris,Premium Trust,Providus,Signature,Stanbic IBTC,Standard Chartered,Sterling,SunTrust,Titan Trust,Union Bank,UBA,Unity,Wema,Zenith";
                cmbBank.ItemsSource = banks.Split(',').ToList();
            }

            // With extra details disabled, a generated code becomes the reference and bank and
            // card type are blanked, so HandleManualPayment skips their validation and the
            // description is just the reference.
            if (App.Config.DisablePOSExtraDetails)
            {
                txtRef.Text = Shared.GenerateCode();
                cmbBank.Text = "";
                cmbCardTypes.Text = "";
            }

            // The dialog's only button is Cancel; submission uses btnSubmit from the dialog
            // content instead.
            CancelButton.Content = "Cancel";
            CancelButton.Style = App.DangerButtonStyle;
            Buttons = new[] { CancelButton };
        }

        public CardDialog(decimal amountPayable, List<Account> bankAccounts, Payment payment) : this(amountPayable, bankAccounts)
        {
            // Only a card payment (TypeId PaymentMode.Card) is loaded for editing. Its amount is
            // added back to AmountPayable, so the amount being replaced counts as still payable.
            if (payment is { TypeId: (int)PaymentMode.Card })
            {
                AmountPayable += payment.Amount;
                txtAmount.Text = payment.Amount.ToString("N2");
                // This expects Description to be "bank cardtype ref", the form HandleManualPayment
                // builds. The ref is removed from the end, the last remaining word is the card type
                // and the rest is the bank.
                var details = payment.Description;
                if (!string.IsNullOrEmpty(payment.Ref) && details.EndsWith(payment.Ref))
                    details = details.Substring(0, details.Length - payment.Ref.Length);
                details = details.Trim();
                // Only the last space splits, so a bank name with spaces stays whole: for
                // Description "North Debit R1" and Ref "R1" the trimmed text "North Debit" gives
                // bank "North" and card type "Debit"; with no space at all, the whole text becomes
                // the card type and the bank is blank.
                var cardTypeStart = details.LastIndexOf(' ');
                cmbBank.Text = cardTypeStart < 0 ? "" : details.Substring(0, cardTypeStart);
                cmbCardTypes.Text = cardTypeStart < 0 ? details : details.Substring(cardTypeStart + 1);
                txtRef.Text = payment.Ref;
            }
        }

        /// <summary>
        /// Locks the amount so only the preset value, the amount payable or the edited payment's
        /// amount, can be submitted.
        /// </summary>
        public void DisableAmount()
        {
            txtAmount.IsEnabled = false;
        }

        /// <summary>
        /// Gets the payment.
        /// </summary>
        /// <value>
        /// The payment.
        /// </value>
        public PaymentModel Payment { get; private set; }

        /// <summary>
        /// Every completed path builds the payment here: Cash is always 0 and Type is Card,
        /// AccountId comes from the account selected in cmbAccount, isAuto is false only for manual
        /// entry, and depositId is non-zero only when a deposit was found by its reference.
        /// </summary>
        private void SetPayment(decimal amountPaid, string reference, string gatewayReference, string description, bool isAuto, int depositId)
        {
            Payment = new PaymentModel
            {
                Amount = amountPaid,
                Ref = reference,
                GatewayRef = gatewayReference,
                Description = description,
                Cash = 0,
                Date = Shared.Now,
                Type = PaymentMode.Card,
                AccountId = ((Account)cmbAccount.SelectedItem).AccountId,
                IsAuto = isAuto,
                DepositId = depositId
            };
        }

        /// <summary>
        /// Toggles the progress bar and the submit button together; errors are shown as alerts
        /// rather than thrown because this runs from provider event handlers.
        /// </summary>
        private void SetLoading(bool displayLoader)
        {
            try
            {
                if (displayLoader)
                {
                    pbLoader.Visibility = Visibility.Visible;
                    btnSubmit.IsEnabled = false;
                }
                else
                {
                    pbLoader.Visibility = Visibility.Hidden;
                    btnSubmit.IsEnabled = true;
                }
            }
            catch (Exception err)
            {
                App.Alert(err.Message);
            }
        }

        private async void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The finally block restores the button text, but the button is enabled again only
                // by the catch or by SetLoading(false); a successful path leaves it disabled while
                // the dialog closes or waits.
                btnSubmit.Content = "Submitting...";
                btnSubmit.IsEnabled = false;



                // Validate automatic payment enforcement
                if (App.Licence.PaymentServiceActive && App.Config.EnableAutoPayments && App.PosTerminalSettings.Provider == POSTerminalProviders.Local)
                {
                    // With the payment service licensed and auto payments enabled, a Local
                    // provider is refused and the dialog closes with a false result.
                    App.Alert("Automatic payments are enforced. Please configure a payment provider in POS Terminal Settings.");
                    DialogResult = false;
                    return;
                }

                // Handle manual POS terminal
                if (App.PosTerminalSettings.Provider == POSTerminalProviders.Local || !App.Licence.PaymentServiceActive)
                {
                    // Manual entry is used for a Local provider, or whenever the payment service
                    // is inactive, whatever the connection mode; its validation errors arrive in
                    // the catch below.
                    HandleManualPayment();
                    return;
                }

                // Handle according to connection type
                switch (App.PosTerminalSettings.ConnectionMode)
                {
                    // The TCP and serial handlers are async void, so the switch moves on at their
                    // first await and their errors are handled inside them, not by this catch.
                    case POSTerminalConnection.TcpSocket:
                        HandleTcpPayment();
                        break;
                    case POSTerminalConnection.Remote:
                        // The remote handler is awaited, so its exceptions reach the catch below,
                        // which alerts and enables the submit button again.
                        await HandleRemotePayment();
                        break;
                    case POSTerminalConnection.SerialPort:
                        HandleSerialPortPayment();
                        break;
                    default:
                        throw new InvalidOperationException("Invalid payment terminal connection mode");
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
                btnSubmit.IsEnabled = true;
            }
            finally
            {
                btnSubmit.Content = "Submit";
            }
        }

        /// <summary>
        /// Gathers every validation error before throwing one exception that joins them with
        /// newlines, then asks a user with the Payments role to authorize when configured. The
        /// description is bank, card type and reference trimmed, e.g. blank bank and card type with
        /// reference "R1" gives "  R1", trimmed to "R1".
        /// </summary>
        private void HandleManualPayment()
        {
            var errors = new List<string>();
            if (!App.IsNumeric(txtAmount.Text))
            {
                errors.Add("Please enter a valid amount");
            }

            if (!App.Config.DisablePOSExtraDetails)
            {
                if (string.IsNullOrEmpty(txtRef.Text)) errors.Add("Please enter the transaction ref");
                if (string.IsNullOrEmpty(cmbBank.Text)) errors.Add("Please enter the bank name on the card");
                if (string.IsNullOrEmpty(cmbCardTypes.Text)) errors.Add("Please enter the type of card");
            }


            if (errors.Count > 0)
                throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

            if (App.Config.EnableCardPaymentAuth)
            {
                var authDialog = new UserDialog(Roles.Payments);
                authDialog.ShowDialog();
                // Only an explicit false result stops the payment; a null result lets it continue.
                if (authDialog.DialogResult == false)
                {
                    throw new InvalidOperationException("Payment must be authorized");
                }
            }

            SetPayment(Amount, txtRef.Text, string.Empty, (cmbBank.Text + " " + cmbCardTypes.Text + " " + txtRef.Text).Trim(), false, 0);
            DialogResult = true;
        }

        /// <summary>
        /// Sends the payment request to the terminal identified by its serial number and, when it
        /// is accepted, switches to the waiting panel without closing the dialog; completion is
        /// confirmed later through btnCheckPayment. A rejected response and API errors both become
        /// InvalidOperationException for Submit_Click to show.
        /// </summary>
        private async Task HandleRemotePayment()
        {
            try
            {
                App.Log($"CARD_DIALOG: Starting remote payment | Amount: {Amount:C} | User: {App.CurrentUser?.Username}");

                // Initialize payment API service
                var paymentApiService = Shared.GetPaymentApiService(App.ProxyServerSettings);
                // The reference is stored before the request so CheckPaymentStatus can look the
                // deposit up by it later.
                _reference = PaymentReference.Create(PaymentSource.Pos, App.Config.OutletId, null).ToString();
                App.Log($"CARD_DIALOG: Payment request created | ID: {_reference} | Terminal: {App.PosTerminalSettings.TerminalSerialNo}");

                // Send payment request via API service
                CancelButton.IsEnabled = false;
                ValbeVan.Common.Desktop.Services.PaymentResponse.TerminalPayment response = await paymentApiService
                .MakeTerminalPayment(_reference, App.Config.BusinessId, Amount, App.PosTerminalSettings.TerminalSerialNo);

                if (response.Success)
                {
                    App.Log($"CARD_DIALOG: Payment submitted successfully | Payment ID: {response.PaymentId} | Status: {response.Success}");

                    ShowRemotWaiting();

                }
                else
                {
                    App.Log($"CARD_DIALOG: Payment submission failed | Message: {response.Message}", LogType.Error);
                    throw new InvalidOperationException($"Payment submission failed: {response.Message}");
                }
            }
            catch (PaymentApiException apiEx)
            {
                App.Log($"CARD_DIALOG: Remote payment API error | Route: {apiEx.Route} | Code: {apiEx.ErrorCode} | Message: {apiEx.Message}", LogType.Error);
                throw new InvalidOperationException($"Remote payment error ({apiEx.Route}): {apiEx.Message}");
            }
            finally
            {
                // Cancel is disabled only while the request is in flight and is enabled again
                // whether it succeeds or fails.
                CancelButton.IsEnabled = true;
            }
        }

        private void ShowRemotWaiting()
        {
            pnStart.Visibility = Visibility.Collapsed;
            pnRemoteWaiting.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// Unlike the remote panel, this also disables Cancel; the terminal handlers enable it
        /// again in their finally block once MakePaymentAsync ends.
        /// </summary>
        private void ShowSerialWaiting()
        {
            pnStart.Visibility = Visibility.Collapsed;
            pnSerialWaiting.Visibility = Visibility.Visible;
            CancelButton.IsEnabled = false;
        }

        /// <summary>
        /// Builds a provider from the terminal settings on each call and subscribes to its events
        /// before starting, because the completion event, not the awaited call, sets Payment and
        /// closes the dialog.
        /// </summary>
        private async void HandleSerialPortPayment()
        {
            try
            {
                var provider = PaymentProviderFactory.CreateProvider(App.PosTerminalSettings, App.CurrentPOS.Description, App.Config.OutletId);
                provider.OnPaymentStarted += HandlePaymentStatusChanged;
                provider.OnPaymentComplete += HandlePaymentStatusComplete;
                ShowSerialWaiting();
                await provider.MakePaymentAsync(Amount);
            }
            catch (Exception ex)
            {
                App.Log($"CARD_DIALOG: Serial port payment error | Message: {ex.Message}", LogType.Error);
                App.Alert($"Payment error: {ex.Message}");
            }
            finally
            {
                CancelButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Follows the same steps as the serial handler; PaymentProviderFactory picks the
        /// implementation from the terminal settings, so only the log text differs here.
        /// </summary>
        private async void HandleTcpPayment()
        {
            try
            {
                App.Log($"CARD_DIALOG: Starting TCP payment | Amount: {Amount:C} | Provider: HydrogenPay");

                var provider = PaymentProviderFactory.CreateProvider(App.PosTerminalSettings, App.CurrentPOS.Description, App.Config.OutletId);
                provider.OnPaymentStarted += HandlePaymentStatusChanged;
                provider.OnPaymentComplete += HandlePaymentStatusComplete;
                ShowSerialWaiting();
                await provider.MakePaymentAsync(Amount);
            }
            catch (Exception setupEx)
            {
                App.Log($"CARD_DIALOG: TCP payment setup error | Message: {setupEx.Message}", LogType.Error);
                App.Alert($"Payment error: {setupEx.Message}");
            }
            finally
            {
                CancelButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Checks the payment up to 20 times, waiting 15000 ms before each check, so the longest
        /// wait is 20 × 15 s = 300 s; the remote progress bar runs from 0 to 20 with one step per
        /// check. API errors are retried until attempt index 19, the last one, where the error is
        /// rethrown.
        /// </summary>
        private async Task PollPaymentStatus(string requestId)
        {

            pbRemoteLoader.Maximum = 20;
            pbRemoteLoader.Value = 0;
            App.Log($"CARD_DIALOG: Starting payment status polling | Request ID: {requestId} | Max attempts: {20}");




            for (var attempt = 0; attempt < 20; attempt++)
            {
                await Task.Delay(15000);

                try
                {
                    // Check payment status using API service
                    var response = Shared.CheckPaymentWithRef(requestId);
                    App.Log($"CARD_DIALOG: Status poll #{attempt + 1} | Completed: {response.IsComplete}");

                    if (response.IsComplete)
                    {
                        App.Log($"CARD_DIALOG: Payment completed successfully | Amount: {response.BankDeposit.Amount:C} | Reference: {response.BankDeposit.Reference}");
                        SetPayment(
                            response.BankDeposit.Amount,
                            response.BankDeposit.Reference,
                            response.BankDeposit.GatewayRef ?? "",
                            $"Remote Payment {response.BankDeposit.Reference}",
                            true,
                            response.BankDeposit.Id);
                        DialogResult = true;

                    }

                    UpdatePaymentStatusDisplay("Waiting", attempt + 1, 20);
                }
                catch (PaymentApiException apiEx)
                {
                    App.Log($"CARD_DIALOG: Status check error | Attempt: {attempt + 1}/{20} | Error: {apiEx.Message}", LogType.Warning);
                    if (attempt >= 20 - 1) // Last attempt
                    {
                        App.Log($"CARD_DIALOG: Payment status check failed after {20} attempts | Error: {apiEx.Message}", LogType.Error);
                        throw new InvalidOperationException($"Payment status check failed: {apiEx.Message}");
                    }

                    continue; // Retry
                }
            }

            // Timeout reached
            throw new InvalidOperationException("Payment status check timed out. Please check payment status manually.");

        }

        /// <summary>
        /// Dispatcher.Invoke moves the progress update onto the UI thread; only the attempt number
        /// reaches the bar.
        /// </summary>
        private void UpdatePaymentStatusDisplay(string status, int currentAttempt, int maxAttempts)
        {
            Dispatcher.Invoke(() =>
            {
                pbRemoteLoader.Value = currentAttempt;
            });
        }



        public void CancelRemotePayment()
        {
            throw new NotImplementedException("Remote payment cancellation is not implemented yet.");
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        /// <summary>
        /// On success the description is the bank text, "Payment", the reference and the gateway
        /// reference, trimmed, e.g. blank bank with "R1" and "G9" gives "Payment R1 G9"; on failure
        /// the terminal's response text is shown and the dialog closes with a false result.
        /// </summary>
        private void HandlePaymentStatusComplete(object sender, ValbeVan.ECR.PaymentResponse e)
        {

            if (e.Success)
            {
                SetPayment(e.AmountPaid, e.Reference, e.GatewayReference, $"{cmbBank.Text} Payment {e.Reference} {e.GatewayReference}".Trim(), true, 0);
                DialogResult = true;
            }
            else
            {
                App.Alert(e.Response);
                DialogResult = false;
            }
            SetLoading(false);
        }

        private void HandlePaymentStatusChanged(object sender, string e)
        {
            // Raised when the terminal starts the payment; shows the loader and blocks the submit
            // button until the completion handler calls SetLoading(false).
            SetLoading(true);
        }

        private void btnCheckPayment_Click(object sender, RoutedEventArgs e)
        {
            CheckPaymentStatus();
        }

        /// <summary>
        /// Looks the deposit up once by _reference, with no retry; a found deposit completes the
        /// payment with its id, otherwise the user is told to try again. The finally block restores
        /// the button even after the early return for a missing reference.
        /// </summary>
        private void CheckPaymentStatus()
        {
            try
            {
                btnCheckPayment.Content = "Checking...";
                btnCheckPayment.IsEnabled = false;

                if (string.IsNullOrEmpty(_reference))
                {
                    App.Alert("No reference to check. Please generate a request first.");
                    return;
                }

                // add to loading message
                ShowLoadingMessage("Checking payment status...");


                var response = CheckForBankTransaction();

                if (response.IsComplete)
                {

                    ShowLoadingMessage("Payment confirmed!");

                    SetPayment(response.BankDeposit.Amount, response.BankDeposit.Reference, response.BankDeposit.GatewayRef ?? "", $"Remote Payment {response.BankDeposit.Reference}", true, response.BankDeposit.Id);
                    DialogResult = true;
                }
                else
                {
                    ShowLoadingMessage("Payment not found.Please try again later.");
                    App.Alert("Payment not found. Please ensure the payment has been processed and try again.");
                }
            }
            catch (Exception ex)
            {
                ShowLoadingMessage("Error checking payment.");
                App.Alert($"Error checking payment: {ex.Message}");
            }
            finally
            {
                btnCheckPayment.Content = "Check Payment";
                btnCheckPayment.IsEnabled = true;
            }
        }

        /// <summary>
        /// A non-null deposit counts as complete; any lookup error is rewrapped with the prefix
        /// "Payment check failed:", so the user sees "Error checking payment: Payment check failed:
        /// …".
        /// </summary>
        private PaymentCheckResponse CheckForBankTransaction()
        {
            try
            {
                var deposit = Shared.GetDepositWithReference(_reference);

                if (deposit != null)
                    return PaymentCheckResponse.Complete(deposit);
                else
                    return PaymentCheckResponse.Incomplete();


            }
            catch (Exception ex)
            {
                throw new Exception($"Payment check failed: {ex.Message}");
            }
        }

        private void ShowLoadingMessage(string message)
        {
            // Status text shown in txRemotePaymentInfo while the dialog waits for a remote
            // payment.
            txRemotePaymentInfo.Text = message;
        }
    }
}
