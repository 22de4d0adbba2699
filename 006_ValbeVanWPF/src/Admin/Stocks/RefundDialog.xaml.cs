/*
 * Collects the quantity, price and reason for refunding one product in one store to a supplier.
 * The constructor fills read-only fields from the stock and the supplier and fills in the cost
 * price as the starting price. SetItem reloads the values of an existing cart item. Submit checks
 * quantity against the store's stock and needs a positive numeric price and a remark. Model then
 * combines those inputs with the stock's ids and quantities.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Data;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for RefundDialog.xaml
    /// </summary>
    public partial class RefundDialog : ModernDialog
    {
        /// <summary>
        /// Converts txtPrice on each read, so read it only after Submit has passed;
        /// Convert.ToDecimal throws on text that is not a number. AvailableQuantity takes the
        /// stock's total and AvailableInStore takes this store's quantity.
        /// </summary>
        public SupplyRefundCartItem Model
        {
            get
            {
                return new SupplyRefundCartItem
                {
                    ProductId = _stock.ProductId,
                    Price = Convert.ToDecimal(txtPrice.Text),
                    Quantity = txtQuantity.Quantity,
                    StoreId = _stock.StoreId,
                    Remarks = txtRemarks.Text,
                    Description = _stock.Description,
                    AvailableQuantity = _stock.TotalQuantity,
                    AvailableInStore = _stock.Quantity
                };
            }
        }
        private readonly SupplyRefundProduct _stock;
        public RefundDialog(SupplyRefundProduct stock, SupplierView supplier)
        {

            InitializeComponent();
            _stock = stock;

            // The supplier's full name goes into the product text box.
            txtProduct.Text = supplier.FullName;

            lblStore.Content = $"{stock.Store} Qty";
            txtStoreQty.Text = stock.Quantity.ToString();
            txtTotalQty.Text = stock.TotalQuantity.ToString();

            // Filled in with the cost price; the user may change it.
            txtPrice.Text = stock.CostPrice.ToString("N2");

            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };

            Buttons.First().Click += Submit_Click;
            txtQuantity.Focus();
        }


        /// <summary>
        /// Overwrites only the editable fields; product, store and quantities stay those of the
        /// stock given to the constructor.
        /// </summary>
        public void SetItem(SupplyRefundCartItem item)
        {

            txtQuantity.Quantity = item.Quantity;
            txtPrice.Text = item.Price.ToString("N2");
            txtRemarks.Text = item.Remarks;

        }
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> errors = new List<string>();
                // The else-if chain reports at most one quantity error; e.g. with 5 in store, 0
                // gives the zero-or-less message and 8 gives the exceed message.
                if (!txtQuantity.IsValid)
                {
                    errors.Add("Please enter product quantity");
                }
                else if (txtQuantity.Quantity <= 0)
                {
                    errors.Add("Quantity cannot be zero or less");
                }
                else if (txtQuantity.Quantity > _stock.Quantity)
                {
                    errors.Add($"Quantity can not exceed the current stock level in {_stock.Store} - [{_stock.Quantity}]");
                }

                // Kept apart from the quantity checks, so every problem shows at once in one
                // alert.
                if (string.IsNullOrEmpty(txtRemarks.Text))
                { errors.Add("Please enter reason for the refund"); }

                // Text that App.IsNumeric rejects stops here, so the conversion in the else branch
                // runs only on accepted text.
                if (!App.IsNumeric(txtPrice.Text))
                {
                    errors.Add("Refund price must be numeric");
                }
                else if (Convert.ToDecimal(txtPrice.Text) <= 0)
                {
                    errors.Add("Refund Price cannot be zero or less");
                }
              
                if (errors.Count > 0)
                {
                    // The joined messages reach the user through the catch below, and the dialog
                    // stays open.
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
