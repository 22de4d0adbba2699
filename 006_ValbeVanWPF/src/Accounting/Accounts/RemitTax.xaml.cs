/*
 * Shows one month's sales-tax lines for review and lets the user remit that month's total tax
 * payable. On load, a month dialog supplies the date and mode. LoadSales then fetches the month's
 * items into _items, fills the summary list and title, and calls Filter. Filter narrows _items by
 * selection mode, taxable flag and search text into the Models grid. Every combo and search
 * handler reruns Filter over the same _items, so loading another month or refreshing changes what
 * all the filters see. Submitting sums TaxPayable over every loaded item, not just the filtered
 * rows, and posts it through the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using ValbeVan.Common;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Accounting.Accounts
{
	/// <summary>
	/// Interaction logic for RemitTax.xaml
	/// </summary>
	public partial class RemitTax
	{
		readonly Repository.Account _rep;
		DateTime _date;
		TaxManageMode? _mode;
		
		public RemitTax()
		{
			_rep = new Repository.Account();
			// Defaults to one month before today; this is handed to the dialog as its initial
			// month and year.
			_date = DateTime.Now.Date.AddMonths(-1);
			_path = string.Empty;

			try
			{
				InitializeComponent();
				// Reloads the current user by username so the role check below reads fresh roles.
				App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
				if(App.CurrentUser.HasRole(Roles.ReportCosts) || App.CurrentUser.HasRole(Roles.ReportProfits))
				{
					// Cost and profit columns get a width of 90 only for users holding either
					// report role; otherwise they keep the width set in XAML.
					colCost.Width = colProfit.Width = 90;
				}

				// Starts empty so Filter and the summary have a list to work on before any month
				// is chosen.
				_items = new List<MonthlySalesTax>();
				var modes = Shared.GetProductSelectModes();
				// First throws if the AllProducts mode is absent; the catch below turns that into
				// an alert.
				modes.First(x => x.Id == (int)ProductSelectMode.AllProducts).Description = "All Sales Items";
				// Supplier mode is left out, and Filter has no supplier case either.
				cmbSelectModes.ItemsSource = modes.Where(x => x.Id != (int)ProductSelectMode.Supplier).ToList();

				cmbTaxable.ItemsSource = new List<ListItem>
				{
					new ListItem(0, "All Items"),
					new ListItem(1, "Show Taxable Items"),
					new ListItem(2, "Show Non-taxable Items")
				};
			}

			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
			
		}

		private void this_loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				SetMonth();
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void SetMonth()
		{
			var box = new RemitTaxMonthDialog(_date, _mode);
			box.ShowDialog();
			// Cancelling keeps the previous month, mode and list; the panel and submit button stay
			// hidden until a month is first accepted.
			if (box.DialogResult.GetValueOrDefault())
			{
				_date = box.Date;
				_mode = box.ManageMode;
				LoadSales();
				pnWrp.Visibility = Visibility.Visible;
				btnSubmit.Visibility = Visibility.Visible;
			}
		}

		void LoadSales()
		{
			// Needs _mode to have been set by an accepted dialog, since .Value is read directly.
			var sales = _rep.GetMonthlySalesTax(MonthlySalesTax.GetMonth(_date), (int)_mode.Value);
			// Produces the upper-cased month name and year, with " - PAID" appended when the
			// repository reports the month as already paid.
			txTitle.Text = string.Format("REMIT TAX FOR {0:MMMM yyy}{1}", _date, sales.IsPaid ? " - Paid" : "").ToUpper();
			_items = sales.Items;
			lstCart.ItemsSource = GetSummaryItems();

			// A month already marked paid cannot be submitted again from this screen.
			UpdateSubmitButton(!sales.IsPaid);
			// Reapplies the current combo and search settings to the newly loaded items.
			Filter();
		}

		private void UpdateSubmitButton(bool enabled)
		{
			btnSubmit.IsEnabled = enabled;
			btnSubmit.Foreground = new SolidColorBrush(enabled ? Colors.White : Colors.Gray);
		}

		List<DisplaySummaryItem> GetSummaryItems()
		{
			// Totals always cover all loaded items and ignore the filters; Id 1 is a count, the
			// rest are sums.
			return new List<DisplaySummaryItem>
			{
				new DisplaySummaryItem {Id=1, Description="No of Items", Value = _items.Count},
				new DisplaySummaryItem{Id=2, Description="Total Gross", Value = _items.Sum(x=>x.Gross)},
				new DisplaySummaryItem{Id=3, Description="Total Discount", Value = _items.Sum(x=>x.Discount)},
				new DisplaySummaryItem{Id=4, Description="Total Net", Value = _items.Sum(x=>x.Net)},
				new DisplaySummaryItem{Id=5, Description="Total Cost", Value = _items.Sum(x=>x.TotalCost)},
				new DisplaySummaryItem{Id=6, Description="Total Profit", Value = _items.Sum(x=>x.Profit)},
				new DisplaySummaryItem{Id=7, Description="Input Tax", Value = _items.Sum(x=>x.InputTax)},
				new DisplaySummaryItem{Id=8, Description="Output Tax", Value = _items.Sum(x=>x.OutputTax)},
				new DisplaySummaryItem{Id=9, Description="Tax Payable", Value = _items.Sum(x=>x.TaxPayable)}
			};
		}

		List<MonthlySalesTax> _items;
		private string _path;
		private bool _descending;

		void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
		{
			// _path and _descending are passed by ref so the sort column and direction carry over
			// between header clicks.
			Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
		}

		protected List<MonthlySalesTax> Models
		{
			get { return (List<MonthlySalesTax>) lst.ItemsSource; }
			set
			{
				// Clearing first makes the list rebind even when the same list instance is
				// assigned again.
				lst.ItemsSource = null;
				lst.ItemsSource = value;
				CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

				// 1 gives "1 item", 3 gives "3 items", 0 gives "0 item".
				txCount.Text = string.Format("{0} item{1}", value.Count, value.Count > 1 ? "s" : "");
			}
		}
		
		protected ListItem Mode { get { return (ListItem)cmbSelectModes.SelectedItem; } }

		protected ListItem Selection { get { return (ListItem)cmbSelection.SelectedItem; } }

		private void cmbSelectModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				var list = new List<ListItem>();
				// Index 0 of each list is its "All ..." entry, which Filter treats as no
				// restriction.
				switch ((ProductSelectMode)((ListItem)cmbSelectModes.SelectedItem).Id)
				{
					case ProductSelectMode.Department:
						list = Repository.Report.GetDepartments("All Departments");
						break;
					case ProductSelectMode.Category:
						list = Repository.Report.GetCategories("All Categories");
						break;
					case ProductSelectMode.Manufacturer:
						list = Repository.Report.GetManufacturers("All Manufacturers");
						break;
					default:
						list = new[] { new ListItem { Id = 0, Description = "All Sales Items" } }.ToList();
						break;
				}
				cmbSelection.ItemsSource = list;
				// Setting index 0 raises cmbSelection_SelectionChanged, which reruns Filter.
				cmbSelection.SelectedIndex = 0;
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void cmbSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			Filter();
		}

		private void cmbTaxable_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			Filter();
		}

		private void txtQ_KeyUp(object sender, string e)
		{
			Filter();
		}

		void Filter()
		{
			try
			{
				// Clears the grid first, so with no items loaded the grid stays empty and the
				// count reads 0.
				Models = new List<MonthlySalesTax>();
				if (_items == null || !_items.Any()) return;

				var applicable = _items.AsQueryable();

				// Only an entry after "All ..." narrows the rows by id; modes without a case here
				// add no condition.
				if (cmbSelection.SelectedIndex>0)
				{
					switch ((ProductSelectMode)Mode.Id)
					{
						case ProductSelectMode.Department:
							applicable = applicable.Where(x => x.DepartmentId == Selection.Id);
							break;

						case ProductSelectMode.Category:
							applicable = applicable.Where(x => x.CategoryId == Selection.Id);
							break;

						case ProductSelectMode.Manufacturer:
							applicable = applicable.Where(x => x.ManufacturerId == Selection.Id);
							break;
					}
				}

				// Index 1 keeps taxable items and index 2 keeps non-taxable items.
				if (cmbTaxable.SelectedIndex > 0) applicable = applicable.Where(x => x.Taxable == (cmbTaxable.SelectedIndex == 1));
				if (!string.IsNullOrEmpty(txtQ.Text)) applicable = applicable.Where(x => x.Description.Search(txtQ.Text));
				
				Models = applicable.ToList();
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		public void ClearSearch()
		{

			// Each reset can raise that combo's SelectionChanged handler and rerun Filter; the
			// final Filter call also covers the cleared search text.
			cmbSelectModes.SelectedIndex = 0;
			cmbSelection.SelectedIndex = 0;
			cmbTaxable.SelectedIndex = 0;
			txtQ.Focus();
			txtQ.Text = string.Empty;
			Filter();
		}

		private void btnClearSearch_Click(object sender, RoutedEventArgs e)
		{
			ClearSearch();
		}

		private void btnSelectMonth_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				SetMonth();
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		void RefreshList()
		{
			LoadSales();
		}

		private void lmRefresh_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				RefreshList();
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void btnSubmit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!_items.Any()) throw new InvalidOperationException("There is nothing to remit");

				// The remitted amount is the total of all loaded items, whatever the grid
				// currently shows.
				var taxPayable = _items.Sum(x => x.TaxPayable);
				string msg = string.Format("You are about to remit {0:N2} to Tax Agency payable account\n", taxPayable) +
				             string.Format("for the month of {0:MMMM yyy}\n\n", _date) +
				             "Are you sure?";

				// Only an explicit Yes proceeds to the repository call.
				if (App.Alert(msg, MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;
				_rep.RemitTax(taxPayable, _date, App.CurrentUser, App.CurrentPOS, App.AppSettings.Store.Id);

				App.Alert("Tax agency payable account has been credited");

				// Updates the title locally without reloading; a refresh rebuilds it from the
				// stored IsPaid flag.
				txTitle.Text += " - PAID";
				UpdateSubmitButton(false);
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void this_KeyUp(object sender, KeyEventArgs e)
		{
			// Only keys found in Tools.FNKeys are passed on to the shortcut handler.
			if (Tools.FNKeys.Contains(e.Key.ToString().ToLower())) CatchFNKeys(e.Key.ToString());
		}

		void CatchFNKeys(string key)
		{
			switch (key.ToLower())
			{
				case "f3":
					ClearSearch();
					break;

				case "f12":
					// F12 submits only while the button is enabled, so a paid month cannot be
					// remitted from the keyboard either.
					if (btnSubmit.IsEnabled) btnSubmit_Click(this, null);
					break;
			}
		}

		private void this_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The list and cart track window height minus a fixed margin, clamped at zero for very
			// small windows.
			lst.Height = Math.Max(0, ActualHeight - 120);
			cartWrp.Height = Math.Max(0, ActualHeight - 120);
			cartScroll.MaxHeight = Math.Max(0, ActualHeight - 158);
		}
	}
}
