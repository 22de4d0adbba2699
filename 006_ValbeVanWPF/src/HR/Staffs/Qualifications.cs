/*
 * Lists qualifications and edits them through the generic TextDialog instead of a dedicated
 * dialog. Each handler creates its own repository, saves or deletes, then reads the full list
 * again and rebinds it through the Models setter. Errors in add, edit and delete are caught and
 * shown with App.Alert, and the list is left unchanged.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class Qualifications
    {
        protected List<Qualification> Models
        {
            // Setting ItemsSource to null before the new list forces a full rebind, and the
            // default collection view is refreshed afterwards.
            set { lst.ItemsSource = null; lst.ItemsSource = value; System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh(); }
        }
        public Qualifications()
        {
            InitializeComponent();
        }

        void This_Loaded(object sender, RoutedEventArgs e)
        {
            var rep = new ValbeVan.Repository.Staffs();
            this.Models = rep.GetQualifications();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new ValbeVan.WPF.Dialogs.TextDialog { Title = "New Qualification" };
                // The dialog's label is reused to caption the input as Description.
                dlg.lbl.Content = "Description";
                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    var rep = new ValbeVan.Repository.Staffs();
                    // No QualificationId is set, so the new entity keeps the type's default id;
                    // the entered text is trimmed before saving.
                    rep.Save(new Qualification { Description = dlg.Text.Trim() });
                    this.Models = rep.GetQualifications();
                }
            }
            catch (System.Exception ex) { App.Alert(ex.Message); }
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (Qualification)lst.SelectedItem;
                    // The current description is passed in as the dialog's starting text.
                    var dlg = new ValbeVan.WPF.Dialogs.TextDialog(model.Description) { Title = "Update Qualification" };
                    dlg.lbl.Content = "Description";
                    dlg.ShowDialog();
                    if (dlg.DialogResult == true)
                    {
                        var rep = new ValbeVan.Repository.Staffs();
                        // The selected QualificationId is copied onto a fresh entity so the save
                        // targets that row; the selected list item itself is not modified.
                        rep.Save(new Qualification { QualificationId = model.QualificationId, Description = dlg.Text.Trim() });
                        this.Models = rep.GetQualifications();
                    }
                }
            }
            catch (System.Exception ex) { App.Alert(ex.Message); }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (Qualification)lst.SelectedItem;
                    if (App.Alert($"Are you sure you want to delete {model.Description}", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        var rep = new ValbeVan.Repository.Staffs();
                        rep.Delete(model);
                        this.Models = rep.GetQualifications();
                    }
                }
            }
            catch (System.Exception ex) { App.Alert("Item could not be deleted, " + ex.Message); }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reserves 100 pixels for the other controls and clamps at zero, e.g. an ActualHeight
            // of 60 gives 0.
            lst.Height = System.Math.Max(0, ActualHeight - 100);
        }
    }
}
