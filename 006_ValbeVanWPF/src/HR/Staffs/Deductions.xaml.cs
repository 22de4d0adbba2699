/*
 * Lists deduction records for the signed-in user's outlet, newest first, and lets privileged users
 * add and approve them. Init reloads the list from the Payrolls repository. It runs when the view
 * loads, after a successful add, after an approval and on refresh. Adding opens DeductionDialog
 * with a staff list headed by an "All Staffs" entry and saves whatever records it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class Deductions
    {
        private readonly Payrolls _rep = new Payrolls();

        protected List<StaffScore> Models
        {
            set
            {
                // Clearing ItemsSource first forces the list to rebind even when the new list
                // would otherwise be treated as the same source.
                this.lst.ItemsSource = null;
                // Sorting by descending Id puts the most recently stored entries on top.
                this.lst.ItemsSource = value.OrderByDescending(x => x.Id).ToList();
                CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }

        public Deductions()
        {
            this.InitializeComponent();
            if (App.CurrentUser.HasRole(Roles.Admin) || App.CurrentUser.HasRole(Roles.OutletAdmin) || App.CurrentUser.HasRole(Roles.PayrollManager))
            {
                // The Approve menu item is shown only to Admin, OutletAdmin or PayrollManager
                // users.
                this.lmApprove.Visibility = Visibility.Visible;
            }
        }

        private void Init()
        {
            this.Models = this._rep.GetAnalysisDeductions(App.CurrentUser.Staff.OutletId);
        }


        private void this_loaded(object sender, RoutedEventArgs e)
        {
            this.Init();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DeductionDialog dialog = new DeductionDialog();
                var staffs = this._rep.GetStaffs(App.CurrentUser.Staff.OutletId).OrderBy(x => x.FullName).ToList();
                // The placeholder is inserted at index 0 and preselected. DeductionDialog treats
                // index 0 as "all staffs" and builds a record for each listed staff with a
                // positive StaffId.
                staffs.Insert(0, new Staff() { Transactor = new Transactor() { FirstName = "All", LastName = "Staffs" } });
                dialog.cmbStaffs.ItemsSource = staffs;
                dialog.cmbStaffs.SelectedIndex = 0;
                dialog.ShowDialog();
                if ((bool)dialog.DialogResult)
                {
                    // dialog.Models is enumerated here, building the records from the dialog's
                    // controls.
                    this._rep.Save(dialog.Models);
                    Init();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmApprove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The role check is repeated, so the action does nothing for other users even if
                // the item is reached. SelectedIndex >= 0 means at least one row is selected.
                if ((App.CurrentUser.HasRole(Roles.Admin) || App.CurrentUser.HasRole(Roles.OutletAdmin) || App.CurrentUser.HasRole(Roles.PayrollManager)) && this.lst.SelectedIndex >= 0)
                {
                    // All selected rows are approved together, not just the first.
                    var models = this.lst.SelectedItems.Cast<StaffScore>().ToList();

                    if (App.Alert("Are you sure you want to Authorize the selected items?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        this._rep.Approve(models, App.CurrentUser);
                        this.Init();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Init();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 150 pixels for the button and surrounding layout; a very small control height
            // gives 0.
            this.lst.Height = Math.Max(0, this.ActualHeight - 150);
        }
    }
}
