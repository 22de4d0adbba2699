/*
 * Asks for a business ID. Submit closes the dialog with a true result only when the trimmed text
 * is not empty; otherwise it shows an alert and stays open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    public partial class BusinessIdDialog : ModernDialog
    {
        public BusinessIdDialog()
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            txtBusinessId.Focus();
        }

        /// <summary>
        /// Read after the dialog closes, with leading and trailing spaces removed.
        /// </summary>
        public string BusinessId => txtBusinessId.Text.Trim();

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(BusinessId))
                    throw new InvalidOperationException("Please enter your business ID");
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
