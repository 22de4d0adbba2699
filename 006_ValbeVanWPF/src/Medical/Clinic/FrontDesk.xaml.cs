/*
 * Front desk screen with two lists: patients, which are searched in the repository and filtered
 * locally, and open consultations, which can be filtered, sorted and opened. Starting a
 * consultation goes through UpdateConsultation. It loads the selected customer's patient record,
 * creating one through PatientDialog when it is missing, and refuses if that patient already has
 * an open consultation; otherwise it opens ConsultationDialog. _customers and _consultations hold
 * the last loaded lists, and the Customers and Consultations properties hold what is displayed,
 * derived from them. Each dialog result or dirty flag decides whether the matching list is
 * reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Medical.Clinic
{
    /// <summary>
    /// Interaction logic for FrontDesk.xaml
    /// </summary>
    public partial class FrontDesk : UserControl
    {
        private readonly Repository.Medical _rep = new Repository.Medical();
        private bool _descending;
        private string _path = string.Empty;
        /// <summary>
        /// These are the last lists loaded from the repository. Keyboard filters always start from
        /// them, so deleting characters widens the match again.
        /// </summary>
        private List<Data.CustomerView> _customers;
        private List<Data.ConsultationView> _consultations;

        protected List<Data.CustomerView> Customers
        {
            get
            {
                return (List<Data.CustomerView>)lstPatients.ItemsSource;
            }
            set
            {
                lstPatients.ItemsSource = null;
                // The shown patient list is always ordered by FullName, whatever order the
                // repository or a filter produces.
                lstPatients.ItemsSource = value.OrderBy(x => x.FullName).ToList();
                CollectionViewSource.GetDefaultView(lstPatients.ItemsSource).Refresh();
            }
        }

        protected List<Data.ConsultationView> Consultations
        {
            get
            {
                return (List<Data.ConsultationView>)lstConsultations.ItemsSource;
            }
            set
            {
                lstConsultations.ItemsSource = null;
                lstConsultations.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lstConsultations.ItemsSource).Refresh();
                // Clearing the selection after each reload, filter or sort keeps the view command
                // from acting on a row picked in the previous list.
                lstConsultations.SelectedIndex = -1;
            }
        }

        public FrontDesk()
        {
            InitializeComponent();
        }

        private void This_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
            RefreshConsultations();
        }

        private void RefreshList()
        {
            try
            {
                // txtQ is sent to the repository here as the search term; txtQ_KeyUp only narrows
                // the rows already loaded.
                _customers = _rep.GetCustomerViews(txtQ.Text);
                Customers = _customers;
                lstPatients.Focus();
                // The list is collapsed when the search finds nobody.
                lstPatients.Visibility = lstPatients.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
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
                // Both Tags and the query are lowercased, so matching ignores case. A null
                // _customers before the first load throws into the empty catch and leaves the list
                // unchanged.
                Customers = _customers.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch { }
        }

        private void txtQ_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking clears the filter and shows the whole last loaded list without a new
            // query.
            txtQ.Text = string.Empty;
            Customers = _customers;
        }

        private void lmRefreshPatients_Click(object sender, RoutedEventArgs e)
        {
            txtQ.Text = string.Empty;
            RefreshList();
        }

        private void btnSearchPatient_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmAddPatient_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dg = new Admin.Transactors.PatientDialog(_rep);
                dg.ShowDialog();
                // DialogResult is a nullable bool, so comparing with true treats a dialog closed
                // without a result as cancelled.
                if (dg.DialogResult == true)
                {
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmEditPatient_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstPatients.SelectedIndex >= 0)
                {
                    var dg = new Admin.Transactors.PatientDialog(_rep, (Data.CustomerView)lstPatients.SelectedItem);
                    dg.ShowDialog();
                    if (dg.DialogResult == true)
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

        private void lmNewConsultation_Click(object sender, RoutedEventArgs e)
        {
            UpdateConsultation();
        }

        protected void UpdateConsultation()
        {
            try
            {
                if (lstPatients.SelectedIndex >= 0)
                {
                    var customerView    = (Data.CustomerView)lstPatients.SelectedItem;
                    // This call may show PatientDialog, and it throws if the user cancels it,
                    // which aborts the new consultation.
                    var patient         = GetPatient(customerView);

                    // Only one open consultation per patient is allowed. The exception ends in the
                    // catch below as an alert.
                    if (patient.Consultations.Any(x => !x.IsClosed)){
                        throw new InvalidOperationException("You can't have multiple open consultations for this patient");
                    }

                    var dg              = new ConsultationDialog(_rep, patient);
                    dg.ShowDialog();
                    if (dg.DialogResult == true){
                        RefreshConsultations();
                    }
                }                
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private Entities.Patient GetPatient(Data.CustomerView customerView)
        {
            // Loads the full customer record, since the list row supplies only its Id, to see
            // whether a patient record exists.
            var customer = _rep.GetCustomer(customerView.Id);
            if (customer.Patient != null)
                return customer.Patient;

            var dg = new Admin.Transactors.PatientDialog(_rep, customerView);
            dg.ShowDialog();            
            if (dg.DialogResult == true)
            {
                // After the dialog saves, the patient is read back by CustomerId so the caller
                // gets the newly created record with its Consultations.
                return _rep.GetPatient(customer.CustomerId);
            }
            throw new InvalidOperationException("You must update patient record to continue");
        }

        protected void UpdateAppointment(int id =0)
        {
        }

        private void RefreshConsultations()
        {
            try
            {
                _consultations  = _rep.GetOpenConsultationViews();
                Consultations   = _consultations;
            }
            catch(Exception ex)
            {
                App.Alert(ex.Message);
            }            
        }

        private void lmViewConsultation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(lstConsultations.SelectedIndex >= 0)
                {
                    var dg = new ConsultationDetailsDialog(_rep,new Repository.Stocks(), (Data.ConsultationView)lstConsultations.SelectedItem);
                    dg.ShowDialog();
                    // Reloads only when the details dialog reports a change.
                    if (dg.IsDirty){
                        RefreshConsultations();
                    }
                }               
            }
            catch(Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtConsultationQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                Consultations = _consultations.Where(x => x.Tags.Contains(txtConsultationQ.Text.ToLower())).ToList();
            }
            catch { }
        }

        private void lmRefreshConsultations_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshConsultations();
                // The filter box is cleared after reloading so it matches the unfiltered list now
                // shown.
                txtConsultationQ.Text = "";
                lstConsultations.Focus();
            }
            catch { }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // _path and _descending are passed by ref so the sort column and direction from one
            // header click carry into the next.
            Consultations = Common.OrderGridView(Consultations, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lstConsultations.Height = Math.Max(0, this.ActualHeight - 155);
            lstPatients.Height      = this.ActualHeight - 83;
            lstConsultations.Height = Math.Max(0, this.ActualHeight - 83);
            lstConsultations.Width  = pnRecords.ActualWidth - 1;
        }
        
    }
}
