/*
 * Modal dialog that collects the adjustment report filter. The caller fills the combos and
 * Locations, sets the saved selections, then calls LoadLocations. The location list is rebuilt
 * whenever the group changes, and Submit closes the dialog only once both dates are present.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for AdjustmentsFilter.xaml
    /// </summary>
    public partial class AdjustmentsFilter : ModernDialog
    {
        public List<ListItem> Locations { get; set; } = new List<ListItem>();

        public AdjustmentsFilter()
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Offers the first location with a negative Id as the all entry. When a real group is
        /// selected, that group's locations follow it; for group 3 that is the all entry plus every
        /// location with GroupId 3. An id not in the list falls back to the first item.
        /// </summary>
        public void LoadLocations(int selectedLocationId = -1)
        {
            var group = cmbLocationGroups.SelectedItem as ListItem;
            var all = Locations.Where(x => x.Id < 0).Take(1);
            var list = group == null || group.Id < 0 ? all : all.Concat(Locations.Where(x => x.GroupId == group.Id));

            cmbLocations.ItemsSource = list.ToList();
            cmbLocations.SelectedItem = (cmbLocations.ItemsSource as List<ListItem>).FirstOrDefault(x => x.Id == selectedLocationId);
            if (cmbLocations.SelectedIndex < 0)
                cmbLocations.SelectedIndex = 0;
        }

        private void cmbLocationGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadLocations();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text))
                    throw new InvalidOperationException("Please enter a start date");
                if (string.IsNullOrEmpty(txtTo.Text))
                    throw new InvalidOperationException("Please enter an end date");

                // Setting DialogResult ends ShowDialog. When a date is missing, the dialog stays
                // open and the message is shown instead.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
