/*
 * Shows closing stock for a date, valuation type and store, with a totals line, sortable columns
 * and export or print. Filter reopens StockValuationSummaryFilter with the last date and combo
 * indexes. When the dialog is confirmed, it stores them and queries the summary under a wait
 * cursor. The Models setter rebinds the list and rebuilds the totals. Print sends the same rows to
 * Excel, or maps them to ReportData for the other print modes.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.WPF.Reports;
using System.Collections.Generic;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for StockValuationSummary.xaml
    /// </summary>
    public partial class StockValuationSummary : System.Windows.Controls.UserControl
    {
		/// <summary>
		/// Remembers the sort direction between header clicks, and _path remembers the column; both
		/// are updated through the sort helper.
		/// </summary>
		private bool _descending;
		private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
		{
			if (Models == null) return;
			Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
		}
        /// <summary>
        /// These are combo box indexes, not ids, so the dialog can reselect the last choices; date
        /// starts at the current time.
        /// </summary>
        int type = 0, store = 0;
        DateTime date = DateTime.Now;
        string _path = string.Empty;
        public StockValuationSummary()
        {
            InitializeComponent();
        }
        protected System.Collections.Generic.List<ClosingStock> Models
        {
            get { return (System.Collections.Generic.List<ClosingStock>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null; //if you dont do this, UI doesn't refresh even when properties set
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                // Totals are summed over every row, so the setter needs a non-null list. For
                // example, stock values of 100 and 50.5 show as "Stock Value: 150.50".
                txtTotals.Text = string.Format("Stock Value: {0:N2}  ", value.Sum(x => x.StockValue));
                txtTotals.Text += string.Format("Projected: {0:N2}  ", value.Sum(x => x.ProjectedValue));
                txtTotals.Text += string.Format("Est. Profit: {0:N2}  ", value.Sum(x => x.EstimatedProfit));
                txtTotals.Text += string.Format("Records: {0:N0}", value.Count);
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                StockValuationSummaryFilter frmf = new StockValuationSummaryFilter(date, type, store);
                frmf.ShowDialog();
                // GetValueOrDefault treats a null result like cancel.
                if (frmf.DialogResult.GetValueOrDefault())
                {
                    // The dialog only returns true once a date has been picked, so SelectedDate
                    // has a value here.
                    date = (DateTime)frmf.txtDate.SelectedDate;
                    type = frmf.cmbType.SelectedIndex;
                    store = frmf.cmbStores.SelectedIndex;
					// The wait cursor is reset after the try block, so the arrow comes back after
					// success, cancel or an error alike.
					Cursor = System.Windows.Input.Cursors.Wait;
					// The stored indexes are only for reopening the dialog; the query gets the
					// selected type item and the store's Id.
					Models= Report.GetStockValuationSummary(date, frmf.Type, frmf.Store.Id).ToList();
				}
            }
            catch (Exception ex) { App.Alert(ex.Message); }
			Cursor = System.Windows.Input.Cursors.Arrow;
		}

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                PrintMode mode = (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid);
                string filter = string.Format("Stock Valuation Summary for {0:dd MMM yyy}", date);
                if(mode == PrintMode.Excel)
                {
                    Common.ExportToExcel(Models, filter, null);
                }
				else
				{
					// Each row is copied into ReportData with the same filter caption, then
					// printed in landscape under the "StockValuationSummary" report name.
					Common.Print("StockValuationSummary", Models.Select(x=> new ReportData
					{
						Description = x.Description,
						Quantity = x.Quantity,
						StockValue = x.StockValue,
						ProjectedValue = x.ProjectedValue,
						EstimatedProfit = x.EstimatedProfit,
						Filter = filter
					}), mode, PrintOrientations.Landscape);
				}
			}
			catch (Exception ex) { App.Alert(ex.Message); }
        }

		private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 108 pixels are kept for the toolbar and the totals line.
            this.lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
