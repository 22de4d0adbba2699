/*
 * Lists stock invoices and lets the user open one in a detail dialog or go to the add-stock page.
 * When the control loads, all invoices from the stocks repository are pushed into the list through
 * the Models setter. The View handler reads the selected invoice and hands its items to an
 * InvoiceDialog.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class Invoices
    {
        private readonly Repository.Stocks rep = new Repository.Stocks();

        public Invoices()
        {
            InitializeComponent();
        }

        protected System.Collections.Generic.List<Invoice> Models
        {
            set
            {
                // Clearing ItemsSource first makes the list rebind even when the same list
                // instance is assigned again. The default view is then refreshed.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Models = rep.GetInvoices().ToList();
        }

        private void lmAdd_Click(object sender, RoutedEventArgs e)
        {
            NavigationCommands.GoToPage.Execute("/Admin/Stocks/AddStocks.xaml", this);
        }

        private void lmView_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when nothing is selected, so View does nothing in that case.
                if (lst.SelectedIndex >= 0)
                {
                    var selected = (Invoice) lst.SelectedItem;

                    // The dialog shows the invoice's own item collection directly, and its title
                    // carries the invoice number.
                    var d = new InvoiceDialog
                    {
                        Title = "Invoice Details - " + selected.InvoiceNo,
                        lst =
                        {
                            ItemsSource = selected.InvoiceItems
                        }
                    };
                    d.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
