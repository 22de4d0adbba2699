/*
 * Displays one payroll's wages under a month-and-year heading. A single button's caption and
 * handler depend on the payroll status: Pending offers approval, and Valid offers recording a
 * payment. On load the payroll comes from the repository by App.PayrollId, but only when that id
 * is positive.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.HR.Payroll
{
	/// <summary>
	/// Interaction logic for Payroll.xaml
	/// </summary>
	public partial class Payroll : UserControl
	{
		public Payroll()
		{
			InitializeComponent();
		}
		ValbeVan.Entities.Payroll _payroll;
		public ValbeVan.Entities.Payroll payroll
		{
			get { return _payroll; }
			// Statuses other than Pending and Valid attach no handler and leave the button's
			// caption and visibility as they were.
			set
			{
				// "MMMM" gives the full month name. The heading is then upper-cased.
				Heading.Text = string.Format("Payroll for {0:MMMM yyy}", value.ValueDate).ToUpper();
				lst.ItemsSource = value.Wages;
				_payroll = value;
				btn.Click -= Authorize;
				btn.Click -= Pay;

				switch ((PayrollStatus)value.StatusId)
				{
					case PayrollStatus.Pending:
						btn.Content = "Approve this Payroll";
						// Earlier handlers are removed above, so assigning payroll again attaches
						// only one click handler.
						btn.Click += Authorize;
						btn.Visibility = Visibility.Visible;
						break;
					case PayrollStatus.Valid:
						btn.Content = "Update Payment of this Payroll";
						btn.Click += Pay;
						btn.Visibility = Visibility.Visible;
						break;
				}
			}
		}

		readonly ValbeVan.Repository.Payrolls _rep = new ValbeVan.Repository.Payrolls();
		private void this_loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				if (App.PayrollId > 0)
				{
					payroll = _rep.GetPayroll(App.PayrollId);
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void lmPreview_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (lst.SelectedIndex >= 0)
				{
					var item = (ValbeVan.Entities.Wage)lst.SelectedItem;
					// The wage dialog shares this control's repository instance.
					var dialog = new WageDialog(_rep, item);
					dialog.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		/// <summary>
		/// Approves the payroll held in the payroll property, recording the current user's name.
		/// </summary>
		private void Authorize(object sender, RoutedEventArgs e)
		{
			try
			{
				_rep.ApprovePayroll(payroll.PayrollId, App.CurrentUser.Username);
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void Pay(object sender, RoutedEventArgs e)
		{
			try
			{
				// Passes the loaded payroll, the shared repository and a new Account repository.
				// GetValueOrDefault treats a null DialogResult as no payment.
				var dialog = new PayrollPaymentDialog(_payroll, _rep, new Repository.Account());
				dialog.ShowDialog();
				if (dialog.DialogResult.GetValueOrDefault())
				{
					App.Alert("Payment was successfully!");
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
	}

}
