/*
 * Edits one staff member's shift dates on a calendar, one shift at a time. The constructor keeps a
 * working copy of the staff member's shifts dated after the last payroll date. Choosing a shift
 * shows that shift's dates on the calendar. Changing the calendar by hand replaces that shift's
 * dates in the copy. Submit saves the whole copy, together with the cut-off date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Entities;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Extensions;

namespace ValbeVan.WPF.HR.Payroll
{
	public partial class StaffShiftDialog : ModernDialog
	{
		readonly Repository.Payrolls _rep;
		readonly PayrollStaff _staff;
		/// <summary>
		/// This date is the cut-off: the calendar starts here and only later shifts are edited. It
		/// stays a hundred years back unless the constructor finds a payroll date and the staff
		/// member already has shifts.
		/// </summary>
		readonly DateTime _lastDate;
		/// <summary>
		/// This flag is set before each change the code makes to the calendar, so the next
		/// SelectedDatesChanged event is skipped and not taken as a user edit.
		/// </summary>
		bool _shiftChanged;
		List<StaffShift> _staffShifts;
		public StaffShiftDialog(Repository.Payrolls rep, PayrollStaff staff)
		{
			_lastDate = DateTime.Now.AddYears(-100);
			InitializeComponent();
			this._rep = rep;
			this._staff = staff;
			cmbStaffs.ItemsSource = new List<PayrollStaff>() { staff };
			cmbStaffs.SelectedIndex = 0;
			List<DateTime> max = _rep.GetLastPayrollDate();
			if(max.Count() > 0 && staff.StaffShifts.Count() > 0) { _lastDate = max.First(); }
			calDates.DisplayDateStart = _lastDate;
			_staffShifts = staff.StaffShifts.Where(x => x.Date > _lastDate).Select(x => new StaffShift { ShiftId = x.ShiftId, StaffId = x.StaffId, Date = x.Date }).ToList();
			// The choices are the shifts of the staff member's attendance group plus an extra
			// off-day item, shown in upper case.
			var shiftList = _staff.AttendanceGroup.Shifts.Select(x => new ListItem() { Id = (int)x, Description = x.GetName().ToUpper() }).ToList();
			shiftList.Add(new ListItem() { Id = (int)Shifts.OffDay, Description = "OFF DAY" });
			cmbShift.ItemsSource = shiftList;
			Buttons =  new[]{ new System.Windows.Controls.Button() { Content = "Submit", IsDefault = true }, CancelButton };
			Buttons.First().Click += Submit_Click;
		}

		int SelectedShiftId
		{
			// The cast assumes a shift is selected; callers check SelectedIndex first.
			get { return (cmbShift.SelectedItem as ListItem).Id; }
		}

		private void cmbShift_Selected(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				if (calDates.SelectedDates.Count() > 0)
				{
					_shiftChanged = true;
					calDates.SelectedDates.Clear();
				}
				if(cmbShift.SelectedIndex >= 0)
				{
					// For example, if the copy holds this shift on the 3rd and the 5th, both dates
					// are selected again and each add is flagged as a change made by the code.
					foreach(DateTime date in _staffShifts.Where(x=>x.ShiftId == SelectedShiftId).Select(x=>x.Date))
					{
						_shiftChanged = true;
						calDates.SelectedDates.Add(date);
					}
				}
			}
			catch (Exception ex) { App.Alert(ex.Message); }
		}
		private void calDates_SelectedDatesChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			try
			{
				if (_shiftChanged)
				{
					_shiftChanged = false;
					return;
				}
				if (cmbShift.SelectedIndex >= 0)
				{
					// All entries for the current shift are dropped and rebuilt from the whole
					// calendar selection. If the user adds the 7th to the 3rd and 5th, the shift
					// ends up with the 3rd, 5th and 7th.
					_staffShifts = _staffShifts.Where(x => x.ShiftId != SelectedShiftId).ToList();
					_staffShifts.AddRange(calDates.SelectedDates.Select(x => new StaffShift() { ShiftId = SelectedShiftId, StaffId = _staff.StaffId, Date = x }));
				}
			}
			catch (Exception ex) { App.Alert(ex.Message); }
		}

		private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				List<string> errors = new List<string>();
				if (cmbStaffs.SelectedIndex < 0) { errors.Add("Please select a staff from the list"); }
				if (cmbShift.SelectedIndex < 0) { errors.Add("Please select a shift from the list"); }
				// At least one date must be selected on the calendar, though the save sends every
				// shift kept in the copy.
				if (calDates.SelectedDates.Count() <= 0) { errors.Add("please select at-least one date"); }
				if (errors.Count > 0) { throw new InvalidOperationException(string.Join(Environment.NewLine, errors)); }
				_rep.Save(_staffShifts, _lastDate, App.CurrentUser);
				DialogResult = true;
			}
			catch (Exception ex) { App.Alert(ex.Message); }
		}
	}
}
