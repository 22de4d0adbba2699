/*
 * Collects a new consultation for one patient and saves it through the medical repository. The
 * constructor fills the type list and the start time, and wires the Submit button. Submit_Click
 * checks the form, builds a Consultation from the fields and the patient, saves it and closes the
 * dialog with a true result. Any check or save error is shown in one alert instead.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Medical.Clinic
{
    public partial class ConsultationDialog
    {
        protected Patient _patient;
        public Repository.Medical _rep;

        public ConsultationDialog(Repository.Medical rep, Patient patient)
        {
            InitializeComponent();
            _rep = rep;
            _patient = patient;
            // The start time is filled in as text in the current culture's format. Submit parses
            // it back with Convert.ToDateTime, so an edited text that doesn't parse throws there
            // and is shown as an alert.
            txtDateTime.Text = Shared.Now.ToString();
            cmbType.ItemsSource = _rep.GetConsultationTypes();
            cmbType.SelectedIndex = 0;

            // Replaces the dialog's buttons with a Submit button that Enter triggers, followed by
            // the existing Cancel button.
            Buttons = new[] {new Button {Content = "Submit", IsDefault = true}, CancelButton};
            Buttons.First().Click += Submit_Click;
        }

        public ConsultationDialog(Repository.Medical rep, HealthRecord record) : this(rep, record.Patient)
        {
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (cmbType.SelectedIndex < 0) errors.Add("please select a type from the list");
                if (string.IsNullOrWhiteSpace(txtDescription.Text)) errors.Add("please enter a description");
                if (string.IsNullOrEmpty(txtDateTime.Text)) errors.Add("please select a valid date and time");
                // All failed checks are joined one per line into a single exception, so the catch
                // shows them together in one alert and nothing is saved.
                if (errors.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                // SelectedItem is cast to ListItem, so GetConsultationTypes must supply ListItem
                // entries. Age is copied from the patient as it is when the consultation is
                // entered.
                var consultation = new Consultation
                {
                    Code = Shared.GenerateCode(),
                    PatientId = _patient.PatientId,
                    TypeId = ((ListItem) cmbType.SelectedItem).Id,
                    Description = txtDescription.Text,
                    StartDate = Convert.ToDateTime(txtDateTime.Text),
                    EnteredOn = Shared.Now,
                    EnteredBy = App.CurrentUser.Username,
                    Age = _patient.Age,
                    IsClosed = false,
                    Vitals = false
                };
                _rep.Save(consultation);
                // Setting DialogResult closes the dialog. It runs only after Save returns, so a
                // save that throws leaves the dialog open with the user's input.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
