/*
 * Lists payroll adjustments newest first and supports adding, editing and deleting them through
 * PayrollAdjustmentDialog and the shared Payrolls repository. Each change is followed by Init,
 * which refetches at most 1000 records. Adding offers an "All Staffs" entry that creates one
 * record per staff member. Editing limits the dialog to the record's own staff member.
 */
using ValbeVan.Common;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.HR.Payroll
{
	/// <summary>
	/// Interaction logic for Adjustments.xaml
	/// </summary>
	public partial class PayrollAdjustments : UserControl
	{
		public PayrollAdjustments()
		{
			InitializeComponent();
		}

		private readonly ValbeVan.Repository.Payrolls _rep = new ValbeVan.Repository.Payrolls();

		/// <summary>
		/// Clears ItemsSource before assigning the date-sorted copy, then refreshes the default
		/// view so the list shows the new data.
		/// </summary>
		protected System.Collections.Generic.List<PayrollAdjustment> Models
		{
			set
			{
				lst.ItemsSource = null;
				lst.ItemsSource = value.OrderByDescending(x => x.Date).ToList();
				CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
			}
		}

		private void Init()
		{
			// Sorting before Take keeps the 1000 most recent adjustments.
			Models = _rep.GetPayrollAdjustments(true).OrderByDescending(x => x.Date).Take(1000).ToList();
		}

		private void this_loaded(object sender, RoutedEventArgs e)
		{
			Init();
		}

		private void btnAdd_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var dialog = new PayrollAdjustmentDialog();
				var staffs = _rep.GetPayrollStaffs(App.CurrentUser.Staff.OutletId).OrderBy(x => x.FullName).ToList();
				// Placeholder with StaffId -1 at index 0. The dialog reads index 0 as "all staff
				// with a positive id".
				staffs.Insert(0, new ValbeVan.Entities.PayrollStaff
				{
					StaffId = -1,
					Staff = new Staff
					{
						Transactor = new Transactor
						{
							FirstName = "All",
							LastName = "Staffs",
						}
					}
				});
				dialog.cmbStaffs.ItemsSource = staffs;
				dialog.cmbStaffs.SelectedIndex = 0;

				dialog.ShowDialog();
				if (dialog.DialogResult.Value)
				{
					_rep.Save(dialog.Models);
					Init();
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
					var item = (PayrollAdjustment)lst.SelectedItem;
					var dialog = new PayrollAdjustmentDialog();
					// A one-item list at index 0 makes the dialog's all-staff branch return only
					// this staff member.
					dialog.cmbStaffs.ItemsSource = new[] {item.PayrollStaff}.ToList();
					dialog.cmbStaffs.SelectedIndex = 0;
					dialog.Title = "Update Bonus / Deduction";
					dialog.AdjustmentId = item.AdjustmentId;
					dialog.txtRemarks.Text = item.Remarks;
					// "N2" writes two decimals with group separators in the current culture, for
					// example 1234.5 becomes "1,234.50".
					dialog.txtAmount.Text = item.Amount.ToString("N2");
					dialog.txtDate.SelectedDate = item.Date;
					// TypeId is used directly as the combo index, matching the dialog's 0 = Credit
					// and 1 = Debit mapping.
					dialog.cmbType.SelectedIndex = item.TypeId;

					dialog.ShowDialog();
					if (dialog.DialogResult.Value)
					{
						_rep.Save(dialog.Models);
						Init();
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
					var item = (PayrollAdjustment)lst.SelectedItem;
					// Deletes only when the text of the returned result, in lower case, is "yes".
					if (App.Alert("Are you sure you want to delete " + item.Remarks, MessageBoxButton.YesNo).ToString().ToLower() == "yes")
					{
						_rep.Delete(item);
						Init();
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
			// Fixed 108-unit offset for the area above the list, clamped so the height never goes
			// negative.
			lst.Height = Math.Max(0, ActualHeight - 108);
		}
	}
}
