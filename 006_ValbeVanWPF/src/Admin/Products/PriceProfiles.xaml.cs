/*
 * User control with two linked lists: price profiles, and the products priced under the selected
 * profile. On load it asks the repository to clean up profiles, then loads them; selecting a
 * profile fetches it again by id to fill the product list, the heading and the Add Products
 * button. _profiles and _products hold the unfiltered data the two search boxes filter from, while
 * the Profiles and Products setters sort by description and rebind. Profile changes reload
 * everything through RefreshPriceProfiles, which also runs Shared.InsertProfilePrices on a
 * background task; product changes reload only the selected profile's items.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>Interaction logic for PriceProfile.xaml</summary>
    public partial class PriceProfiles : UserControl
    {
        /// <summary>
        /// Full loaded sets; the search boxes filter these rather than the bound lists.
        /// </summary>
        public IEnumerable<PriceProfile> _profiles;
        public IEnumerable<PriceProfileItem> _products;
        private readonly Repository.Products _rep = new Repository.Products();
        public PriceProfiles()
        {
            InitializeComponent();
        }

        #region local properties

        protected List<PriceProfile> Profiles
        {
            get { return (List<PriceProfile>)lstPriceProfiles.ItemsSource; }
            set
            {
                // Clearing ItemsSource drops the old selection, so selecting index 0 afterwards
                // raises SelectionChanged again and reloads that profile's products even when the
                // first row was already selected.
                lstPriceProfiles.ItemsSource = null;
                lstPriceProfiles.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lstPriceProfiles.ItemsSource).Refresh();

                lstPriceProfiles.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The selected profile, or null when nothing is selected.
        /// </summary>
        protected PriceProfile PriceProfile
        {
            get { return (PriceProfile)lstPriceProfiles.SelectedItem; }
        }

        /// <summary>
        /// Set-only; readers use _products for the unfiltered items.
        /// </summary>
        protected List<PriceProfileItem> Products
        {
            set
            {
                lstProducts.ItemsSource = null;
                lstProducts.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lstProducts.ItemsSource).Refresh();
            }
        }

        #endregion

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs before the first load so the list shows profiles as they stand after the
                // repository's cleanup.
                _rep.CleanUpProfiles();
                RefreshPriceProfiles();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

		#region filter products

		private void txtQ_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				// Setting Profiles reselects the first match, which reloads the product list.
				// Exceptions, such as _profiles still being null after a failed load, are
				// swallowed.
				Profiles = _profiles.Where(x => x.Description.ToLower().Contains(txtQ.Text.ToLower())).ToList();
			}
			catch { }
		}

		private void txtQP_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				// Product search matches the Tags text, case-insensitively, not the description
				// shown in the list.
				Products = _products.Where(x => x.Tags.ToLower().Contains(txtQP.Text.ToLower())).ToList();
			}
			catch { }
		}

		#endregion

		#region profile methods

		private void lstPriceProfiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (lstPriceProfiles.SelectedIndex >= 0)
				{
					var item = PriceProfile;

					// Fetches the profile again by id rather than using the list row, taking its
					// products and ModeId from that fresh copy.
					var model = _rep.GetPriceProfile(item.ProfileId);

					Heading.Text = string.Format("{0} Products", model.Description).ToUpper();
					_products = model.Products.ToList();
					Products = _products.ToList();

					// Clears the product search so the box matches the unfiltered list just bound.
					txtQP.Text = "";
					// The Add Products button appears only for profiles whose mode is Selected Products.
					btnAddProduct.Visibility = model.ModeId == (int)ProductSelectMode.SelectedProducts ? Visibility.Visible : Visibility.Collapsed;
				}
				else
					Products = new List<PriceProfileItem>();
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private async void RefreshPriceProfiles()
		{
		  try
		  {
			// Stays hidden until a profile is selected and its mode shows the button again.
			btnAddProduct.Visibility = Visibility.Collapsed;

            // Captured before Profiles is reassigned, because the setter moves the selection to
            // the first row.
            var selectedId = PriceProfile != null ? PriceProfile.ProfileId : 0;

            _profiles = _rep.GetPriceProfiles().ToList();
            Profiles = _profiles.ToList();

            try
            {
                // Restores the earlier selection when that profile still exists; First throws if
                // it was removed, and the empty catch leaves the first row selected.
                if (selectedId > 0 && lstPriceProfiles.SelectedIndex >= 0)
                    lstPriceProfiles.SelectedItem = Profiles.First(x => x.ProfileId == selectedId);
            }
            catch (Exception) { }

            // Runs on a thread-pool thread after the lists are bound, so the UI is not blocked; an
            // exception from it is rethrown at the await and shown by the outer catch.
            await Task.Run(() => {
                Shared.InsertProfilePrices();
            });
		  }
		  catch (Exception ex)
		  {
		      App.Alert(ex.Message);
		  }
        }

        private void lmNewPriceProfile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window dlg = new PriceProfileDialog(_rep);
                dlg.ShowDialog();
                // Reloads only when the dialog reports a successful save.
                if (dlg.DialogResult.Value)
                    RefreshPriceProfiles();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmEditPriceProfile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstPriceProfiles.SelectedIndex >= 0)
                {
                    Window dlg = new PriceProfileDialog(_rep, (PriceProfile)lstPriceProfiles.SelectedItem);
                    dlg.ShowDialog();
                    if (dlg.DialogResult.Value)
                        RefreshPriceProfiles();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmResetProfile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstPriceProfiles.SelectedIndex >= 0)
                {
                    var p = (PriceProfile)lstPriceProfiles.SelectedItem;

                    if (App.Alert(string.Format("Are you sure reset / remove all products from {0} profile", p.Description), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {

                        _rep.Reset(p);
                        
                        RefreshPriceProfiles();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("The selected item could not be updated,\n" + ex.Message);
            }
        }

        private void lmDeleteProfile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstPriceProfiles.SelectedIndex >= 0)
                {
                    // Every selected profile is passed to the repository in one call, not just the
                    // first.
                    var profile = lstPriceProfiles.SelectedItems.Cast<PriceProfile>();

                    if (App.Alert("Are you sure remove the selected profile(s)", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(profile);
                        RefreshPriceProfiles();
                    }

                }
            }
            catch (Exception ex)
            {
                App.Alert("The selected item could not be deleted,\n" + ex.Message);
            }
        }

        private void lmNewProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Offers only products not yet in the selected profile. With no profile selected,
                // PriceProfile is null and the resulting exception is shown by the catch.
                var dlg = new AddItemsDialog(_rep.GetNoneProfiledProducts(PriceProfile.ProfileId));
                dlg.ShowDialog();

                if (dlg.DialogResult.Value)
                {
                    // One link row per chosen product, stamped with the current user and time;
                    // Select is deferred, so the rows are built when the repository enumerates the
                    // sequence.
                    var models = dlg.SelectedItems.Select(x => new PriceProfileProduct
                    {
                        ProfileId = PriceProfile.ProfileId,
                        ProductId = x.Id,
                        UpdatedBy = App.CurrentUser.Username,
                        UpdatedOn = Shared.Now
                    });

                    _rep.Save(models);

                    // Reloads only this profile's items, leaving the profile list and its
                    // selection untouched.
                    _products = _rep.GetPriceProfileProducts(PriceProfile.ProfileId);
                    Products = _products.ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Select products could not be added, " + ex.ToString());
            }

        }

		private void lmEditPrice_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (lstProducts.SelectedIndex >= 0)
				{
					var model = (PriceProfileItem)lstProducts.SelectedItem;

					// ProductId and ProfileId come from the row, so the dialog's Model identifies
					// which profile price to save; the current price is pre-filled with two
					// decimals in the current culture's format, e.g. 12.5 shows as 12.50.
					var dlg = new ProfileProductPriceDialog { Title = "Update Product Price" };
					dlg.Heading.Text = model.Description.ToUpper();
                    dlg.ProductId = model.ProductId;
                    dlg.ProfileId = model.ProfileId;
					dlg.txtPrice.Text = model.Price.ToString("N2");

					dlg.ShowDialog();
					if (dlg.DialogResult.Value)
					{
						// Unlike ManufacturerDialog, this dialog only collects the value; the save
						// happens here after it closes with a true result.
						_rep.Save(dlg.Model);

						_products = _rep.GetPriceProfileProducts(PriceProfile.ProfileId);
						Products = _products.ToList();
					}
				}
			}
			catch (Exception ex)
			{
				App.Alert("Item could not be updated, " + ex.Message);
			}

		}

		private void lmReset_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (lstProducts.SelectedIndex >= 0)
				{
					var item = (PriceProfileItem)lstProducts.SelectedItem;
					// The prompt names the profile from the row's own Profile value, while the
					// reload afterwards uses the profile selected in the left list.
					if (App.Alert("Are you sure reset / remove " + item.Description + " from " + item.Profile + " profile", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
					{
						// Removes this product's row from the profile, which the prompt calls a
						// reset.
						_rep.Delete(item);

						_products = _rep.GetPriceProfileProducts(PriceProfile.ProfileId);
						Products = _products.ToList();
					}
				}
			}
			catch (Exception ex)
			{
				App.Alert("The selected item could not be updated,\n" + ex.Message);
			}
		}

		#endregion

		private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Both lists get the same height, 113 units less than the control, e.g. a control 600
            // high gives lists 487 high.
            lstPriceProfiles.Height = (this.ActualHeight - 113);
            lstProducts.Height = (this.ActualHeight - 113);
        }
    }
}
