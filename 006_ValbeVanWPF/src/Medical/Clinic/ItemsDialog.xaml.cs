/*
 * Lets the user pick a store retail item for a consultation, set its price and quantity, and
 * confirm it. The constructor loads the store's retail items for the patient's customer price
 * profile once into _salesItems. Searching and clearing re-filter that cached list and rebind it
 * through Products, which sorts by description. Selecting an item fills in its price and shows its
 * stock. Submit validates the input and closes with a true result, after which the caller reads
 * ConsultationItem.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Medical.Clinic
{
    public partial class ItemsDialog : ModernDialog
    {
        public ValbeVan.Repository.Stocks _rep;
        private Consultation _consultation;
        private List<StoreSalesItem> _salesItems;
        public ItemsDialog(ValbeVan.Repository.Stocks rep, Consultation consultation)
        {
            InitializeComponent();

            _rep = rep;
            _consultation = consultation;

            //load store items
            _salesItems = _rep.GetRetailItems(App.AppSettings.Store.Id, false, consultation.Patient.Customer.PriceProfileId.GetValueOrDefault(), false, App.CurrentUser.HasRole(ValbeVan.Common.Enums.Roles.Administrator), new int[0]);
            // The initial view shows only the first 1000 loaded items; a text search in Filter
            // scans the whole cached list without this cap.
            Products = _salesItems.Take(1000).ToList();

            //adjust screen for price profile
            txStore.Text = App.AppSettings.Store.Name;
            // A customer with no price profile gets the caption "Retail Price".
            txPrice.Text = (consultation.Patient.Customer.PriceProfile?.Description ?? "Retail Price").ToUpper();

            // Submit is the default button, so Enter triggers it; CancelButton comes from
            // ModernDialog.
            this.Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            this.Buttons.First().Click += Submit_Click;
        }


        #region "PROPERTIES"
        List<StoreSalesItem> Products
        {
            set
            {
                // Nulling ItemsSource first makes the list drop its old binding before the new
                // sorted copy is assigned.
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => 
                x.Description).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        StoreSalesItem SelectedProduct
        {
            get
            {
                return (StoreSalesItem)lst.SelectedItem;
            }
        }
        #endregion

        #region "METHODS"
        /// <summary>
        /// This is built fresh on every read from the current selection and text boxes. With no
        /// selection, SelectedProduct is null and this throws. Non-numeric price text also makes
        /// Convert.ToDecimal throw. Submit_Click sets DialogResult only after checking both, so
        /// reading this after a true result avoids those cases.
        /// </summary>
        public ConsultationItem ConsultationItem
        {
            get
            {
                return new ConsultationItem
                {
                    ConsultationId = _consultation.Id,
                    ItemId = SelectedProduct.Id,
                    Price = Convert.ToDecimal(txtPrice.Text),
                    TypeId = SelectedProduct.TypeId,
                    Quantity = txtQuantity.Quantity
                };
            }
        }

        #endregion

        #region "FUNCTIONS"
        private void this_KeyUp(object sender, KeyEventArgs e)
        {
            // The key name is lowercased before the lookup, e.g. Key.F3 becomes "f3".
            if (ValbeVan.Common.Desktop.Utilities.Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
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
                    // This is a case-insensitive substring match on Tags, so "pan" matches the tag
                    // "Panadol". Any exception here is shown to the user instead of propagating.
                    Products = _salesItems.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
                }
                else
                {
                    Products = _salesItems.Take(1000).ToList();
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
            txtQ.Focus();
            // The text is emptied before filtering, so Filter takes the capped 1000-item branch.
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
                var errors = new List<string>();

                // Failures are collected rather than reported one at a time, so the user sees
                // every problem in a single alert.
                if (lst.SelectedIndex < 0) errors.Add("Please select a product from the list");
                if (txtQuantity.Quantity <= 0) errors.Add("Please enter product quantity");
                if (!App.IsNumeric(txtPrice.Text)) errors.Add("Price must be numeric");

                //ensure that if the item is NOT marked as fractions, then whole numbers are used
                var quantity = txtQuantity.Quantity;
                if (quantity <= 0)
                {
                    errors.Add("Quantity cannot be zero or less");
                }
                else if (SelectedProduct != null && SelectedProduct.AllowFractions == false)
                {
                    // Convert.ToInt32 rounds, so a quantity of 2.5 becomes 2, differs from the
                    // original, and is rejected. A quantity of 3.0 passes.
                    if (Convert.ToInt32(quantity) != quantity)
                    {
                        errors.Add("This is a whole item product, therefore only whole numbers are allowed for quantity");
                    }
                }

                if (errors.Count > 0)
                {
                    // The joined messages are caught below and shown by App.Alert, and the dialog
                    // stays open.
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }

                // Setting DialogResult closes the modal dialog.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void lst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The label is reset first so the stock count is not appended again on each
                // selection change.
                lbQuantity.Content = "Quantity";

                if (lst.SelectedIndex >=0)
                {
                    var item = SelectedProduct;
                    // "N2" gives two decimals with culture group separators, e.g. 1234.5 becomes
                    // "1,234.50".
                    txtPrice.Text = item.Price.ToString("N2");
                    // This shows the item's stock next to the label, e.g. "Quantity (12)".
                    lbQuantity.Content = $"{lbQuantity.Content} ({item.Quantity})";
                } else
                {
                    txtPrice.Text = "0";
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        #endregion
    }
}
