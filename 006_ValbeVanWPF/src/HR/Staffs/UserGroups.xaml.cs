/*
 * Shows the user groups from the staff repository in a list sorted by description, with a search
 * box and menu handlers to add a group, rename it, assign its roles or delete it. Each change goes
 * through _rep.Save or _rep.Delete and then RefreshList, which reloads every group into _groups
 * and binds the list again. The search box filters the cached _groups rather than asking the
 * repository again, so it only sees what the last refresh loaded. The editing handlers show any
 * exception message through App.Alert.
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

namespace ValbeVan.WPF.HR.Staffs
{
    /// <summary>
    /// Interaction logic for UserGroups.xaml
    /// </summary>
    public partial class UserGroups : UserControl
    {
        /// <summary>
        /// The one repository instance used for all loads, saves and deletes while this control
        /// exists.
        /// </summary>
        readonly Repository.Staffs _rep = new Repository.Staffs();
        /// <summary>
        /// The full result of the last GetUserGroups call. The search filter works from this
        /// unfiltered copy, and RefreshList replaces it.
        /// </summary>
        private List<UserGroup> _groups;

        /// <summary>
        /// The getter casts lst.ItemsSource back to a List, which assumes it was last set through
        /// this setter. The setter binds a copy sorted by Description, so callers can pass unsorted
        /// or filtered lists.
        /// </summary>
        protected List<UserGroup> Models
        {
            get
            {
                return (List<UserGroup>)lst.ItemsSource;
            }
            set
            {
                // ItemsSource is cleared first so the list drops its old items before the new list
                // is bound.
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public UserGroups()
        {
            InitializeComponent();
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }
        /// <summary>
        /// Trims the name and throws if the lower-cased result appears anywhere inside "none,nil,no
        /// group,group". So "Group" and "no group" fail, and so do fragments such as "gro" or an
        /// empty name. The callers show the exception message through App.Alert.
        /// </summary>
        private string ValidateName(string name)
        {
            name = name.Trim();
            if ("none,nil,no group,group".Contains(name.ToLower()))
                throw new InvalidOperationException("The group name: " + name + " is invalid," + " please use another description");

            return name;
        }

        private void RefreshList()
        {
            try
            {
                _groups = _rep.GetUserGroups();
                this.Models = _groups;
                // Clearing the search text keeps the box in step with the list, which is now
                // unfiltered.
                txtQ.Text = "";
                lst.Focus();
            }
            catch
            {

            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Runs on every key release as a case-insensitive substring match on Description.
                // For example, "adm" keeps "Admin" and "Sysadmins".
                this.Models = _groups.Where(x => x.Description.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch
            {

            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new TextDialog(false);
                dialog.ShowDialog();
                if (dialog.DialogResult.GetValueOrDefault())
                {
                    // ValidateName runs inside the object initializer, so an invalid name throws
                    // before Save and nothing is stored.
                    _rep.Save(new UserGroup { Description = this.ValidateName(dialog.Text), RoleString="", UniversalId="" });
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
                if (lst.SelectedIndex >= 0)
                {
                    var group = (UserGroup)lst.SelectedItem;
                    var dialog = new TextDialog(group.Description, false);
                    dialog.ShowDialog();
                    if (dialog.DialogResult.GetValueOrDefault())
                    {
                        // A rejected name throws before the assignment and leaves the group
                        // unchanged. A valid name is written straight into the bound object, which
                        // is then saved.
                        group.Description = ValidateName(dialog.Text);
                        _rep.Save(group);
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
                    var group = (UserGroup)lst.SelectedItem;
                    var choose = new RolesDialog(group);
                    choose.ShowDialog();
                    if ((bool)choose.DialogResult)
                    {
                        // The dialog's Models replace the group's Roles completely.
                        group.Roles = choose.Models;
                        _rep.Save(group);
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
                    var group = (UserGroup)lst.SelectedItem;
                    var answer = App.Alert("Are you sure you want to delete the user group: " + group.Description, MessageBoxButton.YesNo);
                    if (answer == MessageBoxResult.Yes)
                    {
                        // A group with users attached needs a second Yes. The message pluralizes
                        // the count, so 1 gives "1 user" and 3 gives "3 users".
                        if (group.Users.Any())
                        {
                            answer = App.Alert("You cannot delete " + group.Description + " because " +
                                string.Format("it has {0} user{1} attached\n\n", group.Users.Count, group.Users.Count > 1 ? "s" : "") +
                                "Do you want to continue with the delete, this will\n" +
                                "remove all the attached users and they will be denied\n" +
                                "their regular access", MessageBoxButton.YesNo);
                            if (answer == MessageBoxResult.No)
                                 return;
                        }
                        _rep.Delete(group);
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list 105 units shorter than the control, clamped at zero. For example, a
            // height of 500 gives 395, and 80 gives 0.
            lst.Height = Math.Max(0, this.ActualHeight - 105);
        }
    }
}
