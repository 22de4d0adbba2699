/*
 * Lists the items of one stock count session, with sortable columns and Excel export. Filter opens
 * StockCountsFilter on all sessions and restores the previous search text and selected row. When
 * the dialog is confirmed, it saves the search text, the row and the session description, then
 * loads that session's items into Models. Sorting and export read the items back from
 * lst.ItemsSource, so nothing is shown or exported until a session has been loaded.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for StockCounts.xaml
    /// </summary>
    public partial class StockCounts : System.Windows.Controls.UserControl
    {
		private bool _descending;
		private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
		{
			// ItemsSource stays null until a session is loaded, so there is nothing to sort before
			// then.
			if (Models == null) return;
			// The column path and direction are passed by ref so the sort helper can keep them
			// from one header click to the next.
			Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
		}
        /// <summary>
        /// session is the row index in the filter dialog and q is its search text, both restored on
        /// reopen; filter becomes the Excel export title.
        /// </summary>
        int session = 0;
        string filter, q = string.Empty, _path = string.Empty;
        public StockCounts()
        {
            InitializeComponent();
            // Only administrators get the cost, value, gain and loss columns widened to 80; other
            // users keep the XAML widths.
            if (App.CurrentUser.HasRole(Roles.Administrator))
            {
                colCost.Width = 80;
                colValue.Width = 80;
                colGain.Width = 80;
                colLoss.Width = 80;
            }
        }
        protected System.Collections.Generic.List<StockCountItemModel> Models
        {
            get { return (System.Collections.Generic.List<StockCountItemModel>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null; //if you dont do this, UI doesn't refresh even when properties set
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                StockCountsFilter frmf = new StockCountsFilter(Report.GetStockCountSessions());
                // The search runs before SelectedIndex is set, so the saved index applies to the
                // list filtered the same way as when it was saved.
                if (!string.IsNullOrEmpty(q)) { frmf.txtQ.Text = q; frmf.Search(); }
                frmf.lst.SelectedIndex = session;
                frmf.ShowDialog();
                if (frmf.DialogResult.Value)
                {
                    session = frmf.lst.SelectedIndex;
                    q = frmf.txtQ.Text;
                    filter = frmf.Session.Description;
                    // The chosen session is fetched by Id and wrapped in StockCountSessionModel,
                    // whose Items become the list.
                    Models = new StockCountSessionModel(Report.GetStockCountSession(frmf.Session.Id)).Items;
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's Uid holds the numeric PrintMode value.
                PrintMode mode = (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid);
                if(mode == PrintMode.Excel)
                {
                    Common.ExportToExcel(Models, filter, null);
                }
                else { throw new InvalidOperationException("Can't print this report, please consider exporting to excel"); }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 115 pixels are left for the surrounding controls, and Math.Max keeps the height from
            // going negative.
            this.lst.Height = Math.Max(0, this.ActualHeight - 115);
        }
    }
}
