/*
 * Shows the license serial in a text box and offers a download button that fetches and saves the
 * license for the configured outlet. The dialog closes with a true result only when the download
 * succeeds. Clicking the serial copies it to the clipboard.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for LicenseDialog.xaml
    /// </summary>
    public partial class LicenseDialog : ModernDialog
    {
        private const string _buttonLabel = "🡫 Download License";
        private const string _buttonToolTip = "Download your license from the ValbeVan website";
        private readonly Shared.Licensing _licensing;
        public LicenseDialog(Shared.Licensing licensing)
        {
            InitializeComponent();
            _licensing = licensing;
            txSecret.Text = licensing.Consent.Serial;

            // Define Buttons
            Buttons = new[] {
                new Button { Content = _buttonLabel, IsDefault = true, ToolTip = _buttonToolTip },
                CancelButton };

            // In order for any extra buttons to work, we have to handle their Click event.
            Buttons.First().Click += btnDownload_Click;
        }

        /// <summary>
        /// Selects all of the focused TextBox's text so it can be copied or overwritten in one
        /// step; any other kind of sender is ignored through the as-cast.
        /// </summary>
        private void txtU_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox)?.SelectAll();
        }

        private async void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The label changes before the await so the user sees progress while the download
                // runs.
                Buttons.First().Content = "⭮ Downloading License...";
                await Shared.DownloadAndSaveLicense(App.Config.OutletId, _licensing);
                // Reached only if the download and save did not throw, so the dialog closes with
                // true only on success; on failure the message is shown and the dialog stays open.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            // Runs after both success and failure, putting the original label back on the button.
            Buttons.First().Content = _buttonLabel;
        }

        private void txSecret_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // If the clipboard cannot be set, the exception is ignored and nothing else
                // happens.
                Clipboard.SetText(txSecret.Text);
            }
            catch (Exception)
            {
            }
        }
    }
}
