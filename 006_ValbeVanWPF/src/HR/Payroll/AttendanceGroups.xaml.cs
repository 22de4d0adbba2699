/*
 * Lists attendance groups from the payroll repository, sorted by description, and lets the user
 * add, edit or delete them. Add and edit hand the shared repository to AttendanceGroupDialog and
 * reload the list only when the dialog closes with a true result. Delete asks for confirmation,
 * deletes through the repository and reloads with the same GroupId > 0 filter. The list height
 * follows the control's size.
 */
using System;
using System.Collections.Generic;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System.Windows.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace ValbeVan.WPF.HR.Payroll
{
    public partial class AttendanceGroups : UserControl
    {
        protected List<AttendanceGroup> Models
        {
            get {
                return (List<AttendanceGroup>)lst.SelectedItems;
            }
            set {
                // Clearing ItemsSource first makes the control drop its old items before it binds
                // the new description-ordered copy, even when the same objects come back.
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(d=>d.Description).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private readonly Repository.Payrolls _rep = new Repository.Payrolls();

        public AttendanceGroups()
        {
            InitializeComponent();
            LoadData();
        }

        /// <summary>
        /// Only groups with GroupId above 0 are shown, so rows with an id of 0 or below never reach
        /// the list.
        /// </summary>
        private void LoadData() =>
            Models = _rep.GetAttendanceGroups().Where(x => x.GroupId > 0).ToList();

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try {
                var win = new AttendanceGroupDialog(_rep);
                win.ShowDialog();
                // This control saves nothing itself. It only reloads when the dialog reports
                // success.
                if (win.DialogResult ?? false) {
                    LoadData();
                }
            } catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try {
                if (lst.SelectedIndex >= 0) {
                    var model = (AttendanceGroup)lst.SelectedItem;
                    var win = new AttendanceGroupDialog(_rep, model);
                    win.ShowDialog();
                    if (win.DialogResult.Value) {
                        LoadData();
                    }
                }
            } catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try {
                if (lst.SelectedIndex >= 0) {
                    var model = (AttendanceGroup)lst.SelectedItem;
                    if (App.Alert($"Are you sure you want to delete {model.Description}", MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                        _rep.Delete(model);
                        Models = _rep.GetAttendanceGroups().Where(x => x.GroupId > 0).ToList();
                    }
                }
            } catch (Exception ex) { App.Alert("Item could not be deleted, " + ex.Message); }
        }

        /// <summary>
        /// Leaves the top panel's height plus 60 pixels free. With ActualHeight 500 and a 40-pixel
        /// TopPanel the list gets 400, and Math.Max stops a too-small control from producing a
        /// negative height.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e) => lst.Height = Math.Max(0, ActualHeight - (TopPanel.ActualHeight+60));
    }
}
