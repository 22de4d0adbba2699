/*
 * Creates or edits a brand. The one-argument constructor starts blank, and the two-argument one
 * chains to it and fills the fields from a brand view. Submit validates the input and saves a
 * Brand with the current user and time through the products repository. The dialog closes only if
 * the save succeeds.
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
    public partial class BrandDialog : ModernDialog
    {
        public BrandDialog(Repository.Products rep)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _rep = rep;
            // Both lists must be bound here, because the edit constructor runs after this one and
            // searches them for the brand's category and manufacturer.
            cmbCategories.ItemsSource = rep.GetCategoriesAsListItems();
            cmbManufacturers.ItemsSource = rep.GetManufacturersAsListItems();
        }

        private readonly Repository.Products _rep;
        /// <summary>
        /// Stays 0 for a new brand and holds the edited brand's id otherwise; it is passed as
        /// Brand.Id on save.
        /// </summary>
        private readonly int _id;

        public BrandDialog(Repository.Products rep, BrandView brand) : this(rep)
        {
            _id = brand.Id;
            txtCode.Text = brand.Code;
            txtDescription.Text = brand.Description;
            // If no item matches the id, the combo stays unselected and Submit will insist on a
            // choice.
            cmbCategories.SelectedItem = ((List<ListItem>)cmbCategories.ItemsSource).FirstOrDefault(x => x.Id == brand.CategoryId);
            cmbManufacturers.SelectedItem = ((List<ListItem>)cmbManufacturers.ItemsSource).FirstOrDefault(x => x.Id == brand.ManufacturerId);
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The code may be blank, but the description, category and manufacturer are
                // required.
                if (string.IsNullOrWhiteSpace(txtDescription.Text))
                    throw new InvalidOperationException("Please enter the description");
                if (cmbCategories.SelectedIndex < 0 || cmbManufacturers.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select the category and the manufacturer");
                // Code and description are trimmed before saving. An exception from Save is shown
                // as an alert and the dialog stays open.
                _rep.Save(new Brand
                {
                    Id = _id,
                    Code = txtCode.Text.Trim(),
                    Description = txtDescription.Text.Trim(),
                    CategoryId = ((ListItem)cmbCategories.SelectedItem).Id,
                    ManufacturerId = ((ListItem)cmbManufacturers.SelectedItem).Id,
                    UpdatedBy = App.CurrentUser.Username,
                    UpdatedOn = Shared.Now
                });
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
