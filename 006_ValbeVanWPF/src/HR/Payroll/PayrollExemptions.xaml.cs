/*
 * Shows the most recent payroll exemptions and manages them through PayrollExemptionDialog.
 * Loading happens on the Loaded event, and Init reloads after each successful add, edit or delete.
 * For adds, the dialog's staff combo gets the current outlet's staff headed by an "All Staffs"
 * entry, so one submit can save an exemption for every staff member. Edits lock the combo to the
 * exemption's own staff member. Saves pass the dialog's Models sequence to the repository.
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.HR.Payroll
{
    /// <summary>
    /// Interaction logic for Exemptions.xaml
    /// </summary>
    public partial class PayrollExemptions : UserControl
    {
        private Repository.Payrolls rep = new Repository.Payrolls();

        public PayrollExemptions()
        {
            InitializeComponent();
        }

        protected List<PayrollExemption> Models
        {
            set
            {
                lst.ItemsSource = null;
                // Binds the newest exemptions first by Date.
                lst.ItemsSource = value.OrderByDescending(x => x.Date).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private List<PayrollStaff> GetStaffs()
        {
            var staffs = rep.GetPayrollStaffs(App.CurrentUser.Staff.OutletId).OrderBy(d=>d.FullName).ToList();
            // The placeholder at index 0 has StaffId -1 and a transactor named "All" "Staffs".
            // PayrollExemptionDialog treats index 0 as every staff member and excludes ids at or
            // below 0, so the placeholder itself is never turned into an exemption. Real staff
            // follow, ordered by FullName.
            staffs.Insert(0,new PayrollStaff {
                StaffId = -1,
                Staff = new Staff {
                    Transactor = new Transactor {
                        FirstName = "All",
                        LastName = "Staffs",
                    },
                }
            });
            return staffs;
        }

        /// <summary>
        /// Passes true to GetPayrollExemptions and keeps only the 1000 latest by date, so older
        /// rows are not shown.
        /// </summary>
        private void Init() => this.Models = rep.GetPayrollExemptions(true).OrderByDescending(d=>d.Date).Take(1000).ToList();

        private void this_loaded(object sender, System.Windows.RoutedEventArgs e) => Init();
        
        private void btnAdd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try {
                var win = new PayrollExemptionDialog();
                win.cmbStaffs.ItemsSource = GetStaffs();
                // Preselects the All Staffs entry, so submitting without changing the combo
                // creates one exemption per staff member.
                win.cmbStaffs.SelectedIndex = 0;
                win.ShowDialog();
                if (win.DialogResult.Value) {
                    rep.Save(win.Models);
                    Init();
                }
            } catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lmEdit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try {
                if (lst.SelectedIndex >= 0) {
                    var model = (PayrollExemption)lst.SelectedItem;
                    var win = new PayrollExemptionDialog();
                    // A one-item list keeps the exemption from moving to another staff member.
                    // Index 0 then resolves to this staff member in the dialog.
                    win.cmbStaffs.ItemsSource = new List<PayrollStaff> { model.PayrollStaff };
                    win.cmbStaffs.SelectedIndex = 0;
                    win.Title = "Update Payroll Exemption";
                    // Keeps the existing Id so the saved record carries it instead of 0.
                    win.ExemptionId = model.Id;
                    win.txtRemarks.Text = model.Description;
                    win.txtDate.SelectedDate = model.Date;
                    // TypeId goes back in as the combo index, matching how the dialog writes it.
                    win.cmbType.SelectedIndex = model.TypeId;
                    win.ShowDialog();
                    if (win.DialogResult.Value) {
                        rep.Save(win.Models);
                        Init();
                    }
                }
            } catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lmDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try {
                if (lst.SelectedIndex >= 0) {
                    var model = (PayrollExemption)lst.SelectedItem;
                    if (App.Alert($"Are you sure you want to delete {model.Description}", System.Windows.MessageBoxButton.YesNo).ToString().ToLower() == "yes") {
                        rep.Delete(model);
                        Init();
                    }
                }
            } catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void this_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            try {
                // An ActualHeight below 150 gives a negative height, which WPF rejects. The empty
                // catch then leaves the list as it was.
                lst.Height = ActualHeight - 150;
            } catch (Exception) { }
        }
    }
}
