/*
 * Edits this outlet's default price profile, supply store, department and proforma source, which
 * are held in App.AppSettings. The constructor loads each choice list and preselects the item
 * whose id matches the current setting. Submit writes back every combo that has a selection, saves
 * the whole settings object through Shared.SettingsFile and closes with true. A failure while
 * saving shows an alert and keeps the dialog open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF
{
    public partial class OutletSettingsDialog : ModernDialog
    {
        public OutletSettingsDialog()
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            var settings = App.AppSettings;
            var profiles = Shared.GetPriceProfiles(true, true, "", "");
            var stores = Shared.GetStores();
            var departments = new Repository.Products().GetDepartmentsAsListItems();
            cmbPriceProfiles.ItemsSource = profiles;
            // FirstOrDefault leaves the combo empty when the stored id (for example 0) matches no
            // profile. Submit then keeps the old setting.
            cmbPriceProfiles.SelectedItem = profiles.FirstOrDefault(x => x.ProfileId == settings.DefaultPriceProfileId);
            cmbSupplyStores.ItemsSource = stores;
            cmbSupplyStores.SelectedItem = stores.FirstOrDefault(x => x.StoreId == settings.DefaultSupplyStoreId);
            cmbDepartments.ItemsSource = departments;
            cmbDepartments.SelectedItem = departments.FirstOrDefault(x => x.Id == settings.DefaultDepartmentId);
            // Distinct drops the repeated entries that Enum.GetValues returns when two names share
            // one value.
            cmbProformaSource.ItemsSource = Enum.GetValues(typeof(ProformaSource)).Cast<ProformaSource>().Distinct();
            cmbProformaSource.SelectedItem = settings.ProformaSource;
        }


        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var settings = App.AppSettings;
                // The type pattern skips the assignment when nothing is selected, so an empty
                // combo does not reset a stored id.
                if (cmbPriceProfiles.SelectedItem is PriceProfile profile) settings.DefaultPriceProfileId = profile.ProfileId;
                if (cmbSupplyStores.SelectedItem is Store store) settings.DefaultSupplyStoreId = store.StoreId;
                if (cmbDepartments.SelectedItem is ListItem department) settings.DefaultDepartmentId = department.Id;
                if (cmbProformaSource.SelectedItem != null) settings.ProformaSource = (ProformaSource)cmbProformaSource.SelectedItem;
                Shared.SettingsFile.Save(settings);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
