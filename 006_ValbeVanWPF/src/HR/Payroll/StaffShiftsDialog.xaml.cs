/*
 * Shows a list of staff shifts, read-only, sorted by date.
 */
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;

namespace ValbeVan.WPF.HR.Payroll
{
	public partial class StaffShiftsDialog : ModernDialog
	{
		public StaffShiftsDialog(IEnumerable<StaffShift> shifts)
		{
			InitializeComponent();
			this.Model = shifts.OrderBy(x=>x.Date).ToList();
		}
		/// <summary>
		/// Clearing the source first makes the list rebind, and the refresh redraws its default
		/// view.
		/// </summary>
		protected List<StaffShift> Model
		{
			set
			{
				lst.ItemsSource = null;
				lst.ItemsSource = value;
				System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
			}
		}
	}
}
