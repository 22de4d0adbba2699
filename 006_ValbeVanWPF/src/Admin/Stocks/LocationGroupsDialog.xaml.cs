/*
 * Lets an admin browse, filter, add, edit and delete location groups, each belonging to a store.
 * RefreshGroups loads every group into _groups and pushes it through Models, which sorts it and
 * binds it to the list. Typing in the search box filters that cached _groups copy without going
 * back to the repository. New and Edit open LocationGroupDialog with the user's stores, and Delete
 * asks first; each saves or deletes through the repository, then reloads the list.
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Stocks
{
    using Products = ValbeVan.Repository.Products;
    public partial class LocationGroupsDialog
    {
        /// <summary>
        /// Repository used for every load, save and delete in this dialog.
        /// </summary>
        private readonly Products _rep = new Products();
        /// <summary>
        /// Full unfiltered result of the last load; searches filter this list, not the bound one.
        /// </summary>
        private List<LocationGroup> _groups = new List<LocationGroup>();
        public LocationGroupsDialog()
        {
            InitializeComponent();
            Buttons = new[] { CloseButton };
        }
        protected List<LocationGroup> Models
        {
            // The cast holds because the setter always assigns a List made by ToList.
            get => (List<LocationGroup>)lst.ItemsSource;
            set
            {
                lst.ItemsSource = null;
                // Sorts by store name, then description, and binds a new list rather than the
                // caller's.
                lst.ItemsSource = value.OrderBy(x => x.Store.Name).ThenBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                // Selects the first row when there is one, so Model has a value after each rebind.
                if (lst.Items.Count > 0)
                    lst.SelectedIndex = 0;
            }
        }
        protected LocationGroup Model => (LocationGroup)lst.SelectedItem;
        public void RefreshGroups()
        {
            _groups = _rep.GetLocationGroups();
            // Clears the search so the box matches the unfiltered list that is bound next.
            txtQ.Text = string.Empty;
            Models = _groups;
            lst.Focus();
        }
        private List<Store> GetAvailableStores()
        {
            return _rep.GetStores(App.CurrentUser);
        }
        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Lowercases the query; TextContains lowercases the source too, so matching
                // ignores case and an empty query keeps every group.
                string txt = txtQ.Text == string.Empty ? string.Empty : txtQ.Text.ToLower();
                Models = _groups.Where(x => TextContains(x.Description, txt) ||
                                     TextContains(x.Store?.Name, txt)).ToList();

            }
            catch
            { }
        }

        /// <summary>
        /// A null source counts as empty text. For example, "ab" matches the description "Aisle
        /// AB".
        /// </summary>
        static bool TextContains(string source, string text) => (source ?? string.Empty).ToLower().Contains(text);
        private void lmNew_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {

                var dlg = new LocationGroupDialog();
                dlg.cmbStores.ItemsSource = GetAvailableStores();
                dlg.ShowDialog();
                // A closed or cancelled dialog yields null here, which counts as false, so nothing
                // is saved.
                if (dlg.DialogResult.GetValueOrDefault())
                {
                    _rep.Save(dlg.Model);
                    RefreshGroups();
                }
            }
            catch (System.Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmEdit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0)
                    return;

                var model = Model;
                var dlg = new LocationGroupDialog
                {
                    Title = "Update Location Group",
                    Id = model.Id
                };
                dlg.cmbStores.ItemsSource = GetAvailableStores();
                dlg.txtName.Text = model.Description;
                // First throws when no available store has the group's StoreId, and the catch
                // below reports that as an alert.
                dlg.cmbStores.SelectedItem = dlg.cmbStores.ItemsSource.Cast<Store>().First(x => x.StoreId == model.StoreId);
                dlg.ShowDialog();
                if (dlg.DialogResult.GetValueOrDefault())
                {
                    _rep.Save(dlg.Model);
                    RefreshGroups();
                }
            }
            catch (System.Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0) return;

                // Deletes only when the answer's text, lowercased, is "yes".
                if (App.Alert("Are you sure you want to delete " + this.Model.Description, System.Windows.MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                {
                    _rep.Delete(Model);
                    RefreshGroups();
                }

            }
            catch (System.Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            RefreshGroups();
        }
    }


}
