/*
 * Lists designations and lets the user add, edit or delete them, sharing one repository instance
 * with each DesignationDialog it opens. After any successful change the whole list is fetched
 * again and rebound through Models rather than patched in place.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class Designations
    {
        protected List<Designation> Models
        {
            // Setting ItemsSource to null before the new list forces the list to rebind, and the
            // default collection view over it is then refreshed.
            set { lst.ItemsSource = null; lst.ItemsSource = value; System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh(); }
        }
        private readonly ValbeVan.Repository.Staffs _rep = new ValbeVan.Repository.Staffs();
        public Designations()
        {
            InitializeComponent();
        }

        void LoadDesignations()
        {
            this.Models = _rep.GetDesignations();
        }

        void This_Loaded(object sender, RoutedEventArgs e)
        {
            LoadDesignations();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new DesignationDialog(_rep);
            dlg.ShowDialog();
            // Only a successful Submit sets DialogResult to true; cancelling or closing leaves it
            // false or null, and the reload is skipped.
            if (dlg.DialogResult == true) LoadDesignations();
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            if (lst.SelectedIndex >= 0)
            {
                var dlg = new DesignationDialog(_rep, (Designation)lst.SelectedItem);
                dlg.ShowDialog();
                if (dlg.DialogResult == true) LoadDesignations();
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (Designation)lst.SelectedItem;
                    // Deletion runs only after a Yes answer; any repository error is shown with a
                    // prefix and the displayed list is left as it was.
                    if (App.Alert("Are you sure you want to delete " + model.Description,
                            MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(model);
                        LoadDesignations();
                    }
                }
            }
            catch (System.Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reserves 100 pixels for the other controls and clamps at zero, so an ActualHeight of
            // 80 gives a list height of 0 rather than a negative value.
            lst.Height = System.Math.Max(0, ActualHeight - 100);
        }
    }
}
