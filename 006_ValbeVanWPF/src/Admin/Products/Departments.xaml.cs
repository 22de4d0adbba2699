/*
 * Loads departments from a Products repository into the list, filters them in memory as the user
 * types, and adds, renames or deletes one through a text dialog followed by a full reload. _models
 * keeps the last full load, while the Models setter only rebinds the list control. A filter
 * therefore never loses items, and every save or delete calls RefreshList to bring both back in
 * step with the store. Each handler catches repository errors and shows them through App.Alert
 * instead of letting them escape.
 */
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>
    /// Interaction logic for Departments.xaml: the departments of Products.GetDepartments, saved
    /// and deleted through the same repository.
    /// </summary>
    public partial class Departments : UserControl
    {
        private readonly Repository.Products _rep = new Repository.Products();
        /// <summary>
        /// The last full, unfiltered load; the search box filters from it, and only RefreshList
        /// replaces it.
        /// </summary>
        protected List<Department> _models;

        protected List<Department> Models
        {
            set
            {
                // Setting null first makes the control drop its old items even when the same list
                // instance is passed back in.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public Departments()
        {
            InitializeComponent();
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                _models = _rep.GetDepartments();
                Models = _models;
            }
            catch (Exception ex)
            {
                App.Alert("Failed to load items, " + ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Case-insensitive substring match by lowering both sides, e.g. typing "BEV" keeps
            // "Beverages"; an empty box keeps every department because every string contains the
            // empty string.
            Models = _models.Where(x => x.Description.ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new TextDialog { Title = "New Department" };
                dlg.lbl.Content = "Description";
                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    // A new department gets an empty UniversalId and the default DepartmentId; the
                    // reload that follows shows it as stored.
                    _rep.Save(new Department { Description = dlg.Text.Trim(), UniversalId = "" });
                    RefreshList();
                }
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
                // SelectedIndex is -1 when nothing is selected, so the menu item then does
                // nothing.
                if (lst.SelectedIndex >= 0)
                {
                    var model = (Department)lst.SelectedItem;
                    var dlg = new TextDialog(model.Description) { Title = "Update Department" };
                    dlg.lbl.Content = "Description";
                    dlg.ShowDialog();
                    // Only the description comes from the dialog; the id, margin, taxable flag and
                    // universal id are carried over from the selected row, so the other values
                    // stay as they were.
                    if (dlg.DialogResult == true)
                    {
                        // Save copies Description and Margin onto the stored department.
                        _rep.Save(new Department { DepartmentId = model.DepartmentId, Description = dlg.Text.Trim(), Margin = model.Margin, Taxable = model.Taxable, UniversalId = model.UniversalId });
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (Department)lst.SelectedItem;
                    // App.Alert returns the MessageBoxResult here, and the delete runs only on
                    // Yes.
                    if (App.Alert("Are you sure you want to delete " + model.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(model);
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Subtracts a fixed 108 from the control's height; Math.Max clamps the result at 0
            // because WPF rejects a negative Height.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
