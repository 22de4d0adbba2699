/*
 * Category version of the same flow: the caller sets Products, and once Submit succeeds with a row
 * selected in `lst`, reading Model stamps that Category onto every product in the list and hands
 * back the same list. Submit without a selection raises an exception that is caught and shown
 * through App.Alert, so the dialog stays open.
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
    /// Interaction logic for MoveToCategoryDialog.xaml
    /// </summary>
    public partial class MoveToCategoryDialog : ModernDialog
    {
        public MoveToCategoryDialog()
        {
            InitializeComponent();

            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };

            this.Buttons.First().Click += Submit_Click;
        }

        public List<Product> Products { get; set; }

        public List<Product> Model {
            // A selected item that is not a Category makes the cast throw InvalidCastException.
            get
            {
                foreach (Product item in this.Products)
                {
                    item.Category = (Category)lst.SelectedItem;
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
                    int categoryId = ((Category)lst.SelectedItem).CategoryId;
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
                // Throwing here skips the DialogResult assignment, so the catch block shows the
                // message instead of closing.
                if (lst.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a category from the list");

                this.DialogResult = true;
            }
            catch (Exception ex)
            {

                App.Alert(ex.Message);
            }
          

        }
    }
}
