/*
 * Picks one invoice from a list the caller supplies and takes a free-text location. After a true
 * result, the caller reads InvoiceId and the trimmed Location.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Sales
{
    public partial class PackInvoiceDialog : ModernDialog
    {
        public PackInvoiceDialog(System.Collections.Generic.List<ListItem> invoices)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            cmbInvoices.ItemsSource = invoices;
        }

        /// <summary>
        /// This throws if read with no selection, so it is meaningful only after Submit's check has
        /// passed.
        /// </summary>
        public int InvoiceId => ((ListItem)cmbInvoices.SelectedItem).Id;

        /// <summary>
        /// Location may be empty, because Submit does not check it.
        /// </summary>
        public string Location => txtLocation.Text.Trim();

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbInvoices.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select an invoice");
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
