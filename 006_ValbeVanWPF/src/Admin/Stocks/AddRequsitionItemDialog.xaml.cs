/*
 * Modal dialog that asks for a requisition quantity for one product, which the caller sets through
 * ProductId and ProductDescription before showing it. Submit closes it with a true result only
 * when the quantity is valid and positive, and the caller then reads Model for the new order line.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for AddRequsitionItemDialog.xaml
    /// </summary>
    public partial class AddRequsitionItemDialog : ModernDialog
    {
        readonly Repository.Products rep = new Repository.Products();
        #region Models
        public int ProductId { get; set; }
        public string ProductDescription { get; set; }
        #endregion
        public AddRequsitionItemDialog()
        {
            InitializeComponent();
            // Replaces the dialog's buttons with a default Submit button, which Enter triggers,
            // followed by the stock Cancel button; the handler is attached to the first entry, so
            // Submit must stay first.
            Buttons = new Button[] { new Button() { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public OrderItem Model
        {
            get
            {
                try
                {
                    return new OrderItem()
                    {
                        ProductId = this.ProductId,
                        ProductDescription = this.ProductDescription,

                        Quantity = txtQuantity.Quantity
                    };
                }
                catch (Exception)
                {
                    // Any failure while building the line gives null instead of an exception.
                    return null;
                }
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (!txtQuantity.IsValid)
                {
                    errors.Add("Please enter a valid product quantity");
                }
                else if (txtQuantity.Quantity <= 0)
                {
                    errors.Add("Quantity cannot be zero or less");
                }
                if (errors.Count != 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }
                // Reached only with no errors; setting the result closes the dialog, while on
                // failure the alert shows and the dialog stays open.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
