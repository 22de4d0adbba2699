/*
 * Edits a product in a modal dialog. The first constructor loads the category, manufacturer and
 * brand choices and starts from a new active product. The second constructor chains to the first,
 * swaps in an existing product and fills every field from it. SetBrand lets a caller preselect a
 * brand together with its category and manufacturer. Submit_Click checks the inputs, copies them
 * onto the model, stamps the user and time, saves through the repository passed in and closes with
 * DialogResult true; any failure leaves the dialog open with an alert.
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
    public partial class ProductDialog : ModernDialog
    {
        public ProductDialog(Repository.Products rep)
        {
            InitializeComponent();
            // The Submit button replaces the dialog's default buttons; IsDefault lets Enter
            // trigger it, and Cancel closes without any save.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _rep = rep;
            // A new product starts active with an empty UniversalId; the editing constructor
            // replaces this object, which a readonly field allows because each constructor may
            // assign it.
            _model = new Product { Active = true, UniversalId = "" };
            Title = "New Product";
            // The constructors and SetBrand later cast these sources to List<ListItem>, so these
            // calls must return that type.
            cmbCategories.ItemsSource = rep.GetCategoriesAsListItems();
            cmbManufacturers.ItemsSource = rep.GetManufacturersAsListItems();
            cmbBrands.ItemsSource = rep.GetBrandsAsListItems();
        }

        private readonly Repository.Products _rep;
        private readonly Product _model;

        public ProductDialog(Repository.Products rep, Product product) : this(rep)
        {
            // Submit writes onto this same object, so the caller's product holds the edited values
            // even if the save then throws.
            _model = product;
            // Products.Save deletes the stored locations and tags before it adds the model's: hand it what the product holds now.
            product.ProductLocations.Assign(product.ProductLocations.Select(x => new ProductLocation { LocationId = x.LocationId }).ToList());
            // Tags are rebuilt the same way: new ProductTag objects holding only TagItemId replace
            // the loaded ones, as the locations did with LocationId.
            product.ProductTags.Assign(product.ProductTags.Select(x => new ProductTag { TagItemId = x.TagItemId }).ToList());
            Title = "Edit Product";
            txtCode.Text = product.Code;
            txtDescription.Text = product.Description;
            txtGenericName.Text = product.GenericName;
            txtUnit.Text = product.Unit;
            // N2 shows two decimals with group separators, e.g. 1234.5 as 1,234.50 in an en-US
            // culture; decimal.TryParse in Submit accepts those separators back.
            txtPrice.Text = product.Price.ToString("N2");
            txtReorderLevel.Text = product.ReorderLevel.ToString();
            txtOrderQuantity.Text = product.OrderQuantity.ToString();
            chkAllowFractions.IsChecked = product.AllowFractions;
            chkTaxable.IsChecked = product.Taxable;
            // FirstOrDefault leaves a combo empty when no item has the stored id; Submit then
            // rejects an empty category or manufacturer.
            cmbCategories.SelectedItem = ((List<ListItem>)cmbCategories.ItemsSource).FirstOrDefault(x => x.Id == product.CategoryId);
            cmbManufacturers.SelectedItem = ((List<ListItem>)cmbManufacturers.ItemsSource).FirstOrDefault(x => x.Id == product.ManufacturerId);
            cmbBrands.SelectedItem = ((List<ListItem>)cmbBrands.ItemsSource).FirstOrDefault(x => x.Id == product.BrandId);
        }

        public string Description => txtDescription.Text.Trim();

        /// <summary>
        /// Moves category and manufacturer to the brand's own, so a caller cannot pair a brand with
        /// another category; an id without a match clears that combo.
        /// </summary>
        public void SetBrand(BrandView brand)
        {
            cmbBrands.SelectedItem = ((List<ListItem>)cmbBrands.ItemsSource).FirstOrDefault(x => x.Id == brand.Id);
            cmbCategories.SelectedItem = ((List<ListItem>)cmbCategories.ItemsSource).FirstOrDefault(x => x.Id == brand.CategoryId);
            cmbManufacturers.SelectedItem = ((List<ListItem>)cmbManufacturers.ItemsSource).FirstOrDefault(x => x.Id == brand.ManufacturerId);
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                decimal price;
                int reorderLevel, orderQuantity;
                if (string.IsNullOrWhiteSpace(txtDescription.Text))
                    throw new InvalidOperationException("Please enter the description");
                // Brand is optional; an empty brand combo saves as a null BrandId.
                if (cmbCategories.SelectedIndex < 0 || cmbManufacturers.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select the category and the manufacturer");
                // Zero is accepted as a price; negative values and text are refused.
                if (!decimal.TryParse(txtPrice.Text, out price) || price < 0)
                    throw new InvalidOperationException("Please enter a valid price");
                if (!int.TryParse(txtReorderLevel.Text, out reorderLevel) || !int.TryParse(txtOrderQuantity.Text, out orderQuantity))
                    throw new InvalidOperationException("Please enter whole numbers for the reorder level and order quantity");
                _model.Code = txtCode.Text.Trim();
                _model.Description = Description;
                _model.GenericName = txtGenericName.Text.Trim();
                _model.Unit = txtUnit.Text.Trim();
                _model.CategoryId = ((ListItem)cmbCategories.SelectedItem).Id;
                _model.ManufacturerId = ((ListItem)cmbManufacturers.SelectedItem).Id;
                _model.BrandId = (cmbBrands.SelectedItem as ListItem)?.Id;
                _model.Price = price;
                _model.ReorderLevel = reorderLevel;
                _model.OrderQuantity = orderQuantity;
                _model.AllowFractions = chkAllowFractions.IsChecked == true;
                _model.Taxable = chkTaxable.IsChecked == true;
                // UpdatedBy and UpdatedOn are stamped on every save, whether the product is new or
                // edited.
                _model.UpdatedBy = App.CurrentUser.Username;
                _model.UpdatedOn = Shared.Now;
                _rep.Save(_model);
                // This line runs only if Save returned without throwing; setting DialogResult
                // closes the dialog and makes ShowDialog return true.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
