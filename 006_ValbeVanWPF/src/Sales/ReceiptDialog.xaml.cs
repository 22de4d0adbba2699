/*
 * Asks for a receipt code and closes with DialogResult true only once some text has been entered.
 * Callers read ReceiptNo after ShowDialog returns.
 */
#region

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;

#endregion

namespace ValbeVan.WPF.Sales
{
    /// <summary>
    ///     Interaction logic for ReceiptDialog.xaml
    /// </summary>
    public partial class ReceiptDialog : ModernDialog
    {
        public ReceiptDialog()
        {
            InitializeComponent();
            // Replaces the default buttons with Submit, which Enter triggers because IsDefault is
            // true, and the standard Cancel.
            Buttons = new[] {new Button {Content = "Submit", IsDefault = true}, CancelButton};
            Buttons.First().Click += Submit_Click;
            txtReceipt.Focus();
        }

        public string ReceiptNo => txtReceipt.Text;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty code throws, and the catch below shows it as an alert, so the dialog
                // stays open.
                if (string.IsNullOrEmpty(txtReceipt.Text))
                    throw new InvalidOperationException("Please enter the receipt code displayed on the screen");
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
