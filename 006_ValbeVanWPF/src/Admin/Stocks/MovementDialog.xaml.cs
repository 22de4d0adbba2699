/*
 * Modal dialog that collects a stock movement quantity for a product. The constructor keeps the
 * product used for price lookups and installs a default Submit button alongside Cancel. Submit
 * checks the typed quantity against the Product property and the current quantity shown in
 * txtCurrentQty. It closes the dialog with a true result only when every check passes. The caller
 * reads Quantity afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.WPF.Sales;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class MovementDialog 
    {
        private readonly Product _product;

        public MovementDialog(Product product)
        {
            InitializeComponent();
            _product = product;
            // IsDefault makes Enter trigger Submit.
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public double Quantity => txtQuantity.Quantity;

        public  StoreStockListItem Product { get; set; }
        private void btnCalQty_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The price calculator only opens when the product has at least one price.
                // Otherwise the button does nothing.
                if (_product.Prices.Any())
                {
                    var d = new PricesDialog(_product, 0, false);
                    d.ShowDialog();
                    // Only an accepted prices dialog copies its computed quantity into the
                    // quantity box.
                    if (d.DialogResult.Value)
                    {
                        txtQuantity.Quantity = d.Quantity;
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // All failures are collected first, so the user sees every problem at once, one
                // per line.
                var errors = new List<string>();
                if (!txtQuantity.IsValid)
                {
                    errors.Add(@"Please enter a valid product quantity");
                }
                else
                {
                    double quantity = txtQuantity.Quantity;
                    if (quantity <= 0)
                    {
                        errors.Add(@"Quantity cannot be zero or less");
                    }

                    // Convert.ToInt32 rounds to the nearest integer. For example, 2.5 becomes 2,
                    // which differs from 2.5, so a fractional quantity is rejected for whole-item
                    // products.
                    if (!Product.AllowFractions && Convert.ToInt32(quantity) != quantity)
                    {
                        errors.Add("This is a whole item product, therefore only whole numbers are allowed");
                    }

                    // The available quantity is parsed from the text of txtCurrentQty. For
                    // example, with 10 available, a quantity of 12 is rejected.
                    if (txtQuantity.Quantity > Convert.ToDouble(txtCurrentQty.Text))
                    {
                        errors.Add("Quantity cannot be more than " + (txtCurrentQty.Text));
                    }
                }

                if (errors.Count != 0)
                {
                    // Throwing sends the joined messages to the catch block's alert. DialogResult
                    // stays unset, so the dialog remains open for correction.
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
