/*
 * Shows the licence serial and a key entry box; when Submit is pressed, the key must have 25
 * characters once dashes and spaces are removed, and is then passed to Licencing.Save before the
 * dialog closes with a true result. Any failure goes to App.Alert and leaves the dialog open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    public partial class LicenceDialog : ModernDialog
    {
        private readonly Shared.Licencing _lo;

        public LicenceDialog(Shared.Licencing lo)
        {
            InitializeComponent();

            _lo = lo;

            txKey.Text += lo.Licence.Serial;

            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += new RoutedEventHandler(Submit_Click);
        }

        private void txtU_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string code = txt.Text.Replace("-", string.Empty).Replace(" ", "");
                if (string.IsNullOrEmpty(txt.Text) || code.Length != 25)
                    throw new InvalidOperationException("Please enter a valid licence key");

                // The text is saved exactly as typed, with dashes and spaces, not the stripped
                // code that was checked.
                _lo.Save(txt.Text);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
