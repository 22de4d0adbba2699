/*
 * Creates a drive job with a single stop from form input and saves it through the shared staff
 * repository. The constructor fills the driver list by passing the configured drivers designation
 * id to the repository. It preselects the driver when the list has exactly one. Submit_Click
 * collects every missing-field message before failing, so the user sees them all at once. It then
 * converts the text fields and builds the entity. Any exception from validation, parsing or saving
 * is shown as an alert and keeps the dialog open. Only a completed save sets DialogResult to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Staffs
{
    /// <summary>
    /// Interaction logic for DriveJobDetailsDialog.xaml
    /// </summary>
    public partial class DriveJobDetailsDialog : ModernDialog
    {
        private readonly Repository.Staffs _rep;
        public DriveJobDetailsDialog(Repository.Staffs rep)
        {
            InitializeComponent();
            _rep = rep;
            Title = "Create Drive Job";

            cmbDrivers.ItemsSource = _rep.GetDrivers(App.Config.DriversDesignationId);
            // Auto-selects only when there is no choice to make. With several drivers the user
            // must pick one, which Submit_Click checks.
            if (cmbDrivers.Items.Count == 1)
            {
                cmbDrivers.SelectedIndex = 0;
            }

            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();

                if (cmbDrivers.SelectedIndex < 0)
                {
                    errors.Add("Please select a driver from the list");
                }

                if (string.IsNullOrEmpty(txtDescription.Text.Trim()))
                {
                    errors.Add("you must enter a description");
                }
                if (string.IsNullOrEmpty(txtPickup.Text.Trim()))
                {
                    errors.Add("you must enter pickup location");
                }
                if (string.IsNullOrEmpty(txtDestination.Text.Trim()))
                {
                    errors.Add("you must enter destination");
                }
                if (string.IsNullOrEmpty(txtDistance.Text.Trim()))
                {
                    errors.Add("you must enter distance");
                }
                if (!txtEstimatedTime.TimeIn.HasValue)
                {
                    errors.Add("you must enter estimated time");
                }
                if(string.IsNullOrEmpty(txtCartons.Text.Trim()))
                {
                    errors.Add("you must enter number of cartons");
                }
                if (string.IsNullOrEmpty(txtStartDate.Text.Trim()))
                {
                    errors.Add("you must select start date");
                }

                // Joining with newlines gives one alert with a line per problem. For example, an
                // empty description and an empty distance produce a two-line message.
                if (errors.Count > 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }


                // The fields above are only checked for emptiness. Non-numeric distance or cartons
                // text, an unparseable date, or a cartons value beyond the Int16 range (above
                // 32767) throws here and is reported by the catch. Stops is fixed at 1 and
                // OdoAfter at 0 in this dialog.
                var job = new Entities.DriveJob()
                {
                    Description = txtDescription.Text,
                    DriverId = ((Data.StaffView)cmbDrivers.SelectedItem).StaffId,
                    Distance = Convert.ToSingle(txtDistance.Text.Trim()),
                    StartDate = Convert.ToDateTime(txtStartDate.Text),
                    Stops = 1,
                    Destination = txtDestination.Text.Trim(),
                    Link = "",
                    TypeId = 0,
                    EnteredBy = App.CurrentUser.Username,
                    Enteredon = Shared.Now,
                    NoOfCartons = Convert.ToInt16(txtCartons.Text),
                    OdoAfter = 0,
                    PickUp = txtPickup.Text.Trim(),
                    EstimatedTime = txtEstimatedTime.TimeIn.Value
                };


                _rep.Save(job);

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
