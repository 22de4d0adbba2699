/*
 * Lists recent drive jobs and lets the user search, sort, create, complete and print them.
 * RefreshList fetches jobs from the repository with the argument 30, keeps the full result in
 * _drivejobs and shows a copy ordered by name. The search box and column headers then replace the
 * shown list with filtered or sorted copies, while _drivejobs stays the unfiltered source. Adding
 * a job opens DriveJobDialog, finds the saved job by CreatedDriveJobId, reloads the list and
 * prints its ticket. Completing opens CompleteDriveJobDialog for the selected row. The load, add,
 * complete and print actions catch exceptions and show them as alerts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Staffs
{
    /// <summary>
    /// Interaction logic for DriveJobs.xaml
    /// </summary>
    public partial class DriveJobs
    {
        /// <summary>
        /// Unfiltered result of the last load. The search filter always starts from this list, not
        /// from what is currently shown.
        /// </summary>
        protected List<Entities.DriveJobView> _drivejobs;
        private readonly Repository.Staffs _rep = new Repository.Staffs();
        /// <summary>
        /// _path and _descending remember the current sort column and direction between header
        /// clicks. Common.OrderGridView updates them through ref.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending;

        public DriveJobs()
        {

            InitializeComponent();
        }

        /// <summary>
        /// The getter casts lst.ItemsSource, so it expects the source to have been set through this
        /// setter as a List.
        /// </summary>
        protected List<Entities.DriveJobView> Models
        {
            get { return (List<Entities.DriveJobView>)lst.ItemsSource; }
            set
            {
                // Clearing first makes the ListView rebind even when the same list instance is
                // assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                _drivejobs = _rep.GetRecentDriveJobs(30);

                Models = _drivejobs.OrderBy(x => x.FullName).ToList();

                // Clearing the search box keeps the box in step with the unfiltered list just
                // loaded.
                txtQ.Text = "";

                lst.Focus();
            }
            catch (Exception ex)
            {
                // If the first load fails, an empty list is kept so the search handler's Where
                // does not run on null.
                if (_drivejobs == null)
                {
                    _drivejobs = new List<Entities.DriveJobView>();
                }

                App.Alert(ex.Message);
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private void txtQ_KeyUp(object sender, string e)
        {
            // Filters the full list in the order the repository returned it. The name ordering or
            // any header-click sort is dropped on each key press.
            Models = _drivejobs.Where(x => x.Tags.Search(txtQ.Text)).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new DriveJobDialog(_rep);

                dialog.ShowDialog();

                if (dialog.DialogResult == true)
                {
                    // First throws if no view has the new id; the catch then reports it and no
                    // ticket is printed.
                    var driveJob = _rep.GetDriveJobViews().First(x => x.Id == dialog.CreatedDriveJobId);
                    RefreshList();

                    PrintTicket(driveJob);
                }
            }

            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnComplete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no row selected, this does nothing, whereas printing shows an alert.
                if (lst.SelectedIndex >= 0)
                {
                    var dialog = new CompleteDriveJobDialog(_rep, ((DriveJobView)lst.SelectedItem).Id);

                    dialog.ShowDialog();

                    if (dialog.DialogResult == true)
                    {
                        RefreshList();
                    }
                }

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
       
        private void lmPrintTicket_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var driveJob = lst.SelectedItem as DriveJobView;

                if (driveJob != null)
                {
                    PrintTicket(driveJob);
                }
                else
                {
                    throw new InvalidOperationException("Please select a drive job to print");
                }
            }

            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private static void PrintTicket(DriveJobView driveJob)
        {
            // The ticket's end time is the start plus the estimated duration. For example, a 08:00
            // start with 2:30 estimated gives 10:30 the same day.
            var endTime = driveJob.StartDate.Add(driveJob.EstimatedTime);
            // Generic report fields are reused here: Count carries the carton count and Quantity
            // the number of stops.
            Common.Print("DriveJobTicket", new ReportData
            {
                Code = driveJob.Id.ToString(),
                FullName = driveJob.FullName,
                Description = driveJob.Description,
                PickUp = driveJob.PickUp,
                Destination = driveJob.Destination,
                StartDate = driveJob.StartDate,
                EndDate = endTime,
                Distance = driveJob.Distance,
                EstimatedTime = driveJob.EstimatedTime,
                Count = driveJob.NoOfCartons,
                Quantity = driveJob.Stops

            }, PrintMode.Auto, PrintOrientations.Portrait, PrintSize.A5);
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Math.Max keeps the height from going negative on a small page, since WPF rejects a
            // negative Height.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }
    }
}
