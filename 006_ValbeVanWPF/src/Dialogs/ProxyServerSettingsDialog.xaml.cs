/*
 * Lets the user edit the proxy server and internet-check settings held in App.ProxyServerSettings.
 * The form is filled from the current settings, falling back to defaults. The user can test
 * connectivity using the unsaved form values. Save validates the fields, replaces
 * App.ProxyServerSettings with a new object and clears the connectivity service's cache.
 * InternetCheckModeItem pairs each check mode with the label shown in the combo box.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Desktop.Services;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Extensions;

namespace ValbeVan.WPF.Dialogs
{
    public partial class ProxyServerSettingsDialog : ModernDialog
    {
        /// <summary>
        /// Only two of the modes are offered. The combo box binds DisplayName for text and Mode as
        /// the selected value.
        /// </summary>
        private List<InternetCheckModeItem> _internetCheckModes;

        public ProxyServerSettingsDialog()
        {
            InitializeComponent();

            // Initialize combo box items
            _internetCheckModes = new List<InternetCheckModeItem>
            {
                new InternetCheckModeItem { Mode = InternetCheckMode.Auto, DisplayName = "Auto (Test connectivity)" },
                new InternetCheckModeItem { Mode = InternetCheckMode.AlwaysProxy, DisplayName = "Always use proxy" },
            };

            cmbInternetCheckMode.ItemsSource = _internetCheckModes;
            cmbInternetCheckMode.DisplayMemberPath = "DisplayName";
            cmbInternetCheckMode.SelectedValuePath = "Mode";

            // Runs after the combo box is bound, so SelectedValue can match a Mode in the list.
            LoadCurrentSettings();

            //  Buttons
            base.Buttons = new Button[] { new Button { Content = "Save", IsDefault = true }, CancelButton };
            Buttons.First().Click += Save_Click;
        }

        private void LoadCurrentSettings()
        {
            try
            {
                txtProxyServerUrl.Text = App.ProxyServerSettings.ProxyServerUrl ?? "";
                // An unset probe URL falls back to a fixed default address.
                txtInternetProbeUrl.Text = App.ProxyServerSettings.InternetProbeUrl ?? "https://www.google.com";
                // A TTL of zero or less is shown as 30. For example, a stored 0 shows 30, and a
                // stored 15 stays 15.
                txtCacheTtlMinutes.Text = (App.ProxyServerSettings.InternetCacheTtlMinutes > 0 ? App.ProxyServerSettings.InternetCacheTtlMinutes : 30).ToString();
                cmbInternetCheckMode.SelectedValue = App.ProxyServerSettings.InternetCheckMode;
            }
            catch
            {
                // Use defaults if settings are missing
                txtInternetProbeUrl.Text = "https://www.google.com";
                txtCacheTtlMinutes.Text = "30";
                cmbInternetCheckMode.SelectedValue = InternetCheckMode.Auto;
            }
        }

        private async void btnTestConnectivity_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button is disabled during the awaits so the test cannot run twice at once.
                // The finally block turns it back on, even after a failure.
                btnTestConnectivity.IsEnabled = false;
                txtConnectivityStatus.Text = "Testing connectivity...";

                // The test uses the form's current, unsaved values. A TTL that is not a number
                // falls back to 30.
                var tempSettings = new ProxyServerSettings
                {
                    ProxyServerUrl = txtProxyServerUrl.Text,
                    InternetProbeUrl = txtInternetProbeUrl.Text,
                    InternetCheckMode = (InternetCheckMode)cmbInternetCheckMode.SelectedValue,
                    InternetCacheTtlMinutes = int.TryParse(txtCacheTtlMinutes.Text, out int ttlMinutes) ? ttlMinutes : 30
                };

                //  Clear cache and test
                InternetConnectivityService.ClearCache();
                // The cache is cleared first so an earlier stored result does not answer for these
                // settings.
                var result = await InternetConnectivityService.CheckConnectivityAsync(tempSettings);

                //  Get optimal route
                var optimalRoute = await InternetConnectivityService.GetOptimalPaymentRouteAsync(tempSettings);

                // The response time is shown in whole milliseconds, for example 123.6 ms becomes
                // "124ms".
                txtConnectivityStatus.Text = $"Status: {(result.IsConnected ? "Connected" : "No connection")} " +
                    $"({result.ResponseTime.TotalMilliseconds:F0}ms) | " +
                    $"Recommended route: {optimalRoute.GetName().ToUpper()}";

                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    txtConnectivityStatus.Text += $" | Error: {result.ErrorMessage}";
                }
            }
            catch (Exception ex)
            {
                txtConnectivityStatus.Text = $"Test failed: {ex.Message}";
            }
            finally
            {
                btnTestConnectivity.IsEnabled = true;
            }
        }

        private void btnClearCache_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                InternetConnectivityService.ClearCache();
                txtConnectivityStatus.Text = "Connectivity cache cleared.";
            }
            catch (Exception ex)
            {
                txtConnectivityStatus.Text = $"Failed to clear cache: {ex.Message}";
            }
        }

        //  Save changes
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //  Validate input
                List<string> errors = new List<string>();

                //  Validate Proxy Server URL
                if (!string.IsNullOrWhiteSpace(txtProxyServerUrl.Text))
                {
                    if (!Uri.TryCreate(txtProxyServerUrl.Text, UriKind.Absolute, out Uri uri) ||
                        (uri.Scheme != "http" && uri.Scheme != "https"))
                    {
                        errors.Add("Proxy server URL must be a valid HTTP or HTTPS URL");
                    }
                }

                //  Validate Internet Probe URL
                if (!string.IsNullOrWhiteSpace(txtInternetProbeUrl.Text))
                {
                    // A value passes if it parses as an absolute URI or merely contains a dot. A
                    // bare host name with a dot is accepted this way.
                    if (!Uri.TryCreate(txtInternetProbeUrl.Text, UriKind.Absolute, out Uri probeUri) &&
                        !txtInternetProbeUrl.Text.Contains("."))
                    {
                        errors.Add("Internet probe URL must be a valid URL or hostname");
                    }
                }

                //  Validate Cache TTL
                if (!int.TryParse(txtCacheTtlMinutes.Text, out int ttlMinutes) || ttlMinutes < 1 || ttlMinutes > 1440)
                {
                    errors.Add("Cache TTL must be between 1 and 1440 minutes");
                }

                //  Validate internet check mode
                if (cmbInternetCheckMode.SelectedValue == null)
                {
                    errors.Add("Please select an internet check mode");
                }

                if (errors.Count > 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }

                //  Update settings
                App.ProxyServerSettings = new ProxyServerSettings
                {
                    ProxyServerUrl = txtProxyServerUrl.Text,
                    InternetProbeUrl = txtInternetProbeUrl.Text,
                    InternetCheckMode = (InternetCheckMode)cmbInternetCheckMode.SelectedValue,
                    InternetCacheTtlMinutes = ttlMinutes
                };

                //  Clear cache after settings change
                InternetConnectivityService.ClearCache();

                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                //  Display error message
                App.Alert(ex.Message);
            }
        }
    }

    public class InternetCheckModeItem
    {
        public InternetCheckMode Mode { set; get; }
        public String DisplayName { set; get; }
    }
}
