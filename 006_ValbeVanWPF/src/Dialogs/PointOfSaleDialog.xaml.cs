/*
 * Asks for a name for a new point-of-sale system. Submit rejects a blank name, builds Model from
 * the trimmed text and closes with a true result.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    public partial class PointOfSaleDialog : ModernDialog
    {
        public PointOfSaleDialog()
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            txtDescription.Focus();
        }

        public PointOfSale Model { get; private set; }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(txtDescription.Text))
                    throw new InvalidOperationException("Please enter a name for this system");
                // Model is set only once the check has passed, so a caller should read it only
                // after a true DialogResult. For example, "  Till 2 " is stored as "Till 2".
                Model = new PointOfSale { Description = txtDescription.Text.Trim() };
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
