/*
 * Asks for an expiry date and a batch number. Submit requires a date, and the caller reads
 * ExpiryDate and BatchNo after a true result.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class ExpiryDateDialog : ModernDialog
    {
        public ExpiryDateDialog()
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;

        }

        /// <summary>
        /// SelectedDate.Value throws when no date is picked, so this is read only after the dialog
        /// returned true.
        /// </summary>
        public DateTime ExpiryDate => txtExpiryDate.SelectedDate.Value;

        /// <summary>
        /// The batch number is optional and trimmed; it may be an empty string.
        /// </summary>
        public string BatchNo => txtBatchNo.Text.Trim();

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!txtExpiryDate.SelectedDate.HasValue)
                    throw new InvalidOperationException("Please select the expiry date");
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
