/*
 * Shows a product ranking report in a list that starts empty. Filter opens a SalesFilter dialog
 * filled with the stored criteria. When the user accepts, it keeps their choices in fields and
 * loads rows from Report.GetProductRanking into Models. The Models setter rebinds the list and
 * rebuilds the totals line. Header clicks re-sort those rows through Common.OrderGridView, and
 * Print maps them to ReportData for Common.Print, so both depend on Filter having loaded data
 * first.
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
	public partial class ProductRanking : UserControl
	{
		DateTime from, to;
		int filterList, store, trnx;
		List<int> filterItems;
		/// <summary>
		/// _path and _descending hold the current sort column and direction; they are passed by ref
		/// so changes made by OrderGridView carry over from one header click to the next.
		/// </summary>
		string q, _path;
		bool _descending;
		protected void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
		{
			// Until a filter has run the list has no source, so there is nothing to sort.
			if (Models == null) return;
			Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
		}

		public ProductRanking()
		{
			from = DateTime.Now.Date;
			to = DateTime.Now.Date.AddDays(1);
			filterItems = new List<int>();
			q = string.Empty;
			_path = string.Empty;
			InitializeComponent();
			// Reloads the current user by username, so this role check and the one in the totals
			// use the roles as stored, not a cached copy.
			App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
			if (App.CurrentUser.HasRole(Roles.CantSeeMarkup))
			{
				colCost.Width = 90;
				colProfit.Width = 90;
				colMarkup.Width = 90;
			}
		}

		protected List<ValbeVan.Entities.ProductRanking> Models
		{
			get { return (List<ValbeVan.Entities.ProductRanking>)lst.ItemsSource; }
			set
			{
				// Clearing the source first makes the ListView rebind even when the same list
				// instance is assigned again after sorting.
				lst.ItemsSource = null;
				lst.ItemsSource = value;
				CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
				// Totals are recomputed over the whole list on every assignment; a null value
				// would throw here, before the text is built.
				txtTotals.Text = string.Format("Gross: {0:N2}  ", value.Sum(x => x.Gross));
				txtTotals.Text += string.Format("Discount: {0:N2}  ", value.Sum(x => x.Discount));
				txtTotals.Text += string.Format("Net: {0:N2}  ", value.Sum(x => x.Net));
				if (App.CurrentUser.HasRole(Roles.CantSeeMarkup))
				{
					txtTotals.Text += string.Format("Cost: {0:N2}  ", value.Sum(x => x.TotalCost));
					txtTotals.Text += string.Format("Profit: {0:N2}  ", value.Sum(x => x.Profit));
				}
				txtTotals.Text += string.Format("Records: {0:N0}", value.Count);
			}
		}

		private void Filter(object sender, RoutedEventArgs e)
		{
			try
			{
				var filter = new SalesFilter("Product Ranking Filter");
				filter.SetForProductRanking(from, to, filterList, trnx, store, filterItems, q);
				filter.ShowDialog();
				if (filter.DialogResult.GetValueOrDefault())
				{
					from = filter.txtFrom.SelectedDate.Value;
					to = filter.txtTo.SelectedDate.Value;
					filterList = filter.cmbListModes.SelectedIndex;
					filterItems = filter.FilterItems;
					q = filter.SearchText;
					this.Models = Report.GetProductRanking(from: from, to: to, by: filter.FilterList,
						items: filter.FilterItems, storeId: filter.StoreId, salesTranx: filter.SalesTranx).ToList();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void Print(object sender, RoutedEventArgs e)
		{
			try
			{
				Common.Print("ProductRanking", this.Models.Select(x => new ReportData
				{
					Description = x.Description,
					Category = x.Category,
					Manufacturer = x.Manufacturer,
					Quantity = x.Quantity,
					Gross = x.Gross,
					Discount = x.Discount,
					Net = x.Net,
					TotalCost = x.TotalCost,
					TotalMargin = x.Profit,
					MarkUp = x.MarkUp,
					Filter = string.Format("{0:MMM dd, yyy} to {1:MMM dd, yyy}", from, to)
				}), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.A4);
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void this_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Keeps the list sized to the control's height minus a fixed 108, clamped at zero
			// because WPF rejects a negative Height.
			lst.Height = Math.Max(0, ActualHeight - 108);
		}
	}
}
