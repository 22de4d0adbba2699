/*
 * Lets the user create or edit a service: the caller may assign Service, which fills the text
 * boxes, the department combo and the list of component products. The user edits those fields and
 * adds or removes products through ServiceProductDialog. Submit validates the fields, builds a
 * Service from the controls, saves it through the repository passed to the constructor, and sets
 * DialogResult to true only when the save succeeds. The product list lives in
 * lstProducts.ItemsSource, and every change goes through the ServiceProducts setter, which
 * re-sorts it. Departments are loaded in the constructor, so the combo is filled before Service
 * can be assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Entities;
using UtilsCommon = ValbeVan.Common.Utils;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class ServiceDialog
    {
        private readonly ValbeVan.Repository.Products _rep;
        /// <summary>
        /// Copied from an assigned Service and written back into the built one; it stays at the int
        /// default of 0 when Service is never set.
        /// </summary>
        private int _serviceId;

        /// <summary>
        /// Product views are loaded once per dialog and handed to every ServiceProductDialog opened
        /// from it.
        /// </summary>
        private readonly List<ValbeVan.Data.ProductView> _products;

        public ServiceDialog(ValbeVan.Repository.Products rep)
        {
            _rep = rep;
            InitializeComponent();
            _products = _rep.GetProductViews();
            ServiceProducts = new List<ServiceProduct>();
            cmbDepartment.ItemsSource = _rep.GetDepartments();

            // The component-product section is shown only when the config flag
            // EnableServiceProduct is on.
            cvProducts.Visibility = App.Config.EnableServiceProduct ? Visibility.Visible : Visibility.Collapsed;
                
            // Replaces the dialog buttons with a Submit button marked IsDefault, plus the standard
            // cancel button, and wires Submit_Click to the first of them.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private List<ServiceProduct> ServiceProducts
        {
            get
            {
                // The cast holds because the setter always stores a List built by ToList. Callers
                // mutate the returned list and then assign it back so that it is re-sorted.
                return (List<ServiceProduct>)lstProducts.ItemsSource;
            }
            set
            {
                lstProducts.ItemsSource = null;

                // A fresh list sorted by description is stored, so a newly added item appears in
                // description order rather than at the end.
                lstProducts.ItemsSource = value.OrderBy(x => x.Description).ToList();
                System.Windows.Data.CollectionViewSource.GetDefaultView(lstProducts.ItemsSource).Refresh();
            }
        }

        public Service Service
        {
            private get
            {
                // A new Service is built from the controls on every read. Convert.ToDecimal throws
                // on non-numeric text, and a null SelectedItem throws, so this is read only after
                // Submit_Click has validated the fields.
                var dto = new Service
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
                    UniversalId = string.Empty
                };

                // Products are attached only when the list has any; otherwise dto.ServiceProducts
                // is left as the constructor created it.
                if (ServiceProducts.Count() > 0)
                {
                    dto.ServiceProducts.AddRange(ServiceProducts);
                }
                return dto;
            }
            set
            {
                _serviceId = value.ServiceId;
                txtCode.Text = value.Code;
                txtDescription.Text = value.Description;
                // "N2" gives two decimals with group separators, for example 1234.5 becomes
                // "1,234.50" under an English culture.
                txtCost.Text = value.Cost.ToString("N2");
                txtPrice.Text = value.Price.ToString("N2");
                // First throws if the service's department is not in the combo's list.
                cmbDepartment.SelectedItem = ((IEnumerable<Department>)cmbDepartment.ItemsSource).First(x => x.DepartmentId == value.DepartmentId);
                // Each item is rebuilt as a fresh ServiceProduct, taking Description from the
                // Product navigation, so every item must have Product loaded.
                ServiceProducts = value.ServiceProducts.Select(x => new ServiceProduct
                {
                    ProductId = x.ProductId,
                    ServiceId = x.ServiceId,
                    Description = x.Product.Description,
                    Quantity = x.Quantity
                }).ToList();
                // Cost becomes read-only whenever the service has component products.
                txtCost.IsReadOnly = value.ServiceProducts.Count() > 0;

                // This overwrites any Title set earlier. In Services.lmEdit_Click the initializer
                // sets Title before Service, so "Update Service" is the title shown.
                Title = "Update Service";
            }
        }

        private void btnGenerateCode_Click(object sender, RoutedEventArgs e)
        {
            txtCode.Text = UtilsCommon.GenerateServiceCode();
        }

        private void ModernDialog_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter is marked handled while the code box has focus, so the keystroke goes no
            // further along the event route.
            if (e.Key.ToString().ToLower() == "return" && txtCode.IsFocused)
            {
                e.Handled = true;
                return;
            }
        }

        private void lmNewProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new ServiceProductDialog(_products);
                diag.ShowDialog();

                // GetValueOrDefault treats a null result, such as a dialog closed without
                // submitting, as a cancel.
                if (diag.DialogResult.GetValueOrDefault())
                {
                    // The same list instance is changed and then reassigned through the setter,
                    // which re-sorts it and refreshes the view.
                    var lst = ServiceProducts;
                    lst.Add(diag.ServiceProduct);
                    ServiceProducts = lst;
                }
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
                if (lstProducts.SelectedIndex >= 0)
                {
                    var lst = ServiceProducts;
                    // SelectedIndex refers to the sorted list that ItemsSource holds, which is the
                    // same instance returned by the getter, so the index removes the row the user
                    // selected.
                    lst.RemoveAt(lstProducts.SelectedIndex);
                    ServiceProducts = lst;
                }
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
                ServiceProducts = new List<ServiceProduct>();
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
                var err = new List<string>();

                // The trimmed values are written back to the boxes, so the user sees exactly what
                // gets checked and saved.
                txtCode.Text = txtCode.Text.Trim();
                txtDescription.Text = txtDescription.Text.Trim();
                txtCost.Text = txtCost.Text.Trim();
                txtPrice.Text = txtPrice.Text.Trim();

                if (string.IsNullOrEmpty(txtCode.Text.Trim()))
                {
                    err.Add("you must enter a code");
                }

                if (string.IsNullOrEmpty(txtDescription.Text.Trim()))
                {
                    err.Add("please describe the service");
                }
                
                if (cmbDepartment.SelectedIndex < 0)
                {
                    err.Add("Please select a department from the list");
                }

                // Cost is optional: empty or non-numeric text is silently replaced with "0" rather
                // than reported as an error.
                if (!App.IsNumeric(txtCost.Text.Trim()))
                {
                    txtCost.Text = "0";
                }

                // The price checks are chained, so only the first failure is reported. The order
                // is empty, then non-numeric, then zero or less; for example "-5" passes the first
                // two and fails the third.
                if (string.IsNullOrEmpty(txtPrice.Text.Trim()))
                {
                    err.Add("Please enter the price of this service");
                }
                else if (!App.IsNumeric(txtPrice.Text.Trim()))
                {
                    err.Add("Price must be numeric");
                }
                else if (Convert.ToDecimal(txtPrice.Text.Trim()) <= 0)
                {
                    err.Add("Price cannot be zero or less");
                }

                if (err.Any())
                {
                    // All messages are joined one per line and thrown; the catch shows them in a
                    // single alert and the dialog stays open.
                    throw new InvalidOperationException(string.Join(Environment.NewLine, err));
                }

                // The Service getter builds the entity here. If Save throws, DialogResult is never
                // set and the message is alerted.
                _rep.Save(Service);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
