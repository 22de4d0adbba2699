/*
 * Shows wholesale sales lines in a list and lets the user filter, sort, print and open a line's
 * journal. Filter fills a SalesFilter dialog from the stored criteria and, when the user accepts,
 * records the selections as combo-box indexes. It then loads rows from Report.GetWholesales into
 * Models, whose setter rebinds the list and rebuilds the totals text. Sorting, printing and
 * details all work on the loaded rows, so they do nothing useful until a filter has run.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Transactions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Data;

using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Reports.SalesReport
{
	public partial class Wholesales : UserControl
	{
		DateTime from, to;
		/// <summary>
		/// Selected indexes of the dialog's combo boxes, kept only to restore the dialog; the
		/// report query uses the dialog's own id properties instead.
		/// </summary>
		int filterList, staff, transactor, trnx, store, pos, type;
		List<int> filterItems;
		string q;
		string _path;
		bool _descending;
		protected void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
		{
			if (Models == null) return;
			// _path and _descending are passed by ref, so the sort column and direction are kept
			// between header clicks.
			Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
		}

		public Wholesales()
		{
			from = DateTime.Now.Date;
			to = DateTime.Now.Date.AddDays(1);
			filterItems = new List<int>();
			q = string.Empty;
			_path = string.Empty;
			InitializeComponent();
			App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
			if (App.CurrentUser.HasRole(Roles.CantSeeMarkup))
			{
				colCost.Width = 90;
				colProfit.Width = 90;
				colMarkup.Width = 90;
			}
		}

		protected List<ValbeVan.Entities.Wholesale> Models
		{
			get { return (List<ValbeVan.Entities.Wholesale>)lst.ItemsSource; }
			set
			{
				// Nulling the source first forces the ListView to rebind even if the same list is
				// assigned again after sorting.
				lst.ItemsSource = null;
				lst.ItemsSource = value;
				CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
				txtTotals.Text = string.Format("Gross: {0:N2}  ", value.Sum(x => x.Gross));
				txtTotals.Text += string.Format("Discount: {0:N2}  ", value.Sum(x => x.Discount));
				txtTotals.Text += string.Format("Net: {0:N2}  ", value.Sum(x => x.Net));
				if (App.CurrentUser.HasRole(Roles.CantSeeMarkup)) {
					txtTotals.Text += string.Format("Cost: {0:N2}  ", value.Sum(x => x.TotalCost));
					txtTotals.Text += string.Format("Profit: {0:N2}  ", value.Sum(x => x.Profit));
				}
				txtTotals.Text += string.Format("Records: {0:N0}", value.Count());
			}
		}

		private void Filter(object sender, RoutedEventArgs e)
		{
			try
			{
				var filter = new SalesFilter("Wholesales Filter");
				filter.SetForSales(from, to, filterList, staff, transactor, trnx, type, store, pos, filterItems, q);
				filter.ShowDialog();
				if (filter.DialogResult.GetValueOrDefault())
				{
					// SelectedDate.Value throws if a date was left empty; the catch below turns
					// that into an alert instead of a crash.
					from = filter.txtFrom.SelectedDate.Value;
					to = filter.txtTo.SelectedDate.Value;
					filterList = filter.cmbListModes.SelectedIndex;
					staff = filter.cmbStaff.SelectedIndex;
					transactor = filter.cmbTransactor.SelectedIndex;
					trnx = filter.cmbTranx.SelectedIndex;
					store = filter.cmbStore.SelectedIndex;
					pos = filter.cmbPointOfSale.SelectedIndex;
					type = filter.cmbType.SelectedIndex;
					filterItems = filter.FilterItems;
					q = filter.SearchText;
					this.Models = Report.GetWholesales(from: from, to: to, by: filter.FilterList,
						items: filter.FilterItems, staffId: filter.StaffId, transactorId: filter.TransactorId,
						posId: filter.PointOfSaleId, storeId: filter.StoreId, salesTranx: filter.SalesTranx).ToList();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void Print(object sender, RoutedEventArgs e)
		{
			// Before any filter Models is null, so Select throws and the catch shows the message
			// instead of printing; a non-numeric Uid on the menu item fails the same way.
			try
			{
				// The Uid of the clicked menu item selects the PrintMode: 0 print, 1 preview, 1 PDF,
				// 3 Excel.
				Common.Print("Wholesales", this.Models.Select(x => new ReportData
				{
					Date = x.EnteredOn,
					ReceiptNo = x.ReceiptNo,
					Product = x.Description,
					Category = x.Category,
					Manufacturer = x.Manufacturer,
					Price = x.Price,
					Quantity = x.Quantity,
					Gross = x.Gross,
					Discount = x.Discount,
					Net = x.Net,
					TotalCost = x.TotalCost,
					Profit = x.Profit,
					MarkUp = x.MarkUp,
					Filter = string.Format("{0:MMM dd, yyy} to {1:MMM dd, yyy}", from, to)
				}), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.A4);
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
				// With no selected row nothing happens; otherwise the row's JournalId is used to
				// load its journal and show it in a modal details window.
				if (lst.SelectedIndex >= 0)
				{
					var journal = Report.GetJournal(((Entities.Wholesale)lst.SelectedItem).JournalId);
					var win = new ValbeVan.WPF.Reports.Inventory.InvoicesDetails(journal);
					win.ShowDialog();
				}
			}
 			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
        }

		private void this_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Keeps the list as tall as the control minus a fixed 108, and never below zero, since
			// WPF rejects a negative Height.
			lst.Height = Math.Max(0, ActualHeight - 108);
		}
	}
}
