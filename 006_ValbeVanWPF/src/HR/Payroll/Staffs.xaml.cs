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
        protected List<PayrollStaff> _models;

        protected List<PayrollStaff> Models
        {
            set
            {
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
            Models = _models.Where(x => (x.FullName ?? string.Empty).ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new PayrollStaffDialog(_rep);
                diag.ShowDialog();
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
                    var diag = new PayrollStaffDialog(_rep, (PayrollStaff)lst.SelectedItem);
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
            lst.Height = ActualHeight - 108;
        }
    }
}
