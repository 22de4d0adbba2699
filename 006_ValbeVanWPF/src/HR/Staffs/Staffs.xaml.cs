/*
 * Shows the signed-in user's outlet staff in a list view and runs the HR actions on them.
 * RefreshList loads all staff views for that outlet through one repository instance, splits them
 * into engaged and disengaged caches, and shows the engaged ones sorted by full name. The action
 * handlers open a dialog, write through the same repository, and call RefreshList when the dialog
 * reports a change, so the list and both caches stay in step. The search box filters the engaged
 * cache by tags, and column headers re-sort the displayed list. Handler errors are shown through
 * App.Alert instead of being rethrown.
 */
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.HR.Staffs
{
    using StaffView = ValbeVan.Entities.StaffView;
    /// <summary>
    /// Interaction logic for Staffs.xaml
    /// </summary> 
    public partial class Staffs : UserControl
    {
        /// <summary>
        /// Disengaged staff from the last RefreshList, handed to DisengagedStaffsDialog. It stays
        /// null until the first load succeeds.
        /// </summary>
        protected List<StaffView> _disengagedStaffs;
        /// <summary>
        /// Engaged staff from the last RefreshList. Search and the years notification query start
        /// from this full set, not from the currently shown subset.
        /// </summary>
        protected List<StaffView> _staffs;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // The sort column and direction are passed by ref, so the state from one header click
            // carries over to the next.
            this.Models = Common.OrderGridView(this.Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        /// <summary>
        /// One repository instance, shared with every dialog opened from this control.
        /// </summary>
        private readonly ValbeVan.Repository.Staffs _rep = new Repository.Staffs();
        private bool _descending;
        private string _path = string.Empty;

        public Staffs()
        {
            InitializeComponent();
        }

        protected List<StaffView> Models
        {
            get
            {
                // The cast holds because the setter below is the only place the source is
                // assigned, and it is always given a List.
                return (List<StaffView>)lst.ItemsSource;
            }
            set
            {
                // Clearing the source first forces the list view to rebind fully before the new
                // list is assigned.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();

            // The extra columns get their widths only when years-spent monitoring is on. Otherwise
            // they keep the widths set in markup.
            if (App.Config.MonitorStaffYearsSpent)
            {
                YearsCol.Width = 60;
                NotiCol.Width = 80;
                NewNotiCol.Width = 70;

                btnViewNoti.Visibility = Visibility.Visible;

                // This runs after RefreshList so _staffs is filled. If the load failed, _staffs is
                // null, the query throws, and that handler's catch shows the alert.
                btnViewNoti_Click(sender, e);
            }
        }

        private void RefreshList()
        {
            try
            {
                // Only staff of the current user's outlet are loaded.
                List<StaffView> staffs = _rep.GetStaffViews(App.CurrentUser.Staff.OutletId);
                
                _disengagedStaffs = (from x in staffs
                                    where x.Disengaged
                                    select x).ToList();

                _staffs = (from x in staffs where !x.Disengaged select x).ToList();

                // Only this full view is sorted by name. Search results keep the order the
                // repository returned.
                this.Models = (from x in _staffs
                             orderby x.FullName
                             select x).ToList();

                // The search box is cleared so it matches the unfiltered list now shown.
                txtQ.Text = "";
                lst.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Case-insensitive substring match on Tags, so "ann" matches "Anna Smith" and
                // empty text matches everyone. Any exception, such as a null Tags value, is
                // swallowed and the shown list stays as it was.
                this.Models = (from x in _staffs
                              where x.Tags.ToLower().Contains(txtQ.Text.ToLower())
                              select x).ToList();
            }
            catch
            {
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window dialog = new ValbeVan.WPF.HR.Staffs.StaffDialog(_rep);
                dialog.ShowDialog();

                // DialogResult is null if the window was closed without a result, and
                // GetValueOrDefault treats that as false, so nothing reloads.
                if (dialog.DialogResult.GetValueOrDefault())
                {
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    StaffDetailsDialog dialog = new ValbeVan.WPF.HR.Staffs.StaffDetailsDialog(_rep, (StaffView)lst.SelectedItem);
                    dialog.ShowDialog();

                    // The details dialog signals changes through IsDirty rather than DialogResult.
                    if (dialog.IsDirty)
                    {
                        RefreshList();
                    }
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
                    Window dialog = new ValbeVan.WPF.HR.Staffs.StaffDialog(_rep, (StaffView)lst.SelectedItem);
                    dialog.ShowDialog();

                    if (dialog.DialogResult.GetValueOrDefault())
                    {
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmAccount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // The full Staff record is fetched because the view does not expose the linked
                    // User.
                    Staff staff = _rep.GetStaff(((StaffView)lst.SelectedItem).StaffId);

                    if (staff.User != null)
                    {
                        // The throw jumps to the catch below, so the user sees this message as an
                        // alert and no dialog opens.
                        throw new InvalidOperationException("The select user already have an account");
                    }

                    Window dialog = new ValbeVan.WPF.HR.Staffs.UserDialog(_rep, staff.StaffId, staff.FullName);
                    dialog.ShowDialog();

                    if (dialog.DialogResult.GetValueOrDefault())
                    {
                        RefreshList();
                    }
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
                    Staff staff = _rep.GetStaff(((StaffView)lst.SelectedItem).StaffId);

                    if (staff.User == null)
                    {
                        throw new InvalidOperationException("The select user does not have an account");
                    }

                    List<UserGroup> groups = _rep.GetUserGroups();
                    // The placeholder with Id 0 sits at index 0 so that choosing it can be mapped
                    // to "no group" below.
                    groups.Insert(0, new UserGroup() { Id = 0, Description = "No Group" });

                    WPF.Dialogs.SelectDialog dialog = new WPF.Dialogs.SelectDialog(groups, staff.User.GroupId);
                    dialog.ShowDialog();

                    if (dialog.DialogResult.GetValueOrDefault())
                    {
                        // Index 0 is the placeholder and clears the group to null. Any higher
                        // index stores the chosen group's Id.
                        if (dialog.cmb.SelectedIndex > 0)
                        {
                            staff.User.GroupId = dialog.Item.Id;
                        }
                        else
                        {
                            staff.User.GroupId = null;
                        }

                        _rep.Save(staff.User);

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
                    StaffView staff = (StaffView)lst.SelectedItem;

                    // The MessageBoxResult is compared by its lowercased name, so only a Yes
                    // answer continues.
                    if (App.Alert("Are you sure you want to delete " + staff.FullName, MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                    {
                        // Deletion goes through ChangeActiveStatus on the selected view. Afterward
                        // the reload picks up whatever the repository now returns.
                        _rep.ChangeActiveStatus(staff);

                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void lmDisengage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    StaffView staff = (StaffView)lst.SelectedItem;

                    DisengageDialog dialog = new DisengageDialog(staff.FullName);
                    dialog.ShowDialog();

                    if (dialog.DialogResult.GetValueOrDefault())
                    {
                        _rep.Disengage(staff.StaffId, dialog.Remarks);
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("The staff details could not be updated because " + ex.Message);
            }
        }

        private void btnViewDis_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DisengagedStaffsDialog dialog = new DisengagedStaffsDialog();
                dialog.Staffs = _disengagedStaffs;
                dialog.ShowDialog();

                if (dialog.DialogResult.GetValueOrDefault())
                {
                    // StaffId is the staff member the user picked in the dialog to re-engage.
                    _rep.Reengage(dialog.StaffId);

                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Something went wrong, " + ex.Message);
            }
        }

        private void btnViewNoti_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only engaged staff whose YearsLeft reaches the threshold are passed. With
                // StaffNotifyYears set to 2, a YearsLeft of 3 is included and 1 is not. The query
                // is lazy and runs when the dialog enumerates it.
                YearNotificationDialog dialog =
                    new YearNotificationDialog(from s in _staffs
                                               where s.YearsLeft >= App.Config.StaffNotifyYears
                                               select s);

                dialog.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert("Something went wrong, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list takes the control's height minus a fixed 105, floored at zero. For example,
            // 500 gives 395 and 80 gives 0.
            this.lst.Height = Math.Max(0, this.ActualHeight - 105);
        }
    }
}
