/*
 * Shows recent staff logs in a sortable, searchable list and lets the user add entries. The full
 * list from the repository is kept in _models. The Models property controls what is displayed, so
 * searching and sorting only change the view. After a successful add, the list is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class Logs
    {
        private bool _descending = false;
        private readonly ValbeVan.Repository.Staffs _rep = new ValbeVan.Repository.Staffs();
        private string _path = string.Empty;
        /// <summary>
        /// Full unfiltered list from the last reload. Search always filters from this list, never
        /// from what is currently shown.
        /// </summary>
        protected List<StaffLogView> _models;

        public Logs()
        {
            InitializeComponent();
        }

        protected List<StaffLogView> Models
        {
            get { return (List<StaffLogView>) lst.ItemsSource; }
            set
            {
                // The source is cleared first so that rebinding works even when the same list
                // instance is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Reload()
        {
            // The search box is cleared so the fresh, unfiltered list matches what the box shows.
            txtSearch.Text = "";
            _models = _rep.GetRecentStaffLogs();
            Models = _models;
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // _path and _descending are passed by ref, so the sort column and direction carry over
            // between header clicks.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader) sender, ref _path, ref _descending);
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            Reload();
        }

        private void txtSearch_OnTextChanged(object sender, string e)
        {
            // Keeps the logs whose Tags contain the typed text.
            Models = _models.Where(x => x.Tags.Contains(e)).ToList();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Staff choices are limited to the current user's outlet.
                var dialog = new LogDialog(_rep)
                {
                    cmbStaffs = {ItemsSource = _rep.GetStaffs(App.CurrentUser.Staff.OutletId)},
                    cmbCategories = {ItemsSource = _rep.GetLogCategories()}
                };
                dialog.ShowDialog();
                // The list is reloaded only when the dialog reports a successful save.
                if (dialog.DialogResult.Value)
                {
                    Reload();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list fills the height left below the top panel, with a 60-unit margin. For
            // example, a height of 700 with a top panel of 80 gives 560.
            lst.Height = (ActualHeight - (TopPanel.ActualHeight + 60));
        }
    }
}
