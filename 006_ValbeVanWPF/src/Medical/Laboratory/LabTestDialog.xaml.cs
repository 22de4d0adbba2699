/*
 * Creates or edits one laboratory service: its code, description, department, cost, price and an
 * optional list of attached products. A caller loads an existing record by assigning Service;
 * reading Service builds a fresh Service object from the current fields. Submit_Click validates
 * the fields and then hands that object to the product repository's Save. The product list is held
 * only in lstProducts.ItemsSource, so the Products property is both storage and display. The add
 * and remove handlers read that list, change it and assign it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Admin.Products;
using Utils = ValbeVan.Common.Utils;

namespace ValbeVan.WPF.Medical.Laboratory
{
    using Products = ValbeVan.Repository.Products;
    /// <summary>
    /// Interaction logic for LabTestDialog.xaml
    /// </summary>
    public partial class LabTestDialog
    {
        private readonly Products _productRep;
        /// <summary>
        /// Carried from the Service setter into the getter. It stays 0 when no existing service was
        /// assigned, which is how a new test is built.
        /// </summary>
        private int _serviceId;

        public LabTestDialog(Products productRep)
        {
            _productRep = productRep;
            InitializeComponent();
            // Seeding an empty list keeps ItemsSource non-null, so the Products getter and the add
            // handler always have a list to cast and extend.
            Products = new List<ServiceProduct>();
            cmbDepartment.ItemsSource = _productRep.GetDepartments();
            // Hiding the section does not clear Products, so a loaded service keeps its products
            // in the object that gets saved.
            cvProducts.Visibility = App.Config.EnableServiceProduct ? Visibility.Visible : Visibility.Collapsed;
            Buttons = new[] {new Button {Content = "Submit", IsDefault = true}, CancelButton};
            Buttons.First().Click += Submit_Click;
        }

        public Service Service
        {
            // Read only by Submit_Click after validation. Convert.ToDecimal relies on the price
            // having passed the numeric checks and on a non-numeric cost having been replaced with
            // "0". The department cast needs a selection.
            private get
            {
                var service = new Service
                {
                    ServiceId = _serviceId,
                    Code = txtCode.Text.Trim(),
                    Description = txtDescription.Text.Trim(),
                    DepartmentId = ((Department)cmbDepartment.SelectedItem).DepartmentId,
                    Cost = Convert.ToDecimal(txtCost.Text.Trim()),
                    Price = Convert.ToDecimal(txtPrice.Text.Trim()),
                    Active = true,
                    UpdatedBy = App.CurrentUser.Username,
                    UpdatedOn = Shared.Now,
                    UniversalId = string.Empty,
                };

                // Products are appended only when the list has entries.
                if (Products.Count() > 0)
                {
                    service.ServiceProducts.AddRange(Products);
                }

                service.LabTest = new Entities.LabTest {};
                return service;
            }

            // Cost and price are shown with N2, for example 1500 as "1,500.00". Convert.ToDecimal
            // in the getter accepts the group separator, so an unchanged value reads back as 1500.
            set
            {
                _serviceId = value.ServiceId;
                txtCode.Text = value.Code;
                txtDescription.Text = value.Description;
                txtCost.Text = value.Cost.ToString("N2");
                txtPrice.Text = value.Price.ToString("N2");
                // First throws InvalidOperationException if the service's department is not among
                // those loaded in the constructor. That is why the constructor must run before
                // this setter.
                cmbDepartment.SelectedItem = ((IEnumerable<Department>) cmbDepartment.ItemsSource).First(x => x.DepartmentId == value.DepartmentId);
                // Each product is copied into a new ServiceProduct, taking Description from
                // x.Product, so every source entry needs its Product loaded.
                Products = value.ServiceProducts.Select(x => new ServiceProduct
                {
                    ProductId = x.ProductId,
                    ServiceId = x.ServiceId,
                    Description = x.Product.Description,
                    Quantity = x.Quantity,
                }).ToList();
                // Cost becomes read-only only when the loaded service already has products. Adding
                // products later in the dialog does not change it.
                txtCost.IsReadOnly = value.ServiceProducts.Count() > 0;
                Title = @"Update Lab Test";
            }
        }

        private List<ServiceProduct> Products
        {
            get
            {
                return (List<ServiceProduct>)lstProducts.ItemsSource;
            }
            set
            {
                lstProducts.ItemsSource = null;
                // A new list sorted by description is bound each time, so the rows on screen are
                // in the same order as the list the getter returns.
                lstProducts.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lstProducts.ItemsSource).Refresh();
            }
        }

        private void btnGenerateCode_Click(object sender, RoutedEventArgs e)
        {
            txtCode.Text = Utils.GenerateServiceCode();
        }

        private void ModernDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.ToString().ToLower() == "return")
            {
                // Enter is marked handled only while the code box has focus.
                if(txtCode.IsFocused) e.Handled = true;
            }
        }
       
        private void lmNewProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new ServiceProductDialog(_productRep.GetProductViews());
                dialog.ShowDialog();
                if (!dialog.DialogResult.GetValueOrDefault()) return;
                // The getter returns the bound list itself. Assigning it back re-sorts and rebinds
                // it. No duplicate check is made, so adding the same product twice gives two
                // entries.
                var list = Products;
                list.Add(dialog.ServiceProduct);
                Products = list;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRemoveProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstProducts.SelectedIndex < 0) return;
                var list = Products;
                // SelectedIndex matches the list position because the bound list is exactly the
                // sorted list the getter returns.
                list.RemoveAt(lstProducts.SelectedIndex);
                Products = list;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRemoveAllProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Products = new List<ServiceProduct>();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (string.IsNullOrEmpty(txtCode.Text.Trim())) errors.Add("you must enter a code");
                if (string.IsNullOrEmpty(txtDescription.Text.Trim())) errors.Add("please describe the service");
                if (cmbDepartment.SelectedIndex < 0) errors.Add("Please select a department from the list");
                // A missing or non-numeric cost is silently replaced with 0, while the price must
                // be present, numeric and above zero. For example, "0.00" is rejected.
                if (!App.IsNumeric(txtCost.Text.Trim())) txtCost.Text = @"0";
                if (string.IsNullOrEmpty(txtPrice.Text.Trim()))
                {
                    errors.Add("Please enter the price of this service");
                }
                else if (!App.IsNumeric(txtPrice.Text.Trim()))
                {
                    errors.Add("Price must be numeric");
                }
                else if (Convert.ToDecimal(txtPrice.Text.Trim()) <= 0)
                {
                    errors.Add("Price cannot be zero or less");
                }

                // All problems are collected first and shown together in one alert, one per line.
                if (errors.Any()) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                _productRep.Save(Service);
                // DialogResult is set only after Save returns. Any failure, including one while
                // building Service, keeps the dialog open.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
