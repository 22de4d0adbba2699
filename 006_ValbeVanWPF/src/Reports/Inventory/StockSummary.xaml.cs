/*
 * Shows stock summary rows for a date range in a list with one column per stock type. Filter opens
 * the shared SalesFilter dialog, pre-filled with the choices saved in the fields. On OK it saves
 * the new choices, loads the summary from Repository.Report and collapses every stock-type column.
 * It then widens only the columns for the stock types in the result and binds the items. Header
 * clicks re-sort the bound rows, and Export writes them to Excel.
 */
using ValbeVan.Common;
using ValbeVan.Entities;
using ValbeVan.WPF.Reports.SalesReport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Inventory
{
    public partial class StockSummary : UserControl
    {
        private DateTime from;
        private DateTime to;
        private int filterList;
        private int store;
        private List<int> filterItems;
        private string q;
        private List<StockType> _stockTypes;
        private string _path;
        private bool _descending;

        public StockSummary()
        {
            from = DateTime.Now.Date;
            // The default range runs from midnight today to midnight tomorrow, so it covers all of
            // today, e.g. 14:00 on day D gives D 00:00 to D+1 00:00.
            to = DateTime.Now.Date.AddDays(1);
            filterItems = new List<int>();
            q = string.Empty;
            _path = string.Empty;
            InitializeComponent();
        }

        protected List<InventorySummary> Models
        {
            // Returns null until a list has been bound, which the header-click handler checks for.
            get { return lst.ItemsSource as List<InventorySummary>; }
            set
            {
                // Clearing the source first makes the control drop its old view before the new
                // list is bound, and Refresh then redraws the default view.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            // The path and direction are passed by ref so the last sort column and order carry
            // over between clicks.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var frm = new SalesFilter("Stock Summary Filter");
                // Passing the saved state makes the dialog reopen with the previous choices.
                frm.SetForStockHistory(from, to, filterList, store, filterItems, q);
                frm.ShowDialog();
                if (frm.DialogResult == true)
                {
                    from = frm.txtFrom.SelectedDate.Value;
                    to = frm.txtTo.SelectedDate.Value;
                    // The list-mode and store indexes are kept only to restore the dialog; the
                    // query below uses the dialog's FilterList and StoreId.
                    filterList = frm.cmbListModes.SelectedIndex;
                    store = frm.cmbStore.SelectedIndex;
                    filterItems = frm.FilterItems;
                    q = frm.SearchText;
                    var model = Repository.Report.GetStockSummary(from, to, frm.FilterList, frm.FilterItems, frm.StoreId);
                    this._stockTypes = model.StockTypes;
                    // Collapsing first means stock types absent from this result stay hidden after
                    // the loop.
                    HideAllStockColumn();
                    foreach (var stockType in _stockTypes)
                    {
                        // Header Uids hold the StockTypes value (TypeId) of the type they head. Types with no matching
                        // column are skipped.
                        GridViewColumn gridViewColumn = FindGridViewColumnByName(stockType.TypeId);
                        if (gridViewColumn != null)
                        {
                            // 120 is also the header MaxWidth that marks a stock-type column for
                            // HideAllStockColumn.
                            gridViewColumn.Width = 120;
                        }
                    }
                    Models = model.Items;
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void Export(object sender, RoutedEventArgs e)
        {
            try
            {
                Common.ExportToExcel(Models, string.Format("{0:dd MMM yyy} to {1:dd MMM yyy}", from, to));
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void HideAllStockColumn()
        {
            foreach (var gridViewColumn in gv.Columns)
            {
                // Stock-type columns are recognised by a header MaxWidth of 120, and a width of 0
                // hides them.
                if (((GridViewColumnHeader)gridViewColumn.Header).MaxWidth == 120)
                {
                    gridViewColumn.Width = 0;
                }
            }
        }

        private GridViewColumn FindGridViewColumnByName(int id)
        {
            // Compares the header Uid with the id as text, e.g. id 3 matches Uid "3"; returns null
            // when no header matches.
            return gv.Columns.FirstOrDefault(column => ((GridViewColumnHeader)column.Header).Uid == id.ToString());
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 97 pixels are left for the content around the list, and Math.Max keeps the height
            // from going negative when the control is smaller.
            lst.Height = Math.Max(0, this.ActualHeight - 97);
        }
    }
}
