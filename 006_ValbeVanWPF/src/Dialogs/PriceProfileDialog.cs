/*
 * Shows a list of price profiles, optionally preselects one by id, and returns the chosen profile
 * through Profile once Submit confirms a selection. The flags and the retail label are passed on
 * to Shared.GetPriceProfiles, which supplies the list.
 */
#region

using System;
using System.Linq;
using ValbeVan.Entities;
using Button = System.Windows.Controls.Button;

#endregion

namespace ValbeVan.WPF.Dialogs
{
    public partial class PriceProfileDialog
    {
        public PriceProfileDialog(bool includeRetail, bool includeDefault, int? profileId = null, string retailLabel = "")
        {
            InitializeComponent();

            cmbProfiles.ItemsSource = Shared.GetPriceProfiles(includeRetail, includeDefault, retailLabel);
            try
            {
                if (profileId != null)
                {
                    // The lookup assumes the items are a List of PriceProfile. If the cast or the
                    // lookup throws, the empty catch leaves the combo with no selection instead of
                    // failing the constructor.
                    var profile =
                        ((System.Collections.Generic.List<ValbeVan.Entities.PriceProfile>)cmbProfiles.ItemsSource).FirstOrDefault(x => x.ProfileId == profileId.Value);
                    if (profile != null)
                    {
                        cmbProfiles.SelectedItem = profile;
                    }
                }
            }
            catch
            {
            }
            Buttons = new[]
                      {
                          new Button
                          {
                              Content = "Submit",
                              IsDefault = true
                          },
                          CancelButton
                      };
            Buttons.First().Click += Submit_Click;
        }

        public PriceProfile Profile
        {
            // Returns null when nothing is selected, which Submit rules out for a confirmed
            // dialog.
            get { return cmbProfiles.SelectedItem as PriceProfile; }
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when no item is selected.
                if (cmbProfiles.SelectedIndex < 0)
                {
                    throw new InvalidOperationException("Please select a price profile from the list");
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
