/*
 * User control that lists manufacturers and lets the user search, sort, add, edit, merge and
 * delete them. RefreshList loads the manufacturers from one repository, sorted by name, into
 * _models, the unfiltered copy, while Models is whatever the list currently shows. Search filters
 * _models into Models, column clicks reorder Models using _path and _descending as the remembered
 * sort state, and every action that changes data reloads through RefreshList. The same repository
 * instance is handed to ManufacturerDialog, so the dialog's saves go through it.
 */
using ValbeVan.Entities;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>Interaction logic for manufacturers.xaml</summary>
    public partial class Manufacturers : UserControl
    {
        private readonly Repository.Products _rep = new Repository.Products();
        private string _path = string.Empty;

        /// <summary>
        /// Clearing ItemsSource before assigning forces the list to rebind even when the same list
        /// instance is passed in again; the default view refresh then redraws it.
        /// </summary>
        protected List<Manufacturer> Models
        {
            get { return (List<Manufacturer>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public Manufacturers()
        {
            InitializeComponent();
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                // Keeps the full sorted list so later searches filter from it rather than from an
                // already filtered view.
                _models = _rep.GetManufacturers().OrderBy(x => x.Name).ToList();
                Models = _models;
                lst.Focus();
            }
            catch (Exception ex)
            {
                // On failure Models is not reassigned, so the previously shown list stays on
                // screen.
                App.Alert("Failed to load items, " + ex.Message);
            }
        }

        protected List<Manufacturer> _models;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // _path and _descending are passed by reference so the sort state that
            // Common.OrderGridView works with lives in this control between header clicks.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private bool _descending;
        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Case-insensitive substring match on Name against the whole loaded set, e.g. "ac"
            // matches "Acme"; an empty box matches every item.
            Models = _models.Where(x => x.Name.ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            Window dlg = new ManufacturerDialog(_rep);
            dlg.ShowDialog();
            // Reloads only when the dialog reports a successful submit.
            if (dlg.DialogResult.Value)
                RefreshList();
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            if (lst.SelectedIndex >= 0)
            {
                var m = (Manufacturer)lst.SelectedItem;
                // Passing the selected row's id makes the dialog's Model carry that manufacturer's
                // id; the name box is pre-filled from the row.
                var dlg = new ManufacturerDialog(_rep) { Title = "Update Manufacturer", ManufacturerId = m.ManufacturerId };
                dlg.txtName.Text = m.Name;
                dlg.ShowDialog();
                if (dlg.DialogResult.Value)
                    RefreshList();
            }
        }

        private void lmMerge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // Merging needs at least two selected items; with one selected nothing
                    // happens.
                    var items = lst.SelectedItems.Cast<Manufacturer>().ToList();
                    if (items.Count() > 1)
                    {
                        if (App.Alert("Are you sure you want to merge these items\n" + "\n- " + string.Join("\n- ", items.Select(x => x.Name)), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            // The whole selection goes to the repository in one call, then the
                            // list reloads from the repository.
                            _rep.Merge(items);
                            RefreshList();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // SelectedItem is the first selected row, so only that one manufacturer is
                    // offered for deletion.
                    var m = (Manufacturer)lst.SelectedItem;
                    // Compares the MessageBoxResult's name in lower case, so only the Yes button
                    // proceeds.
                    if (App.Alert("Are you sure you want to delete " + m.Name, MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                    {
                        _rep.Delete(m);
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
            // Keeps the list 108 units shorter than the control, e.g. a control 600 high gives a
            // list 492 high.
            lst.Height = (this.ActualHeight - 108);
        }
    }
}
