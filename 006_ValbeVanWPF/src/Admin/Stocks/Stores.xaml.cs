/*
 * Admin page that lists stores and lets the user add, edit and delete them, or delete one store
 * while moving its records into another. RefreshList reloads from the repository into _models,
 * which is the master list that search filters against. It then hands that list to the Models
 * property, which binds the list and decides whether the merge menu is shown. Dialog actions
 * reload the list only when their dialog returns true. Column header clicks reorder the bound list
 * and keep the sort column and direction between clicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class Stores
    {
        private readonly Repository.Stores _rep = new Repository.Stores();

        /// <summary>
        /// Common.OrderGridView updates the sort direction and column path through ref, so they
        /// carry over between header clicks.
        /// </summary>
        private bool _descending;
        private string _path = string.Empty;
        /// <summary>
        /// Holds the full role-filtered list from the last reload. Search filters copies of it, so
        /// clearing the search box brings back every store.
        /// </summary>
        protected List<Entities.Store> _models;

        public Stores()
        {
            this.InitializeComponent();
            // Reloads the current user before the first refresh so that role checks reflect the
            // stored user.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                var stores = _rep.GetStores();
                // Directors see every store, while other users never see controlled stores. The
                // result is sorted by name.
                _models = (App.CurrentUser.HasRole(Roles.Director) ? stores : stores.Where(x => !x.IsControlled)).OrderBy(x => x.Name).ToList();

                Models = _models;
                lst.Focus();
            }
            catch (Exception ex)
            {
                App.Alert("Failed to load items, " + ex.Message);
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Filters by name, ignoring case. The result keeps the name order of _models, so a
            // column sort applied earlier is not carried over.
            this.Models = _models.Where(x => x.Name.ToLower().Contains(this.txtQ.Text.ToLower())).ToList();
        }
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            var form = new StoreDialog(_rep);
            form.ShowDialog();
            // Reloads only when the dialog reports that the store was saved.
            if (form.DialogResult == true)
                RefreshList();
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            if (this.lst.SelectedIndex >= 0)
            {
                var form = new StoreDialog(_rep, this.lst.SelectedItem as Store);
                form.ShowDialog();
                if (form.DialogResult == true)
                    RefreshList();
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.lst.SelectedIndex >= 0)
                {
                    var model = (Entities.Store)this.lst.SelectedItem;
                    var res = App.Alert("Are you sure you want to delete " + model.Name, MessageBoxButton.YesNo);

                    // The dialog result is compared as lowercase text, so only a Yes answer
                    // deletes.
                    if (res.ToString().ToLower() == "yes")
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

        private void lmDeleteMerge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.lst.SelectedIndex >= 0)
                {
                    var model = (Entities.Store)this.lst.SelectedItem;
                    // Merge targets are the other stores currently shown, so an active search
                    // narrows the choice.
                    var mergeStores = Models.Where(x => x.StoreId != model.StoreId).ToList();
                    if (mergeStores.Count == 0)
                    {
                        throw new InvalidOperationException("You must select a store to continue");
                    }

                    Entities.Store store;
                    // A single candidate is used without asking; for example, two listed stores
                    // leave one target and no picker. Otherwise StoreSetupDialog lets the user
                    // choose, and cancelling it aborts through the exception below.
                    if (mergeStores.Count == 1)
                    {
                        store = mergeStores.First();
                    }
                    else
                    {
                        var form = new StoreSetupDialog(true) { cmbStores = { ItemsSource = mergeStores } };
                        form.ShowDialog();
                        if (form.DialogResult != true)
                        {
                            throw new InvalidOperationException("You must select a store to continue");
                        }

                        store = form.Store;
                    }

                    var res = App.Alert("You are about to delete " + model.Name + " from the list of stores" +
                                        "\n\n- All transactions and orders will be transfered to " + store.Name +
                                        "\n- All attached product locations will be deleted" +
                                        "\n\nAre you sure you want to continue?", MessageBoxButton.YesNo);

                    if (res.ToString().ToLower() == "yes")
                    {
                        // Passes the store being removed and the target's id, then the page
                        // reloads.
                        _rep.DeleteAndMerge(model, store.StoreId);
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
            // The list height follows the page height less 108 and is clamped at 0; for example, a
            // height of 500 gives 392 and a height of 80 gives 0.
            this.lst.Height = Math.Max(0, this.ActualHeight - 108);
        }

        protected List<Entities.Store> Models
        {
            get => (List<Entities.Store>)this.lst.ItemsSource;
            set
            {
                // Hidden first so that every assignment re-evaluates the merge menu.
                sepDeleteMerge.Visibility = Visibility.Collapsed;
                lmDeleteMerge.Visibility = Visibility.Collapsed;

                // Merge is offered only to the user named host, compared without regard to case,
                // and only when the new list holds at least two stores.
                if (App.CurrentUser.Username.ToLower() == "host" && value.Count() > 1)
                {
                    sepDeleteMerge.Visibility = Visibility.Visible;
                    lmDeleteMerge.Visibility = Visibility.Visible;
                }

                // Clearing the source first forces a rebind even when the sorted list is the same
                // instance.
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }
    }
}
