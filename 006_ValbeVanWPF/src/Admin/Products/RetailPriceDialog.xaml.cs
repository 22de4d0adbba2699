/*
 * Asks for a retail price and accepts it only if it is present, numeric and not below the given
 * cost. The caller reads Price after DialogResult is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class RetailPriceDialog : ModernDialog
    {
        int ProductId;
        string Description;
        decimal CostPrice;

        public RetailPriceDialog(int productId,decimal costPrice, string description)
        {
            ProductId = productId;
            CostPrice = costPrice;
            Description = description;

            InitializeComponent();

            Buttons = new[] { new Button {Content = "Submit", IsDefault = true}, CancelButton};
            Buttons.First().Click += Submit_Click;

        }

        /// <summary>
        /// Parses the text on each read, so it is valid only after Submit_Click has accepted it.
        /// </summary>
        public decimal Price { get{ return Convert.ToDecimal(txtPrice.Text);}}

        void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();

                // The checks are chained, so at most one error is reported at a time.
                if (string.IsNullOrEmpty(txtPrice.Text)) errors.Add("you must enter a price");

                else if (!App.IsNumeric(txtPrice.Text)) errors.Add("Price must be numeric");

                else if (Convert.ToDecimal(txtPrice.Text) < CostPrice)
                    errors.Add(string.Format("Can't sell below cost price of {0:N2} for {1}",CostPrice,Description));

                if (errors.Count != 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
