using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.HR.Payroll
{
    /// <summary>
    /// Interaction logic for PayrollStaffDialog.xaml: a staff's payroll details (bank, account,
    /// shift) and salary premiums, from Payrolls.GetBanks, GetAttendanceGroups, GetPremiums and
    /// GetPremiumTypes; an existing payroll staff's premiums come from GetStaffPremiums.
    /// </summary>
    public partial class PayrollStaffDialog : ModernDialog
    {
        /// <summary>
        /// One premium line: the amount is a credit, or a debit for a deduction premium.
        /// </summary>
        public class PremiumLine
        {
            public int PremiumId { get; set; }
            public string Description { get; set; }
            public string Type { get; set; }
            public bool IsDeduction { get; set; }
            public decimal Amount { get; set; }
        }

        private readonly List<PremiumLine> _premiums;

        /// <summary>
        /// A new payroll staff is picked from staffs without one (GetNonePayrollStaffs); an
        /// existing one is edited with its own details.
        /// </summary>
        public PayrollStaffDialog(Repository.Payrolls rep, PayrollStaff staff = null)
        {
            InitializeComponent();
            if (staff == null)
            {
                cmbStaffs.ItemsSource = rep.GetNonePayrollStaffs(App.CurrentUser.Staff.OutletId).OrderBy(x => x.FullName).ToList();
            }
            else
            {
                cmbStaffs.ItemsSource = new List<Staff> { staff.Staff };
                cmbStaffs.SelectedIndex = 0;
                cmbStaffs.IsEnabled = false;
            }
            var banks = rep.GetBanks();
            cmbBanks.ItemsSource = banks;
            cmbBanks.SelectedItem = banks.FirstOrDefault(x => x.BankId == staff?.BankId);
            txtAccountNo.Text = staff?.AccountNo ?? string.Empty;
            var groups = rep.GetAttendanceGroups();
            cmbGroups.ItemsSource = groups;
            cmbGroups.SelectedItem = groups.FirstOrDefault(x => x.GroupId == (staff?.GroupId ?? 0));

            var types = rep.GetPremiumTypes();
            var current = staff == null ? new List<StaffPremium>() : rep.GetStaffPremiums(staff.StaffId);
            _premiums = rep.GetPremiums().Select(x => new PremiumLine
            {
                PremiumId = x.PremiumId,
                Description = x.Description,
                Type = types.FirstOrDefault(t => t.Id == x.TypeId)?.Description,
                IsDeduction = x.TypeId == (int)PremiumTypes.Deduction,
                Amount = current.Where(c => c.PremiumId == x.PremiumId).Sum(c => x.TypeId == (int)PremiumTypes.Deduction ? c.Debit : c.Credit)
            }).ToList();
            lstPremiums.ItemsSource = _premiums;

            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Read after Submit: the payroll staff with one StaffPremium per premium line, as
        /// Payrolls.Save(PayrollStaff) stores them (lines with no amount are left out there).
        /// </summary>
        public PayrollStaff Model
        {
            get
            {
                var model = new PayrollStaff
                {
                    StaffId = ((Staff)cmbStaffs.SelectedItem).StaffId,
                    BankId = ((PayrollBank)cmbBanks.SelectedItem).BankId,
                    AccountNo = txtAccountNo.Text.Trim(),
                    GroupId = ((AttendanceGroup)cmbGroups.SelectedItem).GroupId
                };
                model.StaffPremiums.AddRange(_premiums.Select(x => new StaffPremium
                {
                    StaffId = model.StaffId,
                    PremiumId = x.PremiumId,
                    Credit = x.IsDeduction ? 0 : x.Amount,
                    Debit = x.IsDeduction ? x.Amount : 0
                }));
                return model;
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var message = new List<string>();
                if (cmbStaffs.SelectedIndex < 0) message.Add("Please select a staff from the list");
                if (cmbBanks.SelectedIndex < 0) message.Add("Please select a bank from the list");
                if (string.IsNullOrEmpty(txtAccountNo.Text.Trim())) message.Add("you must enter an account number");
                if (cmbGroups.SelectedIndex < 0) message.Add("Please select a shift from the list");
                if (_premiums.Any(x => x.Amount < 0)) message.Add("a premium amount cannot be negative");
                if (message.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, message));
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
