/*
 * Manages saved invoices of one type, optionally limited to one SalesStatus. The user can remove
 * one invoice, clear them all, or choose one, whose id goes into App.InvoiceId before the dialog
 * closes with true. Refresh reloads the list from the shared repository after each removal or
 * clear, so the view matches what remains.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Sales.Sales
{
    public partial class PreSalesDialog : ModernDialog
    {
        public PreSalesDialog(InvoiceTypes type, SalesStatus? status = null)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _type = type;
            _status = status;
            Refresh();
        }

        /// <summary>
        /// One repository instance serves loading, deleting and clearing for the whole life of the
        /// dialog.
        /// </summary>
        private readonly Repository.Stocks _rep = new Repository.Stocks();
        private readonly InvoiceTypes _type;
        private readonly SalesStatus? _status;

        private void Refresh()
        {
            // A null _status lists invoices of every status. When a status is given, only invoices
            // with that Status are listed.
            lst.ItemsSource = _rep.GetInvoices().Where(x => x.TypeId == (int)_type && (_status == null || x.Status == _status)).ToList();
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var invoice = lst.SelectedItem as Invoice;
                if (invoice == null)
                    throw new InvalidOperationException("Please select an invoice");
                // Answering No leaves both the invoice and the list untouched.
                if (App.Alert("Remove invoice " + invoice.InvoiceNo + "?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    _rep.DeleteInvoice(invoice.InvoiceId);
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (App.Alert("Remove all these invoices?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // Clears by the current username and the dialog's invoice type; the status
                    // filter is not passed on.
                    _rep.ClearInvoices(App.CurrentUser.Username, _type);
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var invoice = lst.SelectedItem as Invoice;
                if (invoice == null)
                    throw new InvalidOperationException("Please select an invoice");
                // The choice is handed back through the shared App.InvoiceId rather than through a
                // property.
                App.InvoiceId = invoice.InvoiceId;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
