/*
 * Lists payroll staff for the current user's outlet and opens shift dialogs for the selected staff
 * member. Data loads on the Loaded event rather than in the constructor. Init runs again after the
 * update or view dialog reports success, and again on Refresh. The update dialog receives the
 * shared repository and the staff record, while the view dialog receives only that staff member's
 * StaffShifts.
 */
using System;
using System.Collections.Generic;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.HR.Payroll
{
    /// <summary>
    /// Interaction logic for ManageStaffShift.xaml
    /// </summary>
    public partial class ManageStaffShift : UserControl
    {
        private readonly Repository.Payrolls _rep = new Repository.Payrolls();

        public ManageStaffShift()
        {
            InitializeComponent();
        }

        protected List<PayrollStaff> Models
        {
            set {
                lst.ItemsSource = null;
                // Items are bound in repository order, unlike the other payroll lists, which sort
                // before binding.
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Reads App.CurrentUser.Staff.OutletId, so a signed-in user with a staff record is needed
        /// by the time the control loads.
        /// </summary>
        private void Init() => Models = _rep.GetPayrollStaffs(App.CurrentUser.Staff.OutletId);

        private void this_loaded(object sender, System.Windows.RoutedEventArgs e) => Init();
        private void btnUpdate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try {
                if (lst.SelectedIndex >= 0) {
                    var model = (PayrollStaff)lst.SelectedItem;
                    var win = new StaffShiftDialog(_rep, model);
                    win.ShowDialog();
                    if (win.DialogResult.Value) {
                        Init();
                    }
                }
            } catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lmView_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try {
                if (lst.SelectedIndex >= 0) {
                    var model = (PayrollStaff)lst.SelectedItem;
                    var win = new StaffShiftsDialog(model.StaffShifts);
                    win.ShowDialog();
                    if (win.DialogResult ?? false) {
                        Init();
                    }
                }
            } catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lmRefresh_Click(object sender, System.Windows.RoutedEventArgs e) => Init();

        /// <summary>
        /// Subtracts a fixed 108 pixels, so an ActualHeight of 600 gives a list 492 pixels high.
        /// </summary>
        private void this_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e) => lst.Height = ActualHeight-108;
    }
}
