/*
 * Asks for one preferred price and, on submit, wraps it in a PriceProfileProduct exposed as Model,
 * together with ProductId, ProfileId, the current user and the time. Nothing is saved here: the
 * caller sets both ids before showing the dialog and reads Model after a true result. Model stays
 * null when the dialog is cancelled.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class ProfileProductPriceDialog : ModernDialog
    {
        public ProfileProductPriceDialog()
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;

        }

        /// <summary>
        /// Copied into Model as given; it stays 0 when the caller never sets it.
        /// </summary>
        public int ProductId { get; set; }

        public int ProfileId { get; set; }

        public PriceProfileProduct Model { get; private set; }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                decimal price;
                // Zero is accepted as a price; negatives and text are refused and keep the dialog
                // open.
                if (!decimal.TryParse(txtPrice.Text, out price) || price < 0)
                    throw new InvalidOperationException("Please enter a valid price");
                Model = new PriceProfileProduct
                {
                    ProductId = ProductId,
                    ProfileId = ProfileId,
                    PreferredPrice = price,
                    UpdatedBy = App.CurrentUser.Username,
                    UpdatedOn = Shared.Now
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
