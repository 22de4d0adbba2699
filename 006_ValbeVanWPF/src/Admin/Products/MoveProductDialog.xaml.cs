/*
 * Dialog for giving a batch of products one manufacturer chosen from the list `lst`. The caller
 * fills Products, shows the dialog, and after a true result reads Model. Reading Model writes the
 * selected Manufacturer onto each product and returns the same list. Submit closes the dialog only
 * when an entry is selected; otherwise App.Alert shows the message and the dialog stays open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>
    /// Interaction logic for MoveProductDialog.xaml
    /// </summary>
    public partial class MoveProductDialog : ModernDialog
    {
        public MoveProductDialog()
        {
            InitializeComponent();

            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };

            // First() is the Submit button because it is first in the array above, so reordering
            // the array would wire the handler to Cancel.
            this.Buttons.First().Click += Submit_Click;
        }

        public List<Product> Products { get; set; }

        public List<Product> Model {
            // Every read overwrites the products' Manufacturer again; a null Products throws, and
            // with no selection each product gets null.
            get
            {
                foreach (Product item in this.Products)
                {
                    item.Manufacturer = (Manufacturer)lst.SelectedItem;
                }

                return this.Products;
            }
           
        }

        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    int manufacturerId = ((Manufacturer)lst.SelectedItem).ManufacturerId;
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
                if (lst.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a group from the list");

                // Setting DialogResult to true closes the dialog, which is why the selection check
                // must run before it.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {

                App.Alert(ex.Message);
            }
          

        }
    }
}
