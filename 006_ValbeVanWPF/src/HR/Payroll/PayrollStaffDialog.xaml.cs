using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.HR.Payroll
{
	/// <summary>
	/// A staff's payroll details (bank, account, shift) and an amount per salary premium. The
	/// caller fills the lists and, for an edit, the staff's details; AddPremium adds a premium's
	/// line.
	/// </summary>
	public partial class PayrollStaffDialog : ModernDialog
	{
		readonly List<System.Windows.Controls.TextBox> _txts;
		public PayrollStaffDialog()
		{
			InitializeComponent();
			_txts = new List<System.Windows.Controls.TextBox>();
			Buttons = new[] { new System.Windows.Controls.Button() { Content = "Submit", IsDefault = true }, CancelButton };
			Buttons.First().Click += Submit_Click;
		}

		/// <summary>
		/// One line per premium: its name, and the amount the staff is paid, or has taken off for a
		/// deduction, each month.
		/// </summary>
		public void AddPremium(Premium premium, string type, decimal amount)
		{
			System.Windows.Controls.WrapPanel wp = new System.Windows.Controls.WrapPanel() { Margin = new System.Windows.Thickness(0, 0, 0, 5) };
			wp.Children.Add(new System.Windows.Controls.Label() { Padding = new System.Windows.Thickness(5), Width = 120, Content = premium.Description, ToolTip = type });
			var txt = new System.Windows.Controls.TextBox() { Width = 200, Tag = premium, ToolTip = premium.Description, Text = amount.ToString("N2") };
			_txts.Add(txt);
			wp.Children.Add(txt);
			stkPremiums.Children.Add(wp);
		}

		/// <summary>
		/// Built on each read from the controls, after Submit_Click's checks: one StaffPremium per
		/// premium line, as Payrolls.Save(PayrollStaff) stores them (lines with no amount are left
		/// out there).
		/// </summary>
		public PayrollStaff Model
		{
			get
			{
				var model = new PayrollStaff()
				{
					StaffId = ((Staff)cmbStaffs.SelectedItem).StaffId,
					BankId = ((PayrollBank)cmbBanks.SelectedItem).BankId,
					AccountNo = txtAccountNo.Text.Trim(),
					GroupId = ((AttendanceGroup)cmbGroups.SelectedItem).GroupId
				};
				foreach (var txt in _txts)
				{
					var premium = (Premium)txt.Tag;
					var amount = Convert.ToDecimal(txt.Text);
					var deduction = premium.TypeId == (int)PremiumTypes.Deduction;
					model.StaffPremiums.Add(new StaffPremium() { StaffId = model.StaffId, PremiumId = premium.PremiumId, Credit = deduction ? 0 : amount, Debit = deduction ? amount : 0 });
				}
				return model;
			}
		}

		void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				List<string> errors = new List<string>();
				if (cmbStaffs.SelectedIndex < 0) { errors.Add("Please select a staff from the list"); }
				if (cmbBanks.SelectedIndex < 0) { errors.Add("Please select a bank from the list"); }
				if (string.IsNullOrEmpty(txtAccountNo.Text.Trim())) { errors.Add("you must enter an account number"); }
				if (cmbGroups.SelectedIndex < 0) { errors.Add("Please select a shift from the list"); }
				foreach (var txt in _txts)
				{
					if (!App.IsNumeric(txt.Text) || Convert.ToDecimal(txt.Text) < 0) { errors.Add($"please enter a valid amount for {txt.ToolTip}"); }
				}
				if (errors.Count > 0) { throw new InvalidOperationException(string.Join(Environment.NewLine, errors)); }
				DialogResult = true;
			}
			catch (Exception ex) { App.Alert(ex.Message); }
		}
	}
}
