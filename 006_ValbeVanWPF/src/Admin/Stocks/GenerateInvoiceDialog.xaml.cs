/*
 * Asks for a customer in a modal dialog. It closes with a true DialogResult only when the customer
 * combo box has text, typed or selected. Submit replaces the default buttons and runs the check. A
 * failed check shows an alert and keeps the dialog open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    using Products = ValbeVan.Repository.Products;
    /// <summary>
    /// Interaction logic for GenerateInvoiceDialog.xaml
    /// </summary>
    public partial class GenerateInvoiceDialog : ModernDialog
    {
        /// <summary>
        /// Created in the constructor before InitializeComponent runs.
        /// </summary>
        private Products rep;

        public GenerateInvoiceDialog() : base()
        {
            rep = new Products();
            InitializeComponent();
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };

            Buttons.First().Click += Submit_Click;

        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> errors = new List<string>();

                // Checking Text rather than SelectedItem accepts a typed name that is not in the
                // list.
                if (string.IsNullOrEmpty(cmbCustomers.Text))
                { errors.Add("Please enter a customer name or select from the list"); }
                
                if (errors.Count > 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }
                
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);

            }
        }


    }
}
