/*
 * Shows the clinic's appointments as a sortable, searchable list and opens dialogs to schedule new
 * appointments or open a selected one. RefreshList loads the appointments from the repository,
 * sorts them by date and keeps them in _appointments. The search box filters that cached copy
 * rather than querying again. Models is the only path into the ListView, and a confirmed dialog
 * triggers a full reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Repository;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Medical.Clinic
{
    /// <summary>
    /// Interaction logic for Appointments.xaml
    /// </summary>
    public partial class Appointments : UserControl
    {
        /// <summary>
        /// Sort column path and direction live in fields and are passed by ref, so the helper can
        /// update them and the next header click sees the new state.
        /// </summary>
        private readonly ValbeVan.Repository.Medical _rep = new ValbeVan.Repository.Medical();
        private string _path = string.Empty;
        private List<HealthRecord> _appointments = new List<HealthRecord>();
        private bool _descending;

        public Appointments()
        {
            InitializeComponent();
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        protected List<HealthRecord> Models
        {
            get => (List<HealthRecord>) lst.ItemsSource;

            set
            {
                // Clearing the source first makes the ListView rebind even when the new list holds
                // the same rows.
                lst.ItemsSource = null;
                // Each assignment is bound in the order it is given.
                lst.ItemsSource = value
                    .ToList();

                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                // The cached, date-ordered copy is what the search filter works on.
                _appointments = _rep.GetAppointments().OrderBy(x => x.Date).ToList();
                Models = _appointments;

                // The search text is cleared because the list now shows every appointment again.
                txtQ.Text = "";
                lst.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Matching is a case-insensitive substring test on either the description or the
                // patient's full name, so typing "FLU" keeps a row described as "flu shot".
                Models = _appointments
                    .Where(x => x.Description.ToLower().Contains(txtQ.Text.ToLower())
                                || x.Patient.FullName.ToLower().Contains(txtQ.Text.ToLower()))
                    .ToList();
            }
            catch{}
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new ScheduleDialog(_rep);
                dlg.ShowDialog();
                
                // The list is reloaded only when the dialog ends with a true result.
                if (dlg.DialogResult.Value)
                {
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no selection, nothing happens.
                if (lst.SelectedIndex >= 0)
                {
                    // Opens the consultation of the selected appointment's patient.
                    var dlg = new ConsultationDialog(_rep, (HealthRecord)lst.SelectedItem);
                    dlg.ShowDialog();
                    if (dlg.DialogResult == true)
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

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list height follows the control's height minus 105, and Math.Max stops it going
            // negative. For example, 500 gives 395, and 80 gives 0.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }
    }
}
