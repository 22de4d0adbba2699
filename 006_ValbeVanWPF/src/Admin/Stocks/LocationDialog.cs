/*
 * Modal ModernUI dialog for entering a stock location: a description, a store and an optional
 * location group. Submit checks the inputs and sets DialogResult to true only when they pass. The
 * caller then reads Model, which builds a new Location from the current control values on each
 * access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for LocationDialog.xaml
    /// </summary>
    public partial class LocationDialog : ModernDialog
    {
        public LocationDialog()
        {
            InitializeComponent();

            // define buttons
            this.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };

            // Only Submit gets a handler here; because it is IsDefault, pressing Enter also
            // triggers it.
            Buttons.First().Click += Submit_Click;

            
        }



        public int LocationId { get; set; }

        /// <summary>
        /// LocationGroupId becomes null when no group is selected or the selected group's Id is
        /// zero or less. For example, an entry with Id 0 gives null, while Id 7 gives 7.
        /// </summary>
        public Location Model
        {
            get
            {
                return new Location()
                {
                    LocationId = LocationId,
                    Description = txtName.Text.Trim(),
                    StoreId = ((Store)cmbStores.SelectedItem).StoreId,
                    LocationGroupId = cmbGroups.SelectedItem as LocationGroup == null || ((LocationGroup)cmbGroups.SelectedItem).Id <= 0 ? null : (int?)((LocationGroup)cmbGroups.SelectedItem).Id
                };
            }
        }

        /// <summary>
        /// Each failing check is collected so that one alert lists every problem, one per line.
        /// Throwing sends them to the catch, which leaves DialogResult unset and the dialog open.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> errs = new List<string>();
                if (String.IsNullOrEmpty(txtName.Text))
                {
                    errs.Add("you must enter a description");
                }
                if (cmbStores.SelectedIndex < 0)
                {
                    errs.Add("Please select a store from the list");
                }

                if (errs.Count > 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errs));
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
