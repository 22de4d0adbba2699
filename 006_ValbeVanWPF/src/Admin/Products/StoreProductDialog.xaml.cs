/*
 * Edits one product's stocking settings for a store: its transfer factor, reorder quantity and
 * shelf capacity. The first constructor opens an empty form with a choice of stores, and the
 * second chains to it for editing, with one fixed store and the saved values loaded. The
 * calculator buttons open the product's prices dialog and copy the chosen quantity into a box.
 * Submit validates the boxes, builds a StoreProduct from the current selections, saves it through
 * the repository and closes with a true result; any error is shown as an alert and the dialog
 * stays open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.WPF.Customs;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>
    /// Interaction logic for StoreProductDialog.xaml
    /// </summary>
    public partial class StoreProductDialog : ModernDialog
    {
        private readonly Repository.Products _rep;
        private readonly bool _allowFractions;
        private readonly Product _product;

        /// <summary>
        /// Stays 0 when the dialog is opened for a new record, and is sent as the Id on save.
        /// </summary>
        private readonly int _storeProductId;
        private readonly int _storeId;

        public StoreProductDialog(Repository.Products rep, Product product, List<Store> stores)
        {
            _rep = rep;
            // Must run before Heading, cmbStores and the quantity boxes are touched, because those
            // controls are created here.
            InitializeComponent();

            Heading.Text = product.Description.ToUpper();
            _product = product;

            // The store product's factor, reorder quantity and shelf capacity are whole numbers
            // (INT columns, int members), so a fraction is refused even for a product that allows
            // fractions, rather than rounded on save.
            _allowFractions = false;

            /* Load stores */
            cmbStores.ItemsSource = stores;

            /* Set defaults */
            txtFactor.Quantity = 0;
            txtReorder.Quantity = 0;
            txtShelf.Quantity = 0;

            /* Buttons */
            Buttons = new[] { new Button() { Content = "Submit", IsDefault = true }, CancelButton }; // dont add yes button
            // The Submit button is first in the array, so First() returns it; CancelButton closes
            // the dialog without saving.
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// The base constructor runs first and sets every box to zero, and the values below then
        /// overwrite those defaults. The one-item list limits the combo to the record's own store.
        /// </summary>
        public StoreProductDialog(Repository.Products rep, StoreProduct storeProduct) : this(rep, storeProduct.Product, new List<Store>() { storeProduct.Store })
        {
            /* Ids for editing */
            _storeProductId = storeProduct.Id;
            _storeId = storeProduct.StoreId;

            /* Initial selections */
            cmbStores.SelectedIndex = 0;

            /* Edit existing */
            txtFactor.Quantity = storeProduct.TransferFactor;
            txtReorder.Quantity = storeProduct.ReorderQuantity;
            txtShelf.Quantity = storeProduct.ShelfCapacity;
        }

        /* Properties */
        private StoreProduct StoreProduct => new StoreProduct()
        {
            Id = _storeProductId,
            ProductId = _product.ProductId,
            StoreId = ((Store)this.cmbStores.SelectedItem).StoreId,
            TransferFactor = Convert.ToInt32(txtFactor.Quantity),
            ReorderQuantity = Convert.ToInt32(txtReorder.Quantity),
            ShelfCapacity = Convert.ToInt32(txtShelf.Quantity),
        };

        /* Calc events*/
        private void btnCalFactorQty_Click(object sender, RoutedEventArgs e)
        {
            this.CalculateQty(txtFactor);
        }

        private void btnCalReorderQty_Click(object sender, RoutedEventArgs e)
        {
            this.CalculateQty(txtReorder);
        }

        private void btnCalCapacityQty_Click(object sender, RoutedEventArgs e)
        {
            this.CalculateQty(txtShelf);
        }

        private void CalculateQty(QuantityBox txt)
        {
            // A product with no prices does nothing here, so the box keeps its value.
            try
            {
                /* Show quantity prices */
                if (_product.Prices.Count() > 0)
                {
                    var dlg = new Sales.PricesDialog(_product, 0, false);
                    dlg.ShowDialog();

                    // DialogResult is a nullable bool, so .Value throws if it was never set, and
                    // that lands in the catch below.
                    if (dlg.DialogResult.Value)
                    {
                        /* set quantity */
                        txt.Quantity = dlg.Quantity;
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            /* Worker */
            try
            {
                // Errors for the factor and reorder boxes are gathered so they are reported
                // together in one alert.
                List<string> messages = new List<string>();

                /* TransferFactor */
                double qty = 0;
                if (!this.txtFactor.IsValid)
                {
                    messages.Add("you must enter the transfer factor");
                }
                else
                {
                    qty = this.txtFactor.Quantity;
                    if (qty <= 0)
                    {
                        messages.Add("Quantity cannot be zero or less");
                    }

                    /* In fractions */
                    if (!_allowFractions)
                    {
                        // Convert.ToInt32 rounds to the nearest whole number, so 2.5 becomes 2,
                        // fails the comparison and is reported. A value outside int range throws
                        // OverflowException, which the outer catch shows.
                        if (Convert.ToInt32(qty) != qty)
                        {
                            messages.Add("Only whole numbers are allowed");
                        }
                    }
                }

                /* Reorder Quantity */
                if (!this.txtReorder.IsValid)
                {
                    messages.Add("you must enter a quantity");
                }
                else
                {
                    // Only presence and wholeness are checked here, so a zero reorder quantity
                    // passes.
                    qty = this.txtReorder.Quantity;
                    /* In fractions */
                    if (!_allowFractions)
                    {
                        if (Convert.ToInt32(qty) != qty)
                        {
                            messages.Add("Only whole numbers are allowed");
                        }
                    }
                }

                /* Collect errors */
                if (messages.Count != 0) throw new InvalidOperationException(string.Join(Environment.NewLine, messages));

                /* Shelf coverage */
                if (!this.txtShelf.IsValid) throw new InvalidOperationException("you must enter a quantity");
                // The shelf box is checked only after the collected errors are thrown, so its
                // message appears only once the other two boxes pass.
                qty = this.txtShelf.Quantity;
                /* In fractions */
                if (!_allowFractions)
                {
                    if (Convert.ToInt32(qty) != qty)
                    {
                        throw new InvalidOperationException("Only whole numbers are allowed");
                    }
                }

                /* Save */
                _rep.Save(StoreProduct);

                /* Done */
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                // Exceptions from validation, from building the StoreProduct (for example when no
                // store is selected) or from Save are shown here. DialogResult stays unset, so the
                // dialog remains open.
                App.Alert(ex.Message);
            }
        }
    }
}
