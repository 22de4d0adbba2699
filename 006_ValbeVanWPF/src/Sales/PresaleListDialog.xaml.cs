/*
 * Lists stored invoices of one InvoiceTypes value. Submit puts the chosen invoice's id into the
 * shared App.InvoiceId, exposes whether that invoice is wholesale, and then closes with true.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Sales
{
    public partial class PresaleListDialog : ModernDialog
    {
        public PresaleListDialog(InvoiceTypes type)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            // Invoices are filtered by TypeId against the integer value of the given enum.
            lst.ItemsSource = new Repository.Stocks().GetInvoices().Where(x => x.TypeId == (int)type).ToList();
        }

        public bool IsWholesale { get; private set; }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var invoice = lst.SelectedItem as Invoice;
                if (invoice == null)
                    throw new InvalidOperationException("Please select an invoice");
                // App.InvoiceId is shared state that the caller picks up after the dialog closes.
                // It is set only when a selection succeeds.
                App.InvoiceId = invoice.InvoiceId;
                IsWholesale = invoice.IsWholeSale;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
