/*
 * Collects a table description and a customer for a table sale. The description box suggests
 * "TABLE 1" to "TABLE 25", and the customer list loads up to 1000 customers with "Cash Customer"
 * as the default text. A new customer can be added through CustomerDialog, and the list then
 * reloads filtered by that customer's code. On submit, Customer holds the selected customer or a
 * cash-customer placeholder with Id 0.
 */
using System;
using FirstFloor.ModernUI.Windows.Controls;

using System.Windows;
using System.Windows.Controls;
using System.Linq;
using ValbeVan.Entities;


namespace ValbeVan.WPF.Sales
{
    /// <summary>
    /// Interaction logic for TableDialog.xaml
    /// </summary>
    public partial class TableDialog : ModernDialog
    {
        public TableDialog()
        {
            InitializeComponent();
            txtDescription.ItemsSource = Enumerable.Range(1, 25).Select(x => string.Format("TABLE {0}", x));
            txtDescription.Text = "";
            cmbCustomers.Text = "";

            SearchCustomer();
            //set OK button, we don't have to change CancelButton  
            this.Buttons = new[] { new Button { Content ="Submit" ,  IsDefault =true}, this.CancelButton };
            this.Buttons.First().Click += this.Submit_Click;
        }

        /// <summary>
        /// Stays null until Submit_Click succeeds.
        /// </summary>
        public SimpleCustomer Customer { get; private set; }

        private void btnNewCustomer_Click(object sender, RoutedEventArgs e)
        {
            try
            { 
                var dialog = new Admin.Transactors.CustomerDialog(new Repository.Customers());

                // Prefills the new customer's code with the typed text, unless it is the default
                // "cash customer" in any letter case.
                dialog.txtCode.Text = cmbCustomers.Text.ToLower()=="cash customer" ?"": cmbCustomers.Text;
                dialog.ShowDialog();
                // DialogResult is nullable; the list reloads only when it is true.
                if (dialog.DialogResult != null && dialog.DialogResult.Value)
                    cmbCustomers.ItemsSource = Shared.SearchCustomers(dialog.txtCode.Text, 1000);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnSearchCustomer_Click(object sender, RoutedEventArgs e)
        {
            SearchCustomer();
        }
        private void SearchCustomer()
        {
            try
            {
                // An empty search term with a limit of 1000 reloads the list, and the text is then
                // reset to the cash-customer default.
                cmbCustomers.ItemsSource = Shared.SearchCustomers("", 1000);
                cmbCustomers.Text = "Cash Customer";
                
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
                // The description is the only required field.
                if (string.IsNullOrEmpty(txtDescription.Text)) throw new InvalidOperationException("you must enter a valid description");

                // The cast assumes the list items are CustomerModel. With no selection, it falls
                // back to a cash-customer record with Id 0.
                Customer = cmbCustomers.SelectedItem != null ? new SimpleCustomer((CustomerModel)cmbCustomers.SelectedItem) :
                    new SimpleCustomer{Id = 0, Name = "Cash Customer",Tags = "cash customer"};
                DialogResult = true;
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }
    } 
}
