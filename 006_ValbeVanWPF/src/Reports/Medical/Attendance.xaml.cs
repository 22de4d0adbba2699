/*
 * A report view that lists medical consultations, filtered through an AttendanceFilter dialog and
 * shown in lst. The last confirmed dates and six combo indexes are kept in fields, so reopening
 * the filter restores them. Only a confirmed filter overwrites them and reloads rows from
 * Report.GetMedicalAttendance. Header clicks re-sort the loaded rows through Common.OrderGridView,
 * keeping sort state in _path and _descending. Print exports to Excel or prints ReportData,
 * captioned with the stored range.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Medical
{
    /// <summary>
    /// Interaction logic for Attendance.xaml
    /// </summary>
    public partial class Attendance : UserControl
    {
        DateTime from = DateTime.Now;
        /// <summary>
        /// Index 0 is the starting selection for every combo; these indexes and the dates carry the
        /// last confirmed filter from one opening to the next.
        /// </summary>
        DateTime to = DateTime.Now; int type = 0; int status = 0; int gender = 0; int marital = 0; int bloodgroup = 0; int genotype = 0; string _path = string.Empty;
        public Attendance()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The list view's ItemsSource is the only store of the loaded rows, so the getter casts it
        /// back; it stays null until a filter is confirmed.
        /// </summary>
        protected List<ValbeVan.Data.ConsultationView> Models
        {
            get
            {
                return (List<ValbeVan.Data.ConsultationView>)lst.ItemsSource;
            }
            set
            {
                // Clearing ItemsSource first makes the list view rebind even if the same list
                // instance is assigned again, and the refresh then updates its default view.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each combo gets its items before its saved index is applied; without items the
                // index would have nothing to select.
                AttendanceFilter aft = new AttendanceFilter();
                aft.cmbType.ItemsSource = Report.GetConsultationTypes();
                aft.cmbStatus.ItemsSource = Report.GetAppointmentStatus();
                aft.cmbGender.ItemsSource = Report.GetGenders();
                aft.cmbMarital.ItemsSource = Report.GetMaritals();
                aft.cmbBloodGroup.ItemsSource = Report.GetBloodGroups();
                aft.cmbGenotype.ItemsSource = Report.GetGenotypes();
                aft.txtFrom.SelectedDate = from;
                aft.txtTo.SelectedDate = to;
                aft.cmbType.SelectedIndex = type;
                aft.cmbStatus.SelectedIndex = status;
                aft.cmbGender.SelectedIndex = gender;
                aft.cmbMarital.SelectedIndex = marital;
                aft.cmbBloodGroup.SelectedIndex = bloodgroup;
                aft.cmbGenotype.SelectedIndex = genotype;
                aft.ShowDialog();
                // Only a true result replaces the stored filter and reloads rows; otherwise the
                // previous filter and rows stay as they were.
                if (aft.DialogResult.Value)
                {
                    from = aft.txtFrom.SelectedDate.Value;
                    to = aft.txtTo.SelectedDate.Value;
                    type = aft.cmbType.SelectedIndex;
                    status = aft.cmbStatus.SelectedIndex;
                    gender = aft.cmbGender.SelectedIndex;
                    marital = aft.cmbMarital.SelectedIndex;
                    bloodgroup = aft.cmbBloodGroup.SelectedIndex;
                    genotype = aft.cmbGenotype.SelectedIndex;
                    // The Id of each combo's selected ListItem is the filter value passed on, so
                    // all six combos need a selection at this point.
                    Models = Report.GetMedicalAttendance(from, to, ((Entities.ListItem)aft.cmbType.SelectedItem).Id,
                        ((Entities.ListItem)aft.cmbStatus.SelectedItem).Id,
                        ((Entities.ListItem)aft.cmbGender.SelectedItem).Id,
                        ((Entities.ListItem)aft.cmbMarital.SelectedItem).Id,
                        ((Entities.ListItem)aft.cmbBloodGroup.SelectedItem).Id,
                        ((Entities.ListItem)aft.cmbGenotype.SelectedItem).Id);
                };
            }catch(Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private bool _descending;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            Models = Common.OrderGridView<ValbeVan.Data.ConsultationView>(Models, (GridViewColumnHeader)sender,ref _path, ref _descending);
        }
        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's Uid holds the PrintMode number, which chooses between Excel
                // export and the print paths.
                short mode = Convert.ToInt16(((MenuItem)sender).Uid);
                // The caption shows each date as day, short month name and year, joined by "to".
                var filter = string.Format("{0:dd MMM yyy} to {1:dd MMM yyy}", from, to);
                if (mode == (int)PrintMode.ExportToExcel)
                {
                    Common.ExportToExcel(Models, filter);
                }
                else
                {
                    // Rows are flattened into ReportData, the shape Common.Print takes, and the
                    // caption is repeated on every row.
                    Common.Print("Consultations", Models.Select(x => new Entities.ReportData
                    {
                        StartDate = x.StartDate,
                        Description = x.Description,
                        Customer = x.FullName,
                        HasVitals = x.HasVitals,
                        Doctor = x.Doctor,
                        Status = x.Status,
                        Age = x.Age,
                        CurrentAge = x.CurrentAge,
                        Gender = x.Gender,
                        Marital = x.Marital,
                        BloodGroup = x.BloodGroup,
                        Genotype = x.Genotype,
                        EndDate = x.EndDate,
                        Filter = filter,
                    }).ToList(), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.A4);

                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list follows the control's height minus a fixed 108, so it resizes with the
            // view.
            lst.Height=this.ActualHeight - 108;
        }
    }
}
