/*
 * Lets the user pick one supplier from the list passed in. Submit refuses to close until a
 * supplier is selected, and the caller reads Supplier after a true result.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class RefundSupplierDialog : ModernDialog
    {
        public RefundSupplierDialog(System.Collections.Generic.IEnumerable<SupplierView> suppliers)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            cmbSuppliers.ItemsSource = suppliers;
        }

        /// <summary>
        /// Null while nothing is selected, because the cast passes null through.
        /// </summary>
        public SupplierView Supplier => (SupplierView)cmbSuppliers.SelectedItem;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbSuppliers.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a supplier");
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
