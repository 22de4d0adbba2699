/*
 * Dialog where the user picks a month, a year (last year or this year) and a tax mode. RemitTax
 * reads Date and ManageMode only after ShowDialog returns true, which Submit_Click sets once its
 * checks pass.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Accounting.Accounts
{
	/// <summary>
	/// Interaction logic for RemitTaxMonthDialog.xaml
	/// </summary>
	public partial class RemitTaxMonthDialog : ModernDialog
	{
		public RemitTaxMonthDialog(DateTime date, TaxManageMode? mode)
		{
			InitializeComponent();

			Buttons = new[] { new Button(){Content="Submit", IsDefault = true}, CancelButton };
			Buttons.First().Click += Submit_Click;
			cmbYear.Items.Add(DateTime.Now.AddYears(-1).Year);
			cmbYear.Items.Add(DateTime.Now.Year);
			cmbMonth.SelectedIndex = date.Month - 1;
			// Any year other than the current one selects index 0, last year.
			cmbYear.SelectedIndex = date.Year==DateTime.Now.Year? 1 : 0;
			if(mode.HasValue)
			{
				// The enum value is used directly as the combo index, and ManageMode casts the
				// index back the same way.
				cmbMode.SelectedIndex = (int) mode.Value;
			}
		}

		/// <summary>
		/// Parsed from "01/&lt;month text&gt;/&lt;year text&gt;" using the current culture, so the
		/// day is always the first of the month.
		/// </summary>
		public DateTime Date { get { return Convert.ToDateTime("01/" + cmbMonth.Text +"/" + cmbYear.Text).Date; } }

		public TaxManageMode ManageMode { get { return (TaxManageMode)cmbMode.SelectedIndex; } }

		void Submit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// The year must be numeric with 2 or 4 characters (&& binds before ||); any
				// failure shows an alert and keeps the dialog open.
				if (App.IsNumeric(cmbYear.Text) == false || cmbYear.Text.Length != 2 && cmbYear.Text.Length != 4) throw new InvalidOperationException("Please enter a valid year");
				if (cmbMode.SelectedIndex < 0) throw new InvalidOperationException("Please select mode");
				this.DialogResult = true;
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
	}
}
