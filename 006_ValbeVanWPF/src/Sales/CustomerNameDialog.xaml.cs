/*
 * Picks the sale's customer from the saved list, with customerId preselected, or takes a name
 * typed into the editable combo. Submit turns either choice into a CustomerModel, which the caller
 * reads after a true result.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Sales
{
    public partial class CustomerNameDialog : ModernDialog
    {
        public CustomerNameDialog(int customerId)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            var customers = new Repository.Customers().GetCustomers();
            cmbCustomers.ItemsSource = customers;
            cmbCustomers.SelectedItem = customers.FirstOrDefault(x => x.Id == customerId);
        }

        public CustomerModel Customer { get; private set; }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var selected = cmbCustomers.SelectedItem as CustomerView;
                // The check fails only when there is no selection and the text is blank. Typed
                // text alone is enough, even for a name that is not in the list.
                if (selected == null && string.IsNullOrWhiteSpace(cmbCustomers.Text))
                    throw new InvalidOperationException("Please enter the customer name");
                Customer = selected != null
                    ? new CustomerModel { Id = selected.Id, Description = selected.FullName }
                    : new CustomerModel { Id = 0, Description = cmbCustomers.Text.Trim() };
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
