/*
 * Lets the user choose how a payroll is paid and records that payment through the payroll
 * repository. The constructor loads the expense accounts and builds one label-and-combo row per
 * distinct bank found among the payroll's wages, and every row lists the bank and cash accounts.
 * Submit_Click checks the selections and builds a PayrollPaymentModel with one item per bank row.
 * It passes the model, with the store, current user and point of sale, to UpdatePayrollPayment.
 * The dialog closes with a true result only if that call returns without an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Payroll
{
    using Account = ValbeVan.Repository.Account;
	public partial class PayrollPaymentDialog : ModernDialog
	{
		readonly Repository.Payrolls _payrollRep;
		readonly Account _accountRep;
		readonly int _payrollId;
		/// <summary>
		/// Holds one combo per bank row, in the order the rows were added, so Submit_Click can
		/// visit them all again.
		/// </summary>
		readonly List<System.Windows.Controls.ComboBox> _cmbs;
		public PayrollPaymentDialog(Entities.Payroll payroll, Repository.Payrolls payrollRep, Account accountRep)
		{
			InitializeComponent();
			this._payrollRep = payrollRep;
			this._accountRep = accountRep;
			// Only the id is kept, so the payroll object is not used after the constructor.
			_payrollId = payroll.PayrollId;
			_cmbs = new List<System.Windows.Controls.ComboBox>();
			cmbExpenseAccount.ItemsSource = _accountRep.GetExpenseAccounts();
			// The expense account is selected for the user only when exactly one account is
			// available; otherwise the user must pick one.
			if(cmbExpenseAccount.Items.Count == 1)
			{
				cmbExpenseAccount.SelectedIndex = 0;
			}
			var banks = payroll.Wages.Select(x => x.PayrollStaff.PayrollBank).Distinct().ToList();
			List<AccountView> accounts = _accountRep.GetAccounts(ValbeVan.Common.Enums.AccountType.Bank, ValbeVan.Common.Enums.AccountType.Cash);
			foreach(var bk in banks)
			{
				// The bank id is stored as text in Uid on the row, label and combo; Submit_Click
				// reads it back from the combo with int.Parse.
				System.Windows.Controls.WrapPanel wp = new System.Windows.Controls.WrapPanel(){ Uid = bk.BankId.ToString(), Margin = new System.Windows.Thickness(0, 0, 0, 5) };
				wp.Children.Add(
					new System.Windows.Controls.Label()
					{
						Uid = bk.BankId.ToString(), Padding = new System.Windows.Thickness(5),
						Width = 200, Content = bk.Name
					});
				// Every combo is bound to the same bank-and-cash account list, loaded once before
				// the loop.
				var cmb = new System.Windows.Controls.ComboBox() { Uid = bk.BankId.ToString(), Width = 180, ToolTip = bk.Name, ItemsSource = accounts };
				_cmbs.Add(cmb);
				wp.Children.Add(cmb);
				stkCashAccounts.Children.Add(wp);
			}
			Buttons = new[] { new System.Windows.Controls.Button() { Content = "Submit", IsDefault = true }, CancelButton };
			Buttons.First().Click += Submit_Click;
		}

		void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				List<string> errors = new List<string>();
				if (cmbExpenseAccount.SelectedIndex < 0) { errors.Add("Please select an expense account"); }
				foreach (var cmb in _cmbs)
				{
					// The loop stops at the first bank without a cash account, so only that bank
					// is named in the message even if several are missing.
					if (cmb.SelectedIndex < 0)
					{
						errors.Add($"Please select a cash account for {cmb.ToolTip}");
						break;
					}
				}
				if (string.IsNullOrEmpty(txtPaymentDateTime.Text)) { errors.Add("Please select a valid payment date"); }
				if (wrpPayee.Visibility == System.Windows.Visibility.Visible)
				{
					// Here index 0 counts as no choice, so the first item in these combos can
					// never be accepted.
					if (cmbPayeeExpense.SelectedIndex <= 0) { errors.Add("Please select an expense account for payee tax"); }
					if (cmbPayeeTransactor.SelectedIndex <= 0) { errors.Add("Please select a transactor for payee tax"); }
				}
				if (wrpPension.Visibility == System.Windows.Visibility.Visible)
				{
					if (cmbPensionExpense.SelectedIndex <= 0) { errors.Add("Please select an expense account for pension"); }
					if (cmbPensionTransactor.SelectedIndex <= 0) { errors.Add("Please select a transactor for pension"); }
				}
				// All messages are collected and shown together, one per line, through the catch
				// block's alert.
				if (errors.Count > 0) { throw new InvalidOperationException(string.Join(Environment.NewLine, errors)); }
				PayrollPaymentModel model = new PayrollPaymentModel()
				{
					Id = _payrollId,
					ExpenseAccountId = (cmbExpenseAccount.SelectedItem as AccountView).AccountId,
					PaymentDate = DateTime.Parse(txtPaymentDateTime.Text)
				};
				foreach (var cmb in _cmbs)
				{
					model.Items.Add(new PayrollPaymentItemModel() { PayrollBankId = int.Parse(cmb.Uid), CashAccountId = (cmb.SelectedItem as AccountView).AccountId });
				}
				_payrollRep.UpdatePayrollPayment(model, App.AppSettings.Store.Id, App.CurrentUser, App.CurrentPOS);
				DialogResult = true;
			}
			catch (Exception ex) { App.Alert(ex.Message); }
		}
	}
}
