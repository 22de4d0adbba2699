/*
 * Dialog for picking one patient. A repository search fills a list, typing in the query box
 * narrows that cached result locally, and Submit closes the dialog only when a patient is
 * selected. _patients keeps the last repository result, while Patients is the sorted, possibly
 * filtered list on screen. Callers read the choice through Patient after a true dialog result.
 */
using FirstFloor.ModernUI.Windows;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Medical.Clinic
{
    public partial class SearchPatientsDialog : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        public ValbeVan.Repository.Medical _rep;
        public List<PatientModel> _patients;
        public List<PatientModel> Patients
        {
            get { return ((List<PatientModel>)this.lst.ItemsSource); }
            // Clearing ItemsSource first and refreshing the default view forces the list to
            // rebind. The value is copied and sorted by FullName, so the getter returns that
            // sorted copy rather than the list passed in.
            set
            {
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value.OrderBy(x => x.FullName).ToList();
                CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }

        public SearchPatientsDialog(ValbeVan.Repository.Medical rep)
        {
            InitializeComponent();
            _rep = rep;
            Search(txtQ.Text);
            // Search selects the first match; resetting to -1 leaves nothing chosen until the user
            // clicks one.
            lst.SelectedIndex = -1;
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            this.Buttons.First().Click += Submit_Click;
        }

        public PatientModel Patient { get { return (PatientModel)this.lst.SelectedItem; } }

        private void Search(string txt = "")
        {
            // Only this call queries the repository; key presses filter the stored result instead.
            _patients = _rep.SearchPatientModels(txt);
            Patients = _patients;
            this.lst.SelectedIndex = 0;
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Search(txtQ.Text);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Case-insensitive substring match on Tags against the cached results; for
                // example, typing "an" keeps a patient whose Tags contain "Ann".
                Patients = _patients.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a selection, the exception becomes an alert and DialogResult stays
                // unset, so the dialog remains open.
                if (lst.SelectedIndex < 0)
                    throw new InvalidOperationException("Please search for and select a patient");
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
