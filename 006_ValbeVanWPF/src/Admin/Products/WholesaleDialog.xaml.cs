/*
 * Lets a user add or edit a wholesale price for one product: a quantity, a unit price and a bulk
 * total. The three key-up handlers keep the unit price and total in step, and the IsTotal field
 * records which of the two was typed last, so a quantity change knows which one to recompute.
 * Submit checks the quantity and the unit price against the product's cost, builds a fresh
 * WholeSale from the fields, and saves it through the repository passed in.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Utilities;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Common;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class WholesaleDialog : ModernDialog
    {
        /// <summary>
        /// Supplied by the caller and used only to save the finished entry on submit.
        /// </summary>
        readonly Repository.Products _rep;
        readonly bool _allowFractions;
        readonly int _productId;
        /// <summary>
        /// Left at 0 when the product constructor is used alone; only the edit constructor sets it.
        /// </summary>
        readonly int _wholeSaleId;

        /// <summary>
        /// null until either price field is edited, or true for an existing entry whose stored
        /// total is loaded; true means the total was typed last, false means the unit price was
        /// typed last.
        /// </summary>
        bool? IsTotal;

        public WholesaleDialog(Repository.Products rep, Product product)
        {
            _rep = rep;
            InitializeComponent();

            // refresh user details
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);

            Heading.Text = product.Description.ToUpper();
            _productId = product.ProductId;
            _allowFractions = product.AllowFractions;
            txtRetailPrice.Text = product.Price.ToString("N2");
            txtCurrentCost.Text = product.Cost.ToString("N2");
            // Only administrators or online editors can change the online flag; for others it
            // keeps its loaded value.
            chkOnline.IsEnabled = App.CurrentUser.HasRole(Roles.Administrator) || App.CurrentUser.HasRole(Roles.OnlineEditor);

            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };

            // Submit is the first element of the array set just above, so First() wires the submit
            // handler.
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Runs the product constructor first, then fills the fields from the stored entry.
        /// </summary>
        public WholesaleDialog(Repository.Products rep, WholeSale wholesale) : this(rep, wholesale.Product)
        {
            _wholeSaleId = wholesale.WholeSaleId;

            txtCode.Text = wholesale.Code;
            txtDescription.Text = wholesale.Description;
            // The unit price is derived from the stored total, e.g. total 120 for quantity 12
            // gives 10.00.
            txtPrice.Text = (wholesale.Price / (decimal)wholesale.Quantity).ToString("N2");
            txtBulkPrice.Text = wholesale.Price.ToString("N2");
            txtQuantity.Text = wholesale.Quantity.ToString();
            chkOnline.IsChecked = wholesale.Online;
            // The stored total stands as typed, so a quantity edit alone recalculates the unit
            // price that the cost check reads.
            IsTotal = true;
        }

        WholeSale Wholesale
        {
            get
            {
                // Built fresh from the form on each read, so it reflects whatever the fields hold
                // at submit time.
                return new WholeSale
                {
                    ProductId = _productId,
                    WholeSaleId = _wholeSaleId,
                    Code = txtCode.Text,
                    Description = txtDescription.Text,
                    Quantity = Convert.ToDouble(txtQuantity.Text),
                    Price = Convert.ToDecimal(txtBulkPrice.Text),
                    Online = chkOnline.IsChecked.Value,
                    Active = true,
                    UniversalId = "",
                    UpdatedBy = App.CurrentUser.Username,
                    UpdatedOn = Shared.Now
                };
            }
        }

        void txtQuantity_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (IsTotal != null)
                {
                    // If the total was typed last, the total stays fixed and the unit price
                    // follows the new quantity. Otherwise the unit price stays fixed and the total
                    // follows.
                    if (IsTotal.GetValueOrDefault())
                        txtPrice.Text = (Convert.ToDecimal(txtBulkPrice.Text) / Convert.ToDecimal(txtQuantity.Text)).ToString("N2");
                    else
                        txtBulkPrice.Text = (Convert.ToDecimal(txtPrice.Text) * Convert.ToDecimal(txtQuantity.Text)).ToString("N2");
                }

                if (IsTotal != null)
                {
                    txtPrice.Text = (Convert.ToDecimal(txtBulkPrice.Text) / Convert.ToDecimal(txtQuantity.Text)).ToString("N2");
                }
            }
            catch
            {
            }
        }

        void btnGenerateCode_Click(object sender, RoutedEventArgs e)
        {
            txtCode.Text = Utils.GenerateProductCode();
        }

        void txtPrice_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // For example, a unit price of 2.50 and a quantity of 4 give a total of 10.00.
                // Input that does not parse yet falls to the empty catch and leaves the fields
                // unchanged.
                txtBulkPrice.Text = (Convert.ToDecimal(txtPrice.Text) * Convert.ToDecimal(txtQuantity.Text)).ToString("N2");
                IsTotal = false;
            }
            catch
            {
            }
        }
        void txtBulkPrice_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // For example, a total of 10 and a quantity of 4 give a unit price of 2.5.
                txtPrice.Text = (Convert.ToDecimal(txtBulkPrice.Text) / Convert.ToDecimal(txtQuantity.Text)).ToString();
                IsTotal = true;
            }
            catch
            {
            }
        }

        void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();

                if (string.IsNullOrEmpty(txtQuantity.Text))
                {
                    errors.Add("you must enter a quantity");
                }
                else if (!App.IsNumeric(txtQuantity.Text))
                {
                    errors.Add("Quantity must be numeric");
                }
                else
                {
                    var quantity = Convert.ToDouble(txtQuantity.Text);

                    if (quantity <= 0)
                    {
                        errors.Add("Quantity cannot be zero or less");
                    }

                    // Convert.ToInt32 rounds to the nearest whole number, so 2.5 becomes 2, which
                    // differs from 2.5 and is rejected.
                    if (!_allowFractions && Convert.ToInt32(quantity) != quantity)
                    {
                        errors.Add("This is a whole item product, therefore only whole numbers are allowed");
                    }
                }

                if (string.IsNullOrEmpty(txtPrice.Text))
                {
                    errors.Add("you must enter a price");
                }
                else
                {
                    if (!App.IsNumeric(txtPrice.Text))
                    {
                        errors.Add("Price must be numeric");
                    }
                    else if (Convert.ToDecimal(txtPrice.Text) < Convert.ToDecimal(txtCurrentCost.Text))
                    {
                        errors.Add($"Can't sell below cost price of {txtCurrentCost.Text} for {Heading.Text}");
                    }
                }

                if (errors.Any())
                {
                    // All messages are gathered first so the user sees every problem at once. The
                    // throw goes to the catch below, which shows them and leaves the dialog open.
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }

                // The bulk price is not checked above. If it fails to parse here, the exception
                // reaches the same alert.
                _rep.Save(Wholesale);

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
