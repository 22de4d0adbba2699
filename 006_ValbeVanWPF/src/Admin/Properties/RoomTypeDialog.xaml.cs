/*
 * Creates or edits a room type by collecting a description, a price, a list of consumable products
 * and per-profile prices, then building a RoomType and passing it to the repository's Save. The
 * two list properties keep their data in the list controls' ItemsSource. Each edit reads that
 * list, changes it and assigns it back, which re-sorts it by Description and refreshes the view.
 * Handler errors are shown through App.Alert and leave the dialog open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Admin.Products;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Admin.Properties
{
    using Hotel = ValbeVan.Repository.Hotel;
    /// <summary>
    /// Interaction logic for RoomTypeDialog.xaml
    /// </summary>
    public partial class RoomTypeDialog : ModernDialog
    {
        readonly Hotel _rep;
        readonly List<ProductView> _products;
        /// <summary>
        /// Only the update constructor sets this; for a new room type it keeps the default 0.
        /// </summary>
        readonly int _id;

        /// <summary>
        /// The setter always stores a new sorted list, so the getter returns that copy rather than
        /// the list that was passed in.
        /// </summary>
        List<RoomConsumable> Consumables
        {
            get { return (List<RoomConsumable>)lstProducts.ItemsSource; }
            set
            {
                lstProducts.ItemsSource = null;
                lstProducts.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lstProducts.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// The basic constructor never sets this, so for a new room type the getter returns null
        /// until pricing is edited.
        /// </summary>
        List<RoomTypeProfilePrice> PriceProfiles
        {
            get { return (List<RoomTypeProfilePrice>)lstPricing.ItemsSource; }
            set
            {
                lstPricing.ItemsSource = null;
                lstPricing.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lstPricing.ItemsSource).Refresh();
            }
        }
        public RoomTypeDialog(Hotel rep)
        {
            InitializeComponent();
            _rep = rep;
            _products = _rep.GetProductViews().ToList();
            // Starting with an empty list lets the add and remove handlers work on a list that is
            // never null.
            Consumables = new List<RoomConsumable>();
            // Submit replaces the default buttons and, being IsDefault, also runs when Enter is
            // pressed.
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }
        /// <summary>
        /// Chains to the basic constructor, so products and buttons are set up before the fields
        /// are filled from the room type.
        /// </summary>
        public RoomTypeDialog(Hotel rep, RoomType roomType) : this(rep)
        {
            Title = "Update Room Type";
            _id = roomType.Id;
            txtDescription.Text = roomType.Description;
            txtPrice.Text = roomType.Price.ToString();
            // Description comes from the related Product, so the list can sort and display entries
            // by name.
            Consumables = roomType.RoomConsumables.Select(x => new RoomConsumable
            {
                ProductId = x.ProductId,
                RoomTypeId = x.RoomTypeId,
                Description = x.Product.Description,
                Quantity = x.Quantity
            }).ToList();
            PriceProfiles = roomType.RoomTypeProfilePrices.Select(x => new RoomTypeProfilePrice
            {
                ProfileId = x.ProfileId,
                RoomTypeId = x.RoomTypeId,
                Description = x.PriceProfile.Description,
                Price = x.Price
            }).ToList();
        }
        private void lmNewProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new ServiceProductDialog(_products);
                dlg.ShowDialog();
                if (dlg.DialogResult ?? false)
                {
                    // temp is the same list the control shows, and assigning it back re-sorts it
                    // so the new item lands in alphabetical position.
                    var temp = Consumables;
                    temp.Add(dlg.RoomConsumable);
                    Consumables = temp;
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
                // SelectedIndex is -1 when nothing is selected; otherwise it indexes the sorted
                // list the control is bound to.
                if (lstProducts.SelectedIndex >= 0)
                {
                    var temp = Consumables;
                    temp.RemoveAt(lstProducts.SelectedIndex);
                    Consumables = temp;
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
                Consumables = new List<RoomConsumable>();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmUpdatePricing_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty list is passed when no prices have been set yet.
                var dlg = new RoomTypePricingDialog(_rep, PriceProfiles ?? new List<RoomTypeProfilePrice>());
                dlg.ShowDialog();
                if (dlg.DialogResult ?? false)
                {
                    PriceProfiles = dlg.Prices;
                }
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
                // Checks run in order and the first failure throws into the catch, so "abc"
                // reports an invalid price and "0" reports a zero price.
                if (string.IsNullOrEmpty(txtDescription.Text))
                {
                    throw new InvalidOperationException("you must enter a description");
                }
                else if (App.IsNumeric(txtPrice.Text) == false)
                {
                    throw new InvalidOperationException("you must enter a valid price");
                }
                else if (Convert.ToDecimal(txtPrice.Text) == 0)
                {
                    throw new InvalidOperationException("Price cannot be zero");
                }

                var roomType = new RoomType
                {
                    Id = _id,
                    Code = Shared.GenerateCode(),
                    Description = txtDescription.Text,
                    Price = Convert.ToDecimal(txtPrice.Text),
                    UpdatedBy = App.CurrentUser.Username,
                    UpdatedOn = Shared.Now
                };
                // The null-conditional with ?? false treats a null list the same as an empty one.
                if (Consumables?.Any() ?? false)
                {
                    roomType.RoomConsumables.AddRange(Consumables);
                }
                if (PriceProfiles?.Any() ?? false)
                {
                    roomType.RoomTypeProfilePrices.AddRange(PriceProfiles);
                }
                _rep.Save(roomType);
                // Setting DialogResult closes the dialog, which happens only when Save does not
                // throw.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
