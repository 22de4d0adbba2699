/*
 * Creates a drive job from form input, including a stop count chosen from 1 to 5, and saves it
 * through the shared staff repository. The new job's id is exposed in CreatedDriveJobId. The
 * constructor loads drivers for the configured drivers designation, preselects the driver when
 * there is only one, and fills the stops list. Submit_Click reports all missing fields together,
 * replaces an unusable stop count with 1, and builds and saves the entity. It then copies the
 * entity's Id into CreatedDriveJobId before closing with a true result. Errors are shown as alerts
 * and keep the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Staffs
{
    /// <summary>
    /// Interaction logic for DriveJobDialog.xaml
    /// </summary>
    public partial class DriveJobDialog : ModernDialog
    {
        private readonly Repository.Staffs _rep;
        /// <summary>
        /// Stays 0 unless a submit completes. It holds whatever Id the entity has after Save
        /// returns, so callers should read it only when DialogResult is true.
        /// </summary>
        public int CreatedDriveJobId { get; private set; }
        public DriveJobDialog(Repository.Staffs rep)
        {
            InitializeComponent();
            _rep = rep;
            Title = "Create Drive Job";

            cmbDrivers.ItemsSource = _rep.GetDrivers(App.Config.DriversDesignationId);
            if (cmbDrivers.Items.Count == 1)
            {
                cmbDrivers.SelectedIndex = 0;
            }

            // The items are strings, so Submit_Click reads the chosen count back through
            // cmbStops.Text and converts it.
            cmbStops.ItemsSource = "1,2,3,4,5".Split(',');
            cmbStops.SelectedIndex = 0;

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
                if(!txtEstimatedTime.TimeIn.HasValue)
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

                if (errors.Count > 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }

                // If the text is empty or App.IsNumeric rejects it (for example "abc"), it falls
                // back to 1 so that Convert.ToInt32 below does not throw. Any text App.IsNumeric
                // accepts is passed on unchanged.
                if (string.IsNullOrEmpty(cmbStops.Text.Trim()) || !App.IsNumeric(cmbStops.Text.Trim()))
                {
                    cmbStops.Text = "1";
                }

                // Distance, start date and cartons are only checked for emptiness. Unparseable
                // text, or a cartons value beyond the Int16 range, throws from Convert here and
                // becomes an alert.
                var job = new Entities.DriveJob()
                {
                    Description = txtDescription.Text,
                    DriverId = ((Entities.StaffView)cmbDrivers.SelectedItem).StaffId,
                    Distance = Convert.ToSingle(txtDistance.Text.Trim()),
                    StartDate = Convert.ToDateTime(txtStartDate.Text),
                    Stops = Convert.ToInt32(cmbStops.Text),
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
                // Read after Save, so callers receive the Id the entity holds once saved.
                // DriveJobs uses it to find the new job and print its ticket.
                CreatedDriveJobId = job.Id;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
