/*
 * Lets the user pick a product and a quantity. It lists the given product views sorted by
 * description and narrows them as the user types in txtQ, matching each product's Tags. Submit
 * requires a selected product and a positive quantity, which must be whole for products that do
 * not allow fractions. Once DialogResult is true, the caller reads whichever of ServiceProduct,
 * RoomConsumable or FormularProduct it needs; each wraps the selected product and the quantity. F3
 * and the clear button both reset the search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Tools = ValbeVan.Common.Desktop.Utilities.Tools;
using System.Windows.Input;
using ValbeVan.Data;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class ServiceProductDialog
    {
        private readonly List<ProductView> _products;

        public ServiceProductDialog(IEnumerable<ProductView> products)
        {
            InitializeComponent();
            // This copy is the unfiltered source. Filter always starts from it, so successive
            // searches never narrow an already filtered list.
            _products = products.ToList();
            Products = _products;
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private List<ProductView> Products
        {
            set
            {
                // Products has only a setter; each assignment binds a fresh copy sorted by
                // description.
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private ProductView SelectedProduct
        {
            get
            {
                return lst.SelectedItem as ProductView;
            }
        }

        /// <summary>
        /// These getters dereference SelectedProduct, so they throw NullReferenceException when
        /// nothing is selected. They are meant to be read after Submit_Click has succeeded.
        /// </summary>
        public Entities.ServiceProduct ServiceProduct
        {
            get
            {
                return new Entities.ServiceProduct
                {
                    ProductId = SelectedProduct.ProductId,
                    Description = SelectedProduct.Description,
                    Quantity = txtQuantity.Quantity
                };
            }
        }

        public Entities.RoomConsumable RoomConsumable
        {
            get
            {
                return new Entities.RoomConsumable
                {
                    ProductId = SelectedProduct.ProductId,
                    Description = SelectedProduct.Description,
                    Quantity = txtQuantity.Quantity
                };
            }
        }

        /// <summary>
        /// Same shape as the other two, except the product's id goes into MaterialId.
        /// </summary>
        public Entities.ProductFormulaMaterial FormularProduct
        {
            get
            {
                return new Entities.ProductFormulaMaterial
                {
                    MaterialId = SelectedProduct.ProductId,
                    Description = SelectedProduct.Description,
                    Quantity = txtQuantity.Quantity
                };
            }
        }

        private void this_KeyUp(object sender, KeyEventArgs e)
        {
            // The lowercased key name is checked against Tools.FNKeys, but the original-case name
            // is passed on; CatchFNKeys lowercases it again before comparing.
            if(Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
            {
                CatchFNKeys(e.Key.ToString());
            }
        }

        private void Filter()
        {
            try
            {
                if (!string.IsNullOrEmpty(txtQ.Text))
                {
                    // The match is a case-insensitive substring test on Tags, so "oil" matches
                    // tags "Engine Oil 5L". A product with null Tags throws, and the catch shows
                    // that as an alert.
                    Products = _products.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
                }
                else
                {
                    Products = _products;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            Filter();
        }

        public void ClearSearch()
        {
            // The box is focused first so the user can type again straight away; clearing and then
            // filtering restores the full list.
            txtQ.Focus();
            txtQ.Text = string.Empty;
            Filter();
        }

        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            ClearSearch();
        }

        private void CatchFNKeys(string key)
        {
            if (key.ToLower() == "f3")
            {
                ClearSearch();
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var err = new List<string>();

                if (lst.SelectedIndex < 0)
                {
                    err.Add("Please select a product from the list");
                }
                // Quantity is read only when IsValid is true, so a malformed entry yields a single
                // message.
                if (!txtQuantity.IsValid)
                {
                    err.Add("Please enter product quantity");
                }
                else
                {
                    double q = txtQuantity.Quantity;
                    if (q <= 0)
                    {
                        err.Add("Quantity cannot be zero or less");
                    }
                    // Convert.ToInt32 rounds, so a fractional value never equals its rounded form:
                    // 2.5 becomes 2 and is rejected, while 3.0 becomes 3 and passes. The null
                    // check skips this test when no product is selected, since that error is
                    // already listed.
                    if (SelectedProduct != null && (!SelectedProduct.AllowFractions) && (Convert.ToInt32(q) != q))
                    {
                        err.Add("This is a whole item product, therefore only whole numbers are allowed for quantity");
                    }
                }

                if (err.Count > 0)
                {
                    // The messages are shown together in one alert, and the dialog stays open for
                    // correction.
                    throw new InvalidOperationException(string.Join(Environment.NewLine, err));
                }

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
