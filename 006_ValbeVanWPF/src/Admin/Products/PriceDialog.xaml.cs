/*
 * Edits or creates a price entry for a product, keeping unit and bulk price in step as the user
 * types and saving through the repository on Submit. The product constructor fills the heading,
 * retail price and cost, and the price constructor chains to it before loading the entry's own
 * fields and id. Submit validates the text boxes, builds the entity and closes with DialogResult
 * true only after the save succeeds.
 */
using ValbeVan.Repository;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>
    /// Interaction logic for PriceDialog.xaml
    /// </summary>
    public partial class PriceDialog
    {
        readonly Repository.Products _rep;
        private int _productId, _priceId;
        private bool _allowFractions;
        /// <summary>
        /// Null until the user types in either price box; true after the bulk price was last
        /// edited, false after the unit price, and it decides which figure a quantity change
        /// recalculates.
        /// </summary>
        private bool? IsTotal = null;

        public PriceDialog(Repository.Products rep, ValbeVan.Entities.Product product)
        {
            _rep = rep;
            InitializeComponent();
            Heading.Text = product.Description.ToUpper();
            _productId = product.ProductId;
            _allowFractions = product.AllowFractions;
            txtRetailPrice.Text = product.Price.ToString("N2");
            txtCurrentCost.Text = product.Cost.ToString("N2");
            Buttons = new[] { new Button() { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }
        public PriceDialog(Repository.Products rep, ValbeVan.Entities.Price price): this(rep, price.Product)
        {
            _priceId = price.PriceId;
            txtDescription.Text = price.Description;
            txtBulkPrice.Text = price.BulkPrice.ToString("N2");
            txtPrice.Text = price.Value.ToString("N2");
            txtQuantity.Text = price.Quantity.ToString();
        }
        /// <summary>
        /// Rebuilt from the text boxes on every read, so it is read only after Submit_Click
        /// validates; non-numeric text would make Convert throw here.
        /// </summary>
        private ValbeVan.Entities.Price Price => new Entities.Price()
        {
            ProductId = _productId,
            PriceId = _priceId,
            Description= txtDescription.Text,
            Quantity = Convert.ToDouble(txtQuantity.Text),
            Value = Convert.ToDecimal(txtPrice.Text),
            UniversalId = string.Empty,
            UpdatedBy = App.CurrentUser.Username,
            UpdatedOn = Shared.Now
        };

        private void txtQuantity_KeyUp(object sender, KeyEventArgs e)
        {
            // Empty or non-numeric text, or a zero quantity (decimal division by zero throws),
            // falls into the empty catch and leaves the boxes as they were.
            try
            {
                // Example: bulk 10.00 and quantity 4 give a unit price of 2.50 when IsTotal is
                // true; unit price 2.50 and quantity 4 give a bulk price of 10.00 when it is
                // false.
                if (IsTotal.HasValue)
                {
                    if ((bool)IsTotal)
                        txtPrice.Text = (Convert.ToDecimal(txtBulkPrice.Text) / Convert.ToDecimal(txtQuantity.Text)).ToString("N2");
                    else
                        txtBulkPrice.Text = (Convert.ToDecimal(txtPrice.Text) * Convert.ToDecimal(txtQuantity.Text)).ToString("N2");
                }

                if (IsTotal.HasValue)
                    txtPrice.Text = (Convert.ToDecimal(txtBulkPrice.Text) / Convert.ToDecimal(txtQuantity.Text)).ToString("N2");
            }
            catch { }
        }

        private void txtPrice_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                txtBulkPrice.Text = (Convert.ToDecimal(txtPrice.Text) * Convert.ToDecimal(txtQuantity.Text)).ToString("N2");
                IsTotal = false;
            }
            catch { }
        }

        private void txtBulkPrice_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // This result is not formatted with N2, so a bulk of 10 over a quantity of 3 shows
                // 3.3333333333333333333333333333.
                txtPrice.Text = (Convert.ToDecimal(txtBulkPrice.Text) / Convert.ToDecimal(txtQuantity.Text)).ToString();
                IsTotal = true;
            }
            catch { }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new System.Collections.Generic.List<string>();
                // Every check runs and appends its message, so the user sees all problems at once
                // in a single alert.
                if (string.IsNullOrEmpty(txtQuantity.Text))
                    errors.Add("you must enter a quantity");
                else if (!App.IsNumeric(txtQuantity.Text))
                    errors.Add("Quantity must be numeric");
                else
                {
                    var quantity = Convert.ToDouble(txtQuantity.Text);
                    if (quantity <= 0) errors.Add("Quantity cannot be zero or less");
                    // Convert.ToInt32 rounds, so 2.5 becomes 2, differs from 2.5 and gives the
                    // whole-number error; 3 passes.
                    if (!_allowFractions && quantity != Convert.ToInt32(quantity))
                        errors.Add("This is a whole item product, therefore only whole numbers are allowed");
                }
                if (string.IsNullOrEmpty(txtPrice.Text))
                    errors.Add("you must enter a price");
                else if (!App.IsNumeric(txtPrice.Text))
                    errors.Add("Price must be numeric");
                else if (Convert.ToDecimal(txtPrice.Text) < Convert.ToDecimal(txtCurrentCost.Text))
                    errors.Add($"Can't sell below cost price of {txtCurrentCost.Text} for {Heading.Text}");
                // Errors are raised as one InvalidOperationException joined by new lines, and the
                // catch below shows it the same way as any repository failure.
                if (errors.Count != 0)
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                _rep.Save(Price);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
