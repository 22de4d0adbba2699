/*
 * Edits the payment terminal setup kept in App.PosTerminalSettings. The constructor fills the
 * mode, provider and bank lists from Shared and copies the saved values into the controls.
 * Choosing a provider rebuilds the connection-mode list from that provider's Serial/Remote/TCP
 * flags. Choosing a mode calls UpdateFieldVisibility, which shows only the panel for that mode.
 * Submit first checks the selections and then reads the mode's own fields through
 * ValidateAndExtractConnectionSettings. It may ask a manager to sign in through UserDialog, and
 * only then replaces App.PosTerminalSettings as one new object and closes.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for POSSettingDialog.xaml
    /// </summary>
    public partial class POSSettingDialog : ModernDialog
    {
        /// <summary>
        /// The order matters: lists are bound first, then defaults, then saved values, then panel
        /// visibility, so each step finds the items it selects.
        /// </summary>
        public POSSettingDialog()
        {
            InitializeComponent();

            /// set property source
            cmbConnectionMode.ItemsSource = Shared.GetPosConnectionModes(true, true, true);

            // The list is built from the licence's payment-service flag and the auto-payment
            // config flag.
            var providers = Shared.GetPOSProviders(App.Licence.PaymentServiceActive, App.Config.EnableAutoPayments);

            // Filter out "None" provider if auto payments are enabled
            if (App.Config.EnableAutoPayments)
            {
                // Comparing the provider Id with POSTerminalProviders.None finds the "None" entry;
                // when auto payments are on, that entry is dropped so it cannot be picked.
                providers = providers.Where(p => p.Id != POSTerminalProviders.None).ToList();
            }

            // Binds the provider list after any "None" entry has been removed, so the filtered
            // list is what the user sees and what the lookup below searches.
            cmbProviders.ItemsSource = providers;

            cmbBanks.ItemsSource = Shared.GetBankAccounts();

            /// must default them or combo wont allow we can't set selected item
            cmbProviders.SelectedIndex = 0;
            cmbBanks.SelectedIndex = 0;

            /// must put port setting also
            cmbPort.Text = App.PosTerminalSettings.CommPort;

            txtTerminalSerial.Text = App.PosTerminalSettings.TerminalSerialNo;

            // Populate TCP/IP settings
            txtTcpHost.Text = App.PosTerminalSettings.TcpSettings.Host;
            // A saved port of 0 or less falls back to 5554. For example, Port = 0 shows "5554",
            // while Port = 8080 shows "8080".
            txtTcpPort.Text = App.PosTerminalSettings.TcpSettings.Port > 0 ? App.PosTerminalSettings.TcpSettings.Port.ToString() : 5554.ToString();

            //active item
            cmbConnectionMode.SelectedValue = App.PosTerminalSettings.ConnectionMode;
            // FirstOrDefault gives null when the saved account is not in the list, which clears
            // the default set above. Submit then reports that a bank must be chosen.
            cmbBanks.SelectedItem = ((List<Account>)cmbBanks.ItemsSource).FirstOrDefault(x => x.AccountId == App.PosTerminalSettings.BankAccount);
            // The cast requires ItemsSource to be a List<ListItem>. Any other collection type
            // would throw InvalidCastException here.
            cmbConnectionMode.SelectedItem = ((List<ListItem>)cmbConnectionMode.ItemsSource).FirstOrDefault(x => x.Id == (int)App.PosTerminalSettings.ConnectionMode);

            // Only with the payment service active is the provider combo enabled and the port list
            // filled. Otherwise the provider stays at the first entry chosen above.
            if (App.Licence.PaymentServiceActive)
            {
                cmbProviders.IsEnabled = true;
                cmbPort.ItemsSource = Shared.SerialPortHelper.GetPortNameValues();

                // Searches the filtered list, so with auto payments on, a saved "None" provider is
                // not found and the else branch runs.
                var provider = providers.FirstOrDefault(x => x.Id == App.PosTerminalSettings.Provider);
                if (provider != null)
                {
                    // Changing the provider selection can rebuild cmbConnectionMode's list, which
                    // is why the saved mode is looked up again below.
                    cmbProviders.SelectedItem = provider;
                }
                else if (App.Config.EnableAutoPayments && providers.Any())
                {
                    // Force selection when auto payments enabled
                    cmbProviders.SelectedIndex = -1; // Clear selection
                }
            }

            // Looks up the saved mode again in whatever list cmbConnectionMode holds now. If the
            // mode is absent, the current selection is left as it is.
            var savedMode = ((List<ListItem>)cmbConnectionMode.ItemsSource).FirstOrDefault(x => x.Id == (int)App.PosTerminalSettings.ConnectionMode);
            if (savedMode != null)
                cmbConnectionMode.SelectedItem = savedMode;

            // Brings panel visibility in line with the restored mode before the dialog is shown.
            UpdateFieldVisibility();

            /// remove close
            this.Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            // Submit validates and saves; Cancel keeps the dialog's stock behaviour.
            this.Buttons.First().Click += Submit_Click;
        }

        private PosProvider Provider => (PosProvider)cmbProviders.SelectedItem;

        private Account BankAccount => (Account)cmbBanks.SelectedItem;

        private string TerminalSerial => txtTerminalSerial.Text;

        private string Port => cmbPort.Text;

        /// <summary>
        /// Null when nothing is selected or the selected value is not a ListItem.
        /// UpdateFieldVisibility treats null as "show no panel".
        /// </summary>
        private ListItem ConnectionMode => cmbConnectionMode.SelectedValue as ListItem;

        private void cmbProviders_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // A cleared provider selection leaves the current mode list in place.
                if (Provider == null)
                    return;

                // Update connection mode list based on supported modes
                wrpConnectionMode.Visibility = Visibility.Hidden;
                // The selection is cleared before the list is swapped. So unless the new list has
                // exactly one mode, no mode stays selected until the user picks one.
                cmbConnectionMode.SelectedIndex = -1;

                var connectionModes = GetAvailableConnectionModes(Provider);
                cmbConnectionMode.ItemsSource = connectionModes;

                // One supported mode is chosen automatically and its selector stays hidden. If
                // there are none, the list is empty and the selector stays hidden too.
                if (connectionModes.Count == 1)
                {
                    cmbConnectionMode.SelectedIndex = 0;
                }
                else if (connectionModes.Count > 1)
                {
                    wrpConnectionMode.Visibility = Visibility.Visible;
                }

                // Runs after the automatic pick, so a provider with only Serial ends with the port
                // panel shown.
                UpdateFieldVisibility();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void cmbConnectionMode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Ignores the deselection caused by clearing the mode when the provider changes.
                if (cmbConnectionMode.SelectedIndex < 0)
                    return;

                UpdateFieldVisibility();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Hides all three setting panels, then shows the one matching the selected mode. Any other
        /// mode id leaves all three hidden.
        /// </summary>
        private void UpdateFieldVisibility()
        {
            // Hide all connection mode specific panels
            wrpPort.Visibility = Visibility.Hidden;
            wrpTerminalSerial.Visibility = Visibility.Hidden;
            wrpTcpConfig.Visibility = Visibility.Hidden;

            if (ConnectionMode == null)
                return;

            // Show appropriate panel based on connection mode
            switch ((POSTerminalConnection)ConnectionMode.Id)
            {
                case POSTerminalConnection.Serial:
                    wrpPort.Visibility = Visibility.Visible;
                    break;

                case POSTerminalConnection.Remote:
                    wrpTerminalSerial.Visibility = Visibility.Visible;
                    break;

                case POSTerminalConnection.Tcp:
                    wrpTcpConfig.Visibility = Visibility.Visible;
                    break;
            }
        }

        private List<ListItem> GetAvailableConnectionModes(PosProvider provider)
        {
            // Passes the provider's three capability flags on, so the list holds only the
            // transports that provider supports.
            return Shared.GetPosConnectionModes(provider.HasSerial, provider.HasRemote, provider.HasTcp);
        }

        /// <summary>
        /// submit action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Collects every problem so the user sees them all in one alert instead of fixing
                // one at a time.
                var validationErrors = new List<string>();

                if (cmbProviders.SelectedIndex < 0)
                {
                    validationErrors.Add("Please select a provider from the list");
                }
                if (cmbBanks.SelectedIndex < 0)
                {
                    validationErrors.Add("Please select a bank from the list");
                }

                // Provider?. avoids a null dereference when no provider is selected; that case is
                // already reported above.
                if (App.Config.EnableAutoPayments && Provider?.Id == POSTerminalProviders.None)
                {
                    validationErrors.Add("Automatic payments are enforced. You must configure a payment provider.");
                }

                if (validationErrors.Any())
                {
                    // Messages are joined one per line and shown by the catch block at the end of
                    // the method.
                    throw new InvalidOperationException(string.Join(Environment.NewLine, validationErrors));
                }

                // Throws with mode-specific messages before any authorization prompt. This way a
                // manager is never asked to sign in for input that would fail anyway.
                var (port, terminalSerial, tcpConfiguration) = ValidateAndExtractConnectionSettings();

                // The sign-in prompt is required only when the config demands it, and it asks for
                // the Manager role.
                if (App.Config.AuthorizePOSProviderChange)
                {

                    // Use UserDialog to verify user authentication
                    var userDialog = new UserDialog(ValbeVan.Common.Enums.Roles.Manager);
                    userDialog.ShowDialog();

                    // A refused sign-in aborts the save through the catch, so
                    // App.PosTerminalSettings is left untouched.
                    if (userDialog.DialogResult == false)
                    {
                        throw new InvalidOperationException("The profile change requires authorization");
                    }
                }
                // Save the selected profile
                App.PosTerminalSettings = new PosTerminalSettings
                {
                    Provider = Provider.Id,
                    BankAccount = BankAccount.AccountId,
                    TerminalSerialNo = terminalSerial,
                    CommPort = port,
                    ConnectionMode = (POSTerminalConnection)ConnectionMode.Id,
                    TcpSettings = tcpConfiguration
                };

                // Reached only after the settings object is replaced. Fields for the unused modes
                // hold the empty values returned by the extraction step.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Returns the port, the terminal serial and the TCP settings for the selected mode, with
        /// empty values for the other modes. It throws InvalidOperationException with all of that
        /// mode's messages when validation fails.
        /// </summary>
        private (string Port, string TerminalSerial, TcpSettings TcpConfiguration) ValidateAndExtractConnectionSettings()
        {
            var validationErrors = new List<string>();

            switch ((POSTerminalConnection)ConnectionMode.Id)
            {
                case POSTerminalConnection.Serial:
                    // Serial needs a port name typed or picked in cmbPort. Whitespace alone
                    // passes, because only null or empty is checked.
                    if (string.IsNullOrEmpty(cmbPort.Text))
                    {
                        validationErrors.Add("Please enter a valid port number ex: COM1");
                    }

                    if (validationErrors.Any())
                        throw new InvalidOperationException(string.Join(Environment.NewLine, validationErrors));

                    // Serial mode keeps only the port. The serial is empty and TcpSettings is
                    // default-constructed.
                    return (cmbPort.Text, string.Empty, new TcpSettings());

                case POSTerminalConnection.Remote:
                    if (string.IsNullOrEmpty(txtTerminalSerial.Text))
                    {
                        validationErrors.Add("Please enter a valid terminal serial number");
                    }

                    if (validationErrors.Any())
                        throw new InvalidOperationException(string.Join(Environment.NewLine, validationErrors));

                    // Remote mode keeps only the terminal serial number.
                    return (string.Empty, txtTerminalSerial.Text, new TcpSettings());

                case POSTerminalConnection.Tcp:
                    // Validate TCP host
                    if (string.IsNullOrWhiteSpace(txtTcpHost.Text))
                    {
                        validationErrors.Add("Please enter the terminal IP address");
                    }

                    // Validate TCP port
                    if (string.IsNullOrWhiteSpace(txtTcpPort.Text))
                    {
                        validationErrors.Add("Please enter the terminal port");
                    }
                    else if (!int.TryParse(txtTcpPort.Text, out int portNumber) || portNumber <= 0 || portNumber > 65535)
                    {
                        // For example, "abc", "0" and "70000" are each rejected here, while "5554"
                        // passes.
                        validationErrors.Add("Please enter a valid port number (1-65535)");
                    }

                    if (validationErrors.Any())
                        throw new InvalidOperationException(string.Join(Environment.NewLine, validationErrors));

                    // Create TCP settings
                    var tcpConfig = new TcpSettings(txtTcpHost.Text.Trim(), int.Parse(txtTcpPort.Text));
                    // In TCP mode, CommPort receives the string form of tcpConfig. The host is
                    // trimmed, and the port has already been checked to parse.
                    return (tcpConfig.ToString(), string.Empty, tcpConfig);

                default:
                    // Reached when the mode id matches none of the three handled connections.
                    throw new InvalidOperationException("Invalid connection mode selected");
            }
        }
    }
}
