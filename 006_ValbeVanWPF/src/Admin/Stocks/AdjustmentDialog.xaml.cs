/*
 * Lets the user raise or lower the stock of one product in one store, and builds a StockAdjustment
 * describing that change. The constructor offers only the passed store plus the adjustment types.
 * SetView shows the expiry and cost fields according to the selected mode. Submit_Click validates
 * the input and may overwrite CostPrice from the entered text. The caller then reads Model, which
 * is built from the controls at the moment it is read.
 */
namespace ValbeVan.WPF.Admin.Stocks
{
    using FirstFloor.ModernUI.Windows.Controls;
    using ValbeVan.Data;
    using ValbeVan.Entities;
    using ValbeVan.Repository;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AdjustmentDialog.xaml
    /// </summary>
    public partial class AdjustmentDialog : ModernDialog
    {
        #region Fields

        private readonly Repository.Stocks _rep;
        private readonly int _storeId;

        #endregion Fields

        #region Properties

        public ProductView Product { get; set; }
        public decimal CostPrice { get; set; }
        #endregion Properties

        #region Methods

        public AdjustmentDialog(Repository.Stocks rep, ProductView product, int storeId, double currentQty)
        {
            InitializeComponent();
            _rep = rep;
            Product = product;
            _storeId = storeId;
            Heading.Text = product.Description.ToUpper();
            Desc.Text = $"You are about to adjust stock value for {product.Description}, please enter the desired quantity in the space provided below.";
            txtCurrentQty.Text = currentQty.ToString();
            // The store list holds just the store passed in, and it is preselected.
            cmbStores.ItemsSource = new[] { rep.GetStore(storeId) }.ToList();
            cmbStores.SelectedIndex = 0;
            cmbTypes.ItemsSource = rep.GetAdjustmentTypes();
            cmbTypes.SelectedIndex = 0;
            // Starts at the product's cost; a zero cost makes SetView ask for a new cost when
            // increasing.
            CostPrice = product.CostPrice;

            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Resets to the reduce layout and then switches labels and fields for an increase; the
        /// cost field appears only when increasing a product whose CostPrice is zero.
        /// </summary>
        private void SetView()
        {
            this.lbAdjust.Content = "Reduce by";
            wrpAdjust.Visibility = Visibility.Visible;
            wrpExpiry.Visibility = Visibility.Collapsed;
            wrpCost.Visibility = Visibility.Collapsed;
            // Compares SelectedIndex with the Modes values, so the item order in cmbModes must
            // match that enum.
            if (cmbModes.SelectedIndex == (int)Modes.IncreaseStocks)
            {
                this.lbAdjust.Content = "Increase by";
                wrpExpiry.Visibility = Visibility.Visible;
                if (CostPrice == decimal.Zero)
                    wrpCost.Visibility = Visibility.Visible;
            }
        }
        public StockAdjustment Model
        {
            get
            {
                // Only one of StockIn or StockOut carries the quantity, and TypeId is AdjustIn or
                // AdjustOut to match; with no mode selected (index -1), both quantities are 0 and
                // TypeId is AdjustOut.
                var model = new StockAdjustment
                {
                    TypeId = ((StockAdjustmentType)cmbTypes.SelectedItem).TypeId,
                    Remarks = txtRemarks.Text,
                    Stock = new Stock
                    {
                        ProductId = Product.ProductId,
                        Price = CostPrice,
                        EnteredBy = App.CurrentUser.Username,
                        StaffId = App.CurrentUser.UserId,
                        PercentDiscount = 0,
                        EnteredOn = Shared.Now,
                        StockIn = cmbModes.SelectedIndex == (int)Modes.IncreaseStocks ? this.txtQuantity.Quantity : 0,
                        StockOut = cmbModes.SelectedIndex == (int)Modes.ReduceStocks ? this.txtQuantity.Quantity : 0,
                        StoreId = ((Store)cmbStores.SelectedItem).StoreId,

                        TypeId = cmbModes.SelectedIndex == (int)Modes.IncreaseStocks ? (int)ValbeVan.Common.Enums.StockTypes.AdjustIn : (int)ValbeVan.Common.Enums.StockTypes.AdjustOut,
                    }
                };
                // An expiry is recorded only for an increase, and only when a date was picked.
                if (cmbModes.SelectedIndex == (int)Modes.IncreaseStocks)
                {
                    if (txtExpiryDate.SelectedDate.HasValue)
                        model.Stock.ExpiryDate = new ExpiryDate { Date = txtExpiryDate.SelectedDate.Value };
                }
                return model;
            }
        }

        #endregion Methods

        #region Event Handlers

        private void txtQuantity_KeyUp(object sender, QuantityEventArgs e)
        {
            // Refreshes the field layout on each quantity key press as well as on mode changes.
            this.SetView();
        }

        private void cmbModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.SetView();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                var errors = new List<string>();
                if (cmbStores.SelectedIndex < 0)
                    errors.Add("Please select a target store");
                if (txtQuantity.Quantity <= 0)
                    errors.Add("Please enter product quantity");
                var quantity = txtQuantity.Quantity;
                if (quantity <= 0)
                    errors.Add("Quantity cannot be zero or less");
                // For example, 2.5 converts to a whole number that differs from 2.5, so it is
                // rejected, while 3 passes.
                if (!Product.AllowFractions && Convert.ToInt32(quantity) != quantity)
                    errors.Add("This is a whole item product, therefore only whole numbers are allowed");
                if (string.IsNullOrEmpty(txtRemarks.Text))
                    errors.Add("Please enter reason for the adjustment");
                if (cmbModes.SelectedIndex < 0)
                    errors.Add("Please select an adjustment mode");
                if (cmbTypes.SelectedIndex < 0)
                    errors.Add("Please select an adjustment type");

                //cost check
                if (wrpCost.Visibility == Visibility.Visible)
                {
                    if (string.IsNullOrEmpty(txtCostPrice.Text))
                        errors.Add("Please enter a new cost price");
                    else if (!App.IsNumeric(txtCostPrice.Text))
                        errors.Add("Cost price must be numeric");
                    else this.CostPrice = Convert.ToDecimal(txtCostPrice.Text);
                }
                // All messages are joined and shown at once through the catch, leaving the dialog
                // open.
                if (errors.Any())
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        #endregion Event Handlers 

        /// <summary>
        /// Values are used as indexes into cmbModes, so they must follow that combo's item order.
        /// </summary>
        private enum Modes
        {
            ReduceStocks = 0,
            IncreaseStocks = 1,
        }
    }
}
