/*
 * Shows up to 1000 patients matching the search box in a sortable list, filters it by tags as the
 * user types, and opens PatientDialog to add or edit. _patients keeps the last fetched result and
 * Models is what the list shows, so key-up filtering and column sorting work on the fetched data
 * without querying again. Users with the merge role can merge several selected patients into one.
 * Reload swaps the page for a fresh instance of the same type.
 */
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Data;
using ValbeVan.WPF.Dialogs;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Admin.Transactors
{
    using Medical = ValbeVan.Repository.Medical;
    /// <summary>
    /// Interaction logic for Patients.xaml
    /// </summary>
    public partial class Patients
    {
        #region Declarations
        /// <summary>
        /// One repository instance, shared with every PatientDialog opened from this page.
        /// </summary>
        private readonly Medical _rep = new Medical();
        /// <summary>
        /// Last result fetched from the repository; tag filtering starts from this list, not from
        /// what is shown.
        /// </summary>
        protected List<PatientView> _patients;
        /// <summary>
        /// Sort direction and column path are kept here and passed by reference, so OrderGridView
        /// can update them on each header click.
        /// </summary>
        private bool _descending;
        string _path = string.Empty;
        #endregion

        #region Constructors

        public Patients()
        {
            InitializeComponent();

            if (App.CurrentUser.HasRole(Roles.MergePatient))
            {
                // The merge menu item is shown to users with the merge role by taking the page's
                // own visibility.
                lmMerge.Visibility = this.Visibility;
            }
        }
        #endregion

        #region Properties
        protected List<PatientView> Models
        {
            get { return (List<PatientView>)lst.ItemsSource; }
            // Clearing ItemsSource first makes the list rebind even when the same list instance is
            // assigned again.
            set { lst.ItemsSource = null; lst.ItemsSource = value; CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();}
        }
        #endregion

        #region Methods
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }
        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }
        private void RefreshList()
        {
            try
            {
                // Queries at most 1000 patients matching the search text, then shows them ordered
                // by full name.
                _patients = _rep.GetPatientViews(txtQ.Text, 1000);
                Models = _patients.OrderBy(x => x.FullName).ToList();
                lst.Focus();
                // The list is collapsed when the query returns nothing.
                lst.Visibility = lst.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Filters the last fetched patients by their tags on every key release, without a new
            // query.
            Models = _patients.Where(x => x.Tags.Search(txtQ.Text)).ToList();

        }
        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the search text first makes the refresh fetch without a filter.
            txtQ.Text = string.Empty;
            RefreshList();
        }
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var window = new PatientDialog(_rep);
                window.ShowDialog();
                // The list is reloaded only when the dialog was submitted.
                if (window.DialogResult.Value) { RefreshList(); }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Editing does nothing unless a patient is selected.
                if (lst.SelectedIndex >= 0)
                {
                    var window = new PatientDialog(_rep, (PatientView)lst.SelectedItem);
                    window.ShowDialog();
                    if (window.DialogResult.Value) { RefreshList(); }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion

        private void lmMerge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A merge needs at least two selected patients.
                if (lst.SelectedItems.Count > 1)
                {
                    var model = lst.SelectedItems.Cast<PatientView>().ToList();
                    // The user picks which of the selected patients to keep; each entry shows
                    // name, phone, email and code.
                    var diag = new SelectDialog(model.Select(x => new ListItem
                    {
                        Id = x.Id,
                        Description = $"{x.FullName} {x.MobileNo} {x.EmailAddress} {x.Code}",
                        Key = x.UniversalId,
                    }).ToList(), "", null, false) { Title = "MERGER PATIENTS" };
                    diag.ShowDialog();
                    if (diag.DialogResult.GetValueOrDefault())
                    {
                        // The confirmation names the kept patient and lists every selected
                        // patient, since the merge cannot be undone.
                        if (App.Alert($"Are you sure you want to merge these patients into\n{diag.Item.Description} because this action cannot be reversed\n\n- {string.Join("\n- ", model.Select(x => x.FullName))}", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            // The kept patient is found among the selected ones by the id chosen
                            // in the dialog.
                            _rep.Merge(model, model.First(x => x.Id == diag.Item.Id));
                            RefreshList();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Patients could not be merged, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list fills the page height less 105 pixels, never below zero.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }

        public void Reload()
        {
            // Expects the page to sit directly in a StackPanel; the new instance takes the panel's
            // height and replaces every child of the panel.
            var panel = (StackPanel) this.Parent;
            var control = (UserControl)Activator.CreateInstance(this.GetType()); //gets empty instance of the current object type
            control.Height = panel.ActualHeight;
            panel.Children.Clear();
            panel.Children.Add(control);
        }
    }
}
