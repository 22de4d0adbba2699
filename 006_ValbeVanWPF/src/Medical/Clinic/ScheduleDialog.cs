/*
 * Dialog that books an appointment health record for a patient, either for any patient picked from
 * a search or for one patient fixed by the caller. The constructors fill the patient and
 * consultation-type combos and wire the Submit button. Submit_Click checks the inputs, builds a
 * HealthRecord from the selected patient, the type and the typed date, and hands it to the
 * repository. It closes the dialog with a true result only when saving succeeds.
 */
using FirstFloor.ModernUI.Windows;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace ValbeVan.WPF.Medical.Clinic
{
    public partial class ScheduleDialog : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        public ValbeVan.Repository.Medical _rep;
        /// <summary>
        /// Stays 0 unless the HealthRecord constructor copies an existing record's id; it is sent
        /// as RecordId on save.
        /// </summary>
        protected int _recordId;
        public ScheduleDialog(ValbeVan.Repository.Medical rep, Patient patient = null)
        {
            InitializeComponent();
            _rep = rep;
            // With no patient supplied, the combo is loaded from a search on its current text. The
            // selection that Search sets to the first item is then cleared, so the user has to
            // pick one.
            if (patient == null)
            {
                Search(cmbPatient.Text);
                cmbPatient.SelectedIndex = -1;
            }
            else
            {
                // With a patient supplied, the combo holds only that one entry and is locked: no
                // search button and no typing, so the appointment can only be for this patient.
                cmbPatient.ItemsSource = new List<PatientModel> {
                    new PatientModel
                    {
                        Id=patient.PatientId,
                        FullName=patient.FullName,
                        Code=patient.Customer.Code
                    }
                };
                cmbPatient.SelectedIndex = 0;
                btnSearch.Visibility = System.Windows.Visibility.Collapsed;
                cmbPatient.IsEditable = false;
                cmbPatient.IsReadOnly = true;
                cmbPatient.Width = 300;
            }
            cmbType.ItemsSource = _rep.GetConsultationTypes();
            cmbType.SelectedIndex = 0;
            // Replaces the dialog's button row with Submit plus the built-in Cancel; only Submit
            // gets a handler here.
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            this.Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Runs the patient constructor first, which locks the combo to the record's patient. It
        /// then prefills the id and date, so saving carries the existing record id.
        /// </summary>
        public ScheduleDialog(ValbeVan.Repository.Medical rep, HealthRecord record) : this(rep, record.Patient)
        {
            _recordId = record.RecordId;
            txtDateTime.Text = record.Date.ToString();
        }

        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        private PatientModel SelectedPatient { get { return ((PatientModel)cmbPatient.SelectedItem); } }

        private void Search(string txt = "")
        {
            cmbPatient.ItemsSource = _rep.SearchPatientModels(txt);
            cmbPatient.SelectedIndex = 0;
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Search(cmbPatient.Text);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Parsed on every read with Convert.ToDateTime in the current culture; unparseable text
        /// throws a FormatException, which Submit_Click catches and shows as an alert.
        /// </summary>
        protected DateTime SelectedDate { get { return Convert.ToDateTime(txtDateTime.Text); } }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> errs = new List<string>();
                // All validation messages are gathered and thrown as one exception, so the alert
                // lists every problem at once.
                if (cmbType.SelectedIndex < 0)
                {
                    errs.Add("please select a type from the list");
                }
                if (string.IsNullOrEmpty(txtDateTime.Text))
                {
                    errs.Add("you must select schedule");
                }
                if (errs.Count > 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errs));
                }
                // The description holds the abbreviated day and month names, day number and year,
                // uppercased. The date is parsed from the text box separately for the description
                // and for Date.
                HealthRecord record = new HealthRecord
                {
                    RecordId = _recordId,
                    PatientId = this.SelectedPatient.Id,
                    TypeId = (int)ValbeVan.Common.Enums.HealthRecordType.Appointment,
                    ConsultationId = ((ListItem)cmbType.SelectedItem).Id,
                    Description = string.Format("APPOINTMENT SCHEDULE FOR {0:ddd MMM dd yyy}", this.SelectedDate).ToUpper(),
                    Date = this.SelectedDate,
                    JsonData = "",
                    EnteredOn = Shared.Now,
                    EnteredBy = App.CurrentUser.Username,
                    StaffId = App.CurrentUser.UserId
                };
                // DialogResult is set only after Save returns, so a failing save leaves the dialog
                // open with an alert.
                _rep.Save(record);
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
