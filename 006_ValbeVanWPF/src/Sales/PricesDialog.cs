/*
 * Modal dialog that lets the user enter a product quantity as a mix of pack sizes. The constructor
 * builds one row per product price plus a row for the single base unit. Each row is a panel
 * holding a label and a QuantityBox whose Uid stores the pack size. Submit walks those rows,
 * multiplies each entered count by its pack size and sums the base-unit total into Quantity. It
 * rejects invalid or fractional entries and, when enabled, totals above the available stock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.WPF.Customs;

namespace ValbeVan.WPF.Sales
{
    /// <summary>
    /// Interaction logic for PackedItemsDialog.xaml
    /// </summary>
    public partial class PricesDialog : ModernDialog
    {
        private readonly Product _product;
        
        private readonly double _availableQuantity;

        private readonly bool _checkQty;

        public PricesDialog(Product product, double availableQuantity, bool checkQty = true)
        {
            InitializeComponent();
            _product = product;
            var list = product.Prices.Select(x => new
            {
                x.PriceId,
                x.ProductId,
                x.Description,
                x.Quantity,
                Value = x.Value,
                Bulk = x.BulkPrice
            }).ToList();
            _availableQuantity = availableQuantity;
            _checkQty = checkQty;
            // Synthetic base-unit row: PriceId 0, pack size 1, and the product's own price as both
            // value and bulk price.
            list.Add(new
            {
                PriceId = 0,
                ProductId = _product.ProductId,
                Description = _product.Unit,
                Quantity = 1d,
                Value = _product.Price,
                Bulk = _product.Price
            });

            if (list.Any())
            {
                // Largest pack sizes are listed first.
                foreach (var price in list.OrderByDescending(x => x.Quantity))
                {
                    var wrapper = new WrapPanel
                    {
                        Width = 400,
                        Margin = new Thickness(0, 0, 0, 5), 
                        Name = $"pnStore_{price.PriceId}"
                    };
                    wrapper.Children.Add(new Label
                    {
                        Width = 200,
                        Padding = new Thickness(5),
                        Content = $"{price.Description} - {price.Quantity} @ {price.Bulk:N2}:"
                    });
                    wrapper.Children.Add(new QuantityBox
                    {
                        Name = $"txtPrice_{price.PriceId}",
                        Uid = price.Quantity.ToString(),
                        Width = 150,
                        Quantity = 0
                    });
                    pnPacks.Children.Add(wrapper);
                }
            }
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public double Quantity { get; private set; }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reset before summing so that a failed earlier Submit does not leave a partial
                // total behind.
                Quantity = 0;
                var validation = new List<string>();
                if (pnPacks.Children.Count > 0)
                {
                    foreach (var child in pnPacks.Children)
                    {
                        var quantityBox = ((QuantityBox)((WrapPanel)child).Children[1]);
                        if (!quantityBox.IsValid)
                        {
                            validation.Add("Please enter a valid quantity");
                            break;
                        }
                        var quantity = quantityBox.Quantity;
                        // Convert.ToInt32 rounds, so any fractional value differs from its rounded
                        // self; for example 2.5 becomes 2 and is rejected.
                        if (!_product.AllowFractions && Convert.ToInt32(quantity) != quantity)
                        {
                            validation.Add("This is a whole item product, therefore only whole numbers are allowed for quantity");
                            break;
                        }
                        // Example: a 12-unit pack row with 2 and the unit row with 3 gives 2 × 12
                        // + 3 × 1 = 27 base units.
                        Quantity += quantityBox.Quantity * Convert.ToDouble(quantityBox.Uid);
                    }
                    // The stock limit applies only when the configuration forbids negative stock
                    // and the caller did not pass checkQty as false.
                    if (!App.Config.AllowNegative && _checkQty && Quantity > _availableQuantity)
                    {
                        validation.Add("Available quantity exceeded for " + _product.Description);
                    }
                }
                else
                {
                    validation.Add("Please enter a quantity value for at-least one price item");
                }
                if (validation.Any())
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, validation));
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
