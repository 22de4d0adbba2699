/*
 * Lists asset categories sorted by description and lets the user add, rename and delete them.
 * Every change goes through the single Account repository instance held by the control. Each
 * successful change is followed by a fresh GetAssetCategories call, so the list shows what the
 * repository returns rather than edits kept in memory. Each handler catches its own exception and
 * shows the message with App.Alert, so a failed save or delete leaves the list as it was.
 */
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Accounting.Assets
{
    /// <summary>
    /// Interaction logic for AssetCategories.xaml: the categories of Account.GetAssetCategories,
    /// saved and deleted through the same repository.
    /// </summary>
    public partial class AssetCategories : UserControl
    {
        /// <summary>
        /// One repository serves both the load and every change for the life of the control.
        /// </summary>
        private readonly Repository.Account _rep = new Repository.Account();

        protected List<AssetCategory> Models
        {
            set
            {
                // Clearing the source first drops the old binding before the new list is bound.
                lst.ItemsSource = null;
                // Sorts here so every caller gets description order; ToList binds a new list, so
                // later changes to the passed list do not reach the view.
                lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public AssetCategories()
        {
            InitializeComponent();
            // Loads once at construction; after that the list reloads only after a save or delete.
            Models = _rep.GetAssetCategories();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new TextDialog { Title = "New Asset Category" };
                dlg.lbl.Content = "Description";
                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    // The typed text is trimmed and no other check is made here; no Id is set,
                    // which marks the category as new.
                    _rep.Save(new AssetCategory { Description = dlg.Text.Trim() });
                    Models = _rep.GetAssetCategories();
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
                // Does nothing when no row is selected.
                if (lst.SelectedIndex >= 0)
                {
                    var model = (AssetCategory)lst.SelectedItem;
                    var dlg = new TextDialog(model.Description) { Title = "Update Asset Category" };
                    dlg.lbl.Content = "Description";
                    dlg.ShowDialog();
                    if (dlg.DialogResult == true)
                    {
                        // Saves a new object carrying the selected Id rather than changing the
                        // bound item, so that row keeps its old description if saving fails.
                        _rep.Save(new AssetCategory { Id = model.Id, Description = dlg.Text.Trim() });
                        Models = _rep.GetAssetCategories();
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
                    var model = (AssetCategory)lst.SelectedItem;
                    // Only a Yes answer deletes; any other answer leaves the category in place.
                    if (App.Alert("Are you sure you want to delete " + model.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // The bound item itself is passed to Delete.
                        _rep.Delete(model);
                        Models = _rep.GetAssetCategories();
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
            // Keeps the list 105 pixels shorter than the control, clamped at zero because WPF does
            // not accept a negative Height.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }
    }
}
