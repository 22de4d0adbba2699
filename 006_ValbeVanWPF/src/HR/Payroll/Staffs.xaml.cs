/*
 * Lists the payroll staff of the current user's outlet sorted by name, and filters that list in
 * memory as the user types. Every add, edit or delete calls the repository first and then reloads
 * the whole list from it. GetDialog builds the same PayrollStaffDialog for both add and edit; only
 * its starting state differs. The Model of that dialog is read only after it closes with a true
 * result.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.HR.Payroll
{
    /// <summary>
    /// Interaction logic for Staffs.xaml: the payroll staffs of the user's outlet
    /// (Payrolls.GetPayrollStaffs). Add puts a staff on the payroll and Edit changes one's bank,
    /// shift and salary premiums, both through PayrollStaffDialog and Payrolls.Save(PayrollStaff);
    /// Remove takes a staff off the payroll (Payrolls.Delete).
    /// </summary>
    public partial class Staffs : UserControl
    {
        private readonly Repository.Payrolls _rep = new Repository.Payrolls();
        /// <summary>
        /// Holds the full sorted list from the last load. Filtering reads it but never changes it.
        /// </summary>
        protected List<PayrollStaff> _models;

        protected List<PayrollStaff> Models
        {
            set
            {
                // Clearing ItemsSource first makes the list rebind even when the same list
                // instance is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public Staffs()
        {
            InitializeComponent();
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                // Sorting happens here, and the filter keeps that order because Where preserves
                // sequence.
                _models = _rep.GetPayrollStaffs(App.CurrentUser.Staff.OutletId).OrderBy(x => x.FullName).ToList();
                Models = _models;
            }
            catch (Exception ex)
            {
                App.Alert("Failed to load items, " + ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Matches a case-insensitive substring of FullName, with a null name treated as empty.
            // An empty query shows everyone. For example, "ann" matches "Joanne Bell".
            Models = _models.Where(x => (x.FullName ?? string.Empty).ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// PayrollStaffDialog with the banks, shifts and premiums: a new payroll staff is picked
        /// from staffs without one (GetNonePayrollStaffs); an existing one shows its own details
        /// and premium amounts (GetStaffPremiums).
        /// </summary>
        private PayrollStaffDialog GetDialog(PayrollStaff model)
        {
            var dlg = new PayrollStaffDialog();
            var banks = _rep.GetBanks();
            var groups = _rep.GetAttendanceGroups();
            dlg.cmbBanks.ItemsSource = banks;
            dlg.cmbGroups.ItemsSource = groups;
            var current = new List<StaffPremium>();
            // A null model means add, so the staff combo offers only staff who are not yet on the
            // payroll.
            if (model == null)
                dlg.cmbStaffs.ItemsSource = _rep.GetNonePayrollStaffs(App.CurrentUser.Staff.OutletId).OrderBy(x => x.FullName).ToList();
            else
            {
                dlg.Heading.Text = "Update Payroll Staff";
                // When editing, the combo holds only this staff, preselected and disabled, so the
                // staff cannot be swapped.
                dlg.cmbStaffs.ItemsSource = new List<Staff> { model.Staff };
                dlg.cmbStaffs.SelectedIndex = 0;
                dlg.cmbStaffs.IsEnabled = false;
                dlg.cmbBanks.SelectedItem = banks.FirstOrDefault(x => x.BankId == model.BankId);
                dlg.txtAccountNo.Text = model.AccountNo;
                dlg.cmbGroups.SelectedItem = groups.FirstOrDefault(x => x.GroupId == model.GroupId);
                // Only an edit loads existing premiums. For a new staff the list stays empty, so
                // every premium line starts at 0.00.
                current = _rep.GetStaffPremiums(model.StaffId);
            }
            var types = _rep.GetPremiumTypes();
            // Every premium gets a line, with its type's description as tooltip (null if no type
            // matches). The amount sums the staff's rows for that premium, using Debit for
            // deductions and Credit for the rest. For example, two deduction rows with Debit 50
            // and 25 show 75.00.
            foreach (var premium in _rep.GetPremiums())
                dlg.AddPremium(premium, types.FirstOrDefault(x => x.Id == premium.TypeId)?.Description,
                    current.Where(x => x.PremiumId == premium.PremiumId).Sum(x => premium.TypeId == (int)PremiumTypes.Deduction ? x.Debit : x.Credit));
            return dlg;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = GetDialog(null);
                diag.ShowDialog();
                // Cancelling leaves DialogResult false or null, and then nothing is saved.
                if (diag.DialogResult.GetValueOrDefault())
                {
                    _rep.Save(diag.Model);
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
                    var diag = GetDialog((PayrollStaff)lst.SelectedItem);
                    diag.ShowDialog();
                    if (diag.DialogResult.GetValueOrDefault())
                    {
                        _rep.Save(diag.Model);
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be updated, " + ex.Message);
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (PayrollStaff)lst.SelectedItem;
                    // Removal needs a Yes in the confirmation box.
                    if (App.Alert("Are you sure you want to remove " + model.FullName + " from the payroll", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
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
            // The list takes the control's height less 108, and Math.Max stops it from going
            // negative. For example, 600 gives 492 and 80 gives 0.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
