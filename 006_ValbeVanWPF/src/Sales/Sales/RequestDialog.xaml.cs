/*
 * Asks for stock of one product to be requested from another store. Each public overload takes a
 * wholesale or store sales line, chains to the shared constructor that fills the store list and
 * quantity, then calls Init for the product id, description and local quantity. Submit checks the
 * chosen store and quantity, builds a StoreRequest from this app's store to the chosen one, and
 * closes with a true DialogResult. The caller then reads Request, Quantity and AvailableQuantity.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Sales.Sales
{
    public partial class RequestDialog : ModernDialog
    {
        public RequestDialog(List<StoreStock> stocks, double qty)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            lst.ItemsSource = stocks;
            lst.SelectedIndex = 0;
            txtQuantity.Quantity = qty;
        }

        /// <summary>
        /// These fields are filled only by Init. If the dialog is built with the two-argument
        /// constructor alone, they stay 0.
        /// </summary>
        private int _productId;
        private double _localQuantity;

        public RequestDialog(WholesaleItem product, List<StoreStock> stocks, double qty) : this(stocks, qty)
        {
            Init(product.ProductId, product.Description, product.Quantity);
        }

        public RequestDialog(StoreSalesItem product, List<StoreStock> stocks, double qty) : this(stocks, qty)
        {
            // Store sales lines supply Id as the product id, where wholesale lines supply
            // ProductId.
            Init(product.Id, product.Description, product.Quantity);
        }

        private void Init(int productId, string description, double localQuantity)
        {
            _productId = productId;
            _localQuantity = localQuantity;
            txProduct.Text = description;
        }

        /// <summary>
        /// Reads the control directly, so the value tracks whatever is in the box, whether or not
        /// Submit succeeded.
        /// </summary>
        public double Quantity => txtQuantity.Quantity;

        public double AvailableQuantity { get; private set; }

        public StoreRequest Request { get; private set; }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var stock = lst.SelectedItem as StoreStock;
                if (stock == null)
                    throw new InvalidOperationException("Please select the store to request from");
                // The quantity control must report valid input, and the quantity must be above
                // zero.
                if (!txtQuantity.IsValid || txtQuantity.Quantity <= 0)
                    throw new InvalidOperationException("Please enter a valid quantity");
                // Adds the chosen store's stock to the product's local quantity: local 4 plus
                // store 10 gives 14.
                AvailableQuantity = _localQuantity + stock.Quantity;
                // From is this app's configured store and To is the store holding the stock. The
                // dialog only builds the request; it does not persist it.
                Request = new StoreRequest
                {
                    FromStoreId = App.AppSettings.Store.Id,
                    ToStoreId = stock.StoreId,
                    ProductId = _productId,
                    Quantity = txtQuantity.Quantity
                };
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
