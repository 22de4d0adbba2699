/*
 * Links a store product to an entry in the global product list. The dialog shows the global
 * products and filters them by description or code as the user types. On submit it reloads the
 * full product by id, sets its ValbeVanId to the chosen entry's Id and saves it with the current
 * user and time. Nothing is saved until a row is selected.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Data;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class ProductLinkDialog : ModernDialog
    {
        public ProductLinkDialog(Repository.Products rep, ProductView product)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _rep = rep;
            _product = product;
            txProduct.Text = product.Description;
            // The full list is kept so every filter starts from all global products, not from the
            // previous result.
            _globals = Shared.GetGlobalProducts();
            lst.ItemsSource = _globals;
        }

        private readonly Repository.Products _rep;
        private readonly ProductView _product;
        private readonly List<ValbeVanGlobalProductView> _globals;

        private void txtQ_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var q = txtQ.Text.ToLower();
            // A null description or code counts as empty, so such fields never match a non-empty
            // search text.
            lst.ItemsSource = _globals.Where(x => (x.Description ?? "").ToLower().Contains(q) || (x.Code ?? "").ToLower().Contains(q)).ToList();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var global = lst.SelectedItem as ValbeVanGlobalProductView;
                if (global == null)
                    throw new InvalidOperationException("Please select the universal product to link");
                // The product is reloaded from the repository rather than built from the
                // ProductView, so the save carries all of its stored fields.
                var model = _rep.GetProduct(_product.ProductId);
                // Products.Save deletes the stored locations and tags before it adds the model's: hand it what the product holds now.
                model.ProductLocations.Assign(model.ProductLocations.Select(x => new ProductLocation { LocationId = x.LocationId }).ToList());
                model.ProductTags.Assign(model.ProductTags.Select(x => new ProductTag { TagItemId = x.TagItemId }).ToList());
                model.ValbeVanId = global.Id;
                model.UpdatedBy = App.CurrentUser.Username;
                model.UpdatedOn = Shared.Now;
                _rep.Save(model);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
