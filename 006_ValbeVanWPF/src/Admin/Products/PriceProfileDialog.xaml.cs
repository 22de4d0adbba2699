/*
 * Creates or updates a price profile. A profile holds a description, a product selection mode with
 * the matching item from that mode, a rate from the slider, a pricing choice and a manual flag.
 * The first constructor loads the modes and default selections, and the second applies an existing
 * profile on top of it. Changing the mode reloads the second list from
 * Shared.GetProductSelectList. Submit saves the profile built by Model, starts
 * Shared.InsertProfilePrices in the background and closes with DialogResult true.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Repository;
using ValbeVan.Common.Enums;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>
    /// Interaction logic for PriceProfileDialog.xaml
    /// </summary>
    public partial class PriceProfileDialog : ModernDialog
    {
        private readonly ValbeVan.Repository.Products _rep;
        public PriceProfileDialog(ValbeVan.Repository.Products rep)
        {
            InitializeComponent();
            _rep = rep;
            cmbModes.ItemsSource = Shared.GetProductSelectModes();
            cmbModes.SelectedIndex = 0;
            // The pricing list starts on its second entry unless an existing profile's Pricing
            // index replaces it.
            cmbPricing.SelectedIndex = 1;
            Buttons = new[]
            {
                new System.Windows.Controls.Button
                {
                    Content = "Submit",
                    IsDefault = true
                },
                CancelButton
            };
            Buttons.First()
                .Click += Submit_Click;
        }
        /// <summary>
        /// Chains to the first constructor, so the lists and buttons exist before the profile's
        /// values are selected.
        /// </summary>
        public PriceProfileDialog(ValbeVan.Repository.Products rep, PriceProfile profile) : this(rep)
        {
            Title = "Update Price Profile";
            ProfileId = profile.ProfileId;
            txtDescription.Text = profile.Description;
            slider.Value = profile.Rate;
            cmbPricing.SelectedIndex = profile.Pricing;
            cmbModes.SelectedItem = cmbModes.ItemsSource
                                .Cast<ListItem>()
                                .First(x => x.Id == profile.ModeId);
            // cmbIds.ItemsSource is only assigned in cmbModes_SelectionChanged, so this lookup
            // depends on the mode chosen just above having refreshed it. If the profile's
            // CorrespondingId is not in that list, First throws out of the constructor.
            cmbIds.SelectedItem = cmbIds.ItemsSource
                                       .Cast<ListItem>()
                                       .First(x => x.Id == profile.CorrespondingId);
            chkManual.IsChecked = profile.IsManual;
            chkManual.Visibility = profile.ModeId == (int)ProductSelectMode.AllProducts ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
        public int ProfileId { get; set; }
        private PriceProfile Model
        {
            get
            {
                // Built fresh on each read. IsManual takes the checkbox value even while the box
                // is hidden, and UpdatedBy and UpdatedOn record the current user and Shared.Now.
                return new PriceProfile
                {
                    ProfileId = ProfileId,
                    Description = txtDescription.Text,
                    ModeId = ((ListItem)cmbModes.SelectedItem).Id,
                    CorrespondingId = ((ListItem)cmbIds.SelectedItem).Id,
                    Rate = slider.Value,
                    Pricing = cmbPricing.SelectedIndex,
                    IsManual = chkManual.IsChecked.Value,
                    UpdatedBy = App.CurrentUser.Username,
                    UpdatedOn = Shared.Now,
                    UniversalId = ""
                };
            }
        }

        private void cmbModes_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                var mode = (ProductSelectMode)((ListItem)cmbModes.SelectedItem).Id;
                chkManual.Visibility = mode == ProductSelectMode.All ? 
                                        System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                // Each mode change reloads the item list and selects its first entry.
                cmbIds.ItemsSource = Shared.GetProductSelectList(mode, _rep, false);
                cmbIds.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Slider_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                txtPercent.Text = slider.Value.ToString("N2");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (string.IsNullOrEmpty(txtDescription.Text))
                    errors.Add("you must enter a description");
                if (errors.Count != 0)
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                _rep.Save(Model);
                // The price insert runs on a thread-pool task that is not awaited, so the dialog
                // closes at once and any exception from that task does not reach the catch below.
                Task.Run(()=> { Shared.InsertProfilePrices(); });
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
