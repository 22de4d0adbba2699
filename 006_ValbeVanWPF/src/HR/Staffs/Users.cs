/*
 * User administration screen: it loads user views for the current user's outlet, filters them in
 * memory by search text, role and user group, and runs per-user actions such as password, group,
 * roles, login barcode and enable or disable. _users holds the unfiltered list from the last load
 * and Filter always starts from it, while Models holds what is displayed, sorted by username.
 * Actions that save call RefreshList, which reloads _users and resets the search controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Common.RoleManagement;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class Users
    {
        private readonly ValbeVan.Repository.Staffs _rep = new ValbeVan.Repository.Staffs();

        /// <summary>
        /// Unfiltered users from the last LoadUsers; null until the constructor loads them, and
        /// Filter returns early while it is null.
        /// </summary>
        List<UserView> _users;

        /// <summary>
        /// The getter casts ItemsSource back to a list, which holds because the setter always
        /// assigns a List; the setter sorts by Username before binding.
        /// </summary>
        protected List<UserView> Models { get => (List<UserView>)lst.ItemsSource;
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Username).ToList();
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public ListItem SelectedRole => cmbRoles.SelectedItem as ListItem;

        public ListItem SelectedGroup => cmbUserGroups.SelectedItem as ListItem;

        public Users()
        {
            try
            {
                InitializeComponent();
                // Staff-type roles are left out of the filter; each item keeps the role id,
                // description and group, sorted by description.
                var roles = new RoleManager().GetRoles().Where(x => x.Type != RoleType.Staff)
                    .Select(x => new ListItem((int)x.Id, x.Description, (int)x.Group)).OrderBy(x => x.Description).ToList();
                // The -1 'All' entry sits at index 0, which Filter treats as no role filter; the
                // group combo below follows the same rule.
                roles.Insert(0, new ListItem(-1, "All Users Roles"));
                cmbRoles.ItemsSource = roles;

                var groups = _rep.GetUserGroups().Select(x => new ListItem(x.Id, x.Description)).OrderBy(x => x.Description)
                    .ToList();
                groups.Insert(0, new ListItem(-1, "All Users Groups"));
                cmbUserGroups.ItemsSource = groups;

                LoadUsers();
            }
            catch (Exception ex)
            {
                // A load failure is shown and logged, but the control is still created with
                // whatever combos were filled before the error.
                App.Alert("Failed to load users because " + ex.Message);
                App.Log(ex.Message);
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
        }

        void LoadUsers()
        {
            _users = _rep.GetUserViews(App.CurrentUser.Staff.OutletId);
            // With a positive OutletId the fetched list is narrowed again to that outlet; an
            // OutletId of 0 or less keeps every returned user.
            if (App.CurrentUser.Staff.OutletId > 0) _users = _users.Where(x => x.OutletId == App.CurrentUser.Staff.OutletId).ToList();
            this.Models = _users;
        }

        void RefreshList()
        {
            LoadUsers();
            ClearSearch();
        }

        void ClearSearch()
        {
            txtQ.Text = "";
            // Index 0 selects the 'All' entries; a change of index raises SelectionChanged, which
            // runs Filter again.
            cmbRoles.SelectedIndex = 0;
            cmbUserGroups.SelectedIndex = 0;
        }

        private void txtQ_KeyUp(object sender, string e)
        {
            Filter();
        }

        private void cmbRoles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Filter();
        }

        private void cmbUserGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Filter();
        }

        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            ClearSearch();
        }

        void Filter()
        {
            try
            {
                if (_users == null) return;
                var query = _users.AsQueryable();
                // Filters stack: e.g. text 'ann' with role index 2 keeps only users whose Tags
                // match 'ann' and who have that role, while index 0 on either combo skips that
                // filter.
                if (!string.IsNullOrEmpty(txtQ.Text)) query = query.Where(x => x.Tags.Search(txtQ.Text));
                if (cmbRoles.SelectedIndex > 0) query = query.Where(x => x.HasRole((Roles)SelectedRole.Id));
                if (cmbUserGroups.SelectedIndex > 0) query = query.Where(x => x.GroupId == SelectedGroup.Id);
                Models = query.ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmPassword_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var dlg = new UserDialog(_rep, (UserView)lst.SelectedItem);
                    dlg.ShowDialog();
                    // The list is reloaded only when the dialog returns true; false or null leave
                    // it as is.
                    if (dlg.DialogResult != null && dlg.DialogResult.Value) RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var user = _rep.GetUser(((UserView)lst.SelectedItem).UserId);
                    var list = _rep.GetUserGroups();
                    // A 'No Group' entry with id 0 goes first, so a user whose GroupId is null,
                    // preselected as 0, has a matching choice.
                    list.Insert(0, new UserGroup() {Id = 0, Description = "No Group"});
                    var dlg = new SelectDialog(list, user.GroupId ?? 0);
                    dlg.ShowDialog();

                    if (dlg.DialogResult != null && dlg.DialogResult.Value)
                    {
                        // Index 0 is the 'No Group' entry, which clears GroupId to null instead of
                        // storing 0.
                        if (dlg.cmb.SelectedIndex > 0)
                        {
                            user.GroupId = dlg.Item.Id;
                        }
                        else
                        {
                            user.GroupId = null;
                        }

                        _rep.UpdateUserGroup(user);
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRoles_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var user = _rep.GetUser(((UserView)lst.SelectedItem).UserId);
                    var dlg = new RolesDialog(user);
                    dlg.ShowDialog();
                    if (dlg.DialogResult != null && dlg.DialogResult.Value)
                    {
                        // The roles chosen in the dialog replace the user's role list as a whole
                        // before the user is saved.
                        user.Roles = dlg.Models;
                        _rep.Save(user);
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmGenerateCode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var user = (UserView)lst.SelectedItem;
                    // The printer name follows the LoginPrinter setting: the barcode printer's
                    // name when it is Printer.Barcode, otherwise the receipt printer's.
                    Shared.GenerateAuthBarcode(user.Username, user.Password, App.AppSettings.LoginPrinter,
                        App.AppSettings.LoginPrinter == Printer.Barcode ? App.AppSettings.BarcodePrinter.Name : App.AppSettings.ReceiptPrinter.Name);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDisable_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var user = (UserView)lst.SelectedItem;
                    // The prompt wording follows the current state, 'disable' for an active user
                    // and 'enable' otherwise, before the selected view is passed to
                    // ChangeActiveStatus.
                    if (App.Alert("Are you sure you want to " + (user.Active ? "disable" : "enable") + " " + user.FullName + "'s account",
                            MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.ChangeActiveStatus(user);
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be updated because " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reserves 105 pixels for the other controls and clamps at 0; e.g. an ActualHeight of
            // 400 gives a list height of 295.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }
    }
}
