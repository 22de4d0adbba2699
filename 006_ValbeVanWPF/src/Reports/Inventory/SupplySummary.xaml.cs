/*
 * Code-behind for the supply summary report view. It mirrors the movement summary: Filter runs a
 * pre-filled dialog, saves the confirmed choices and loads rows from the supply query into Models,
 * whose setter rebinds the list and the footer totals. Header clicks re-sort those rows by the
 * clicked column's bound property. Print and ViewDetails work from the same Models and date range,
 * so they follow the last filter and sort. Filter also shows a wait cursor while it runs.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Repository;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.WPF.Reports.Inventory
{
    public partial class SupplySummary
    {
        /// <summary>
        /// Combo indexes from the last confirmed filter, kept only to preselect the dialog; both
        /// start at 0.
        /// </summary>
        private int store;
        private int category;
        /// <summary>
        /// Path names the property last sorted on, and Descending records whether that sort was
        /// reversed.
        /// </summary>
        private bool Descending;
        /// <summary>
        /// Filter date range, defaulting to the current time; it is also used in printouts and
        /// detail titles.
        /// </summary>
        private DateTime from = DateTime.Now;
        private DateTime to = DateTime.Now;
        private string Path = string.Empty;
        public SupplySummary()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Re-sorts by the clicked column's bound property. A repeat click on the same column
        /// (ignoring case) toggles the direction, and a new column resets to ascending.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var column = (System.Windows.Controls.GridViewColumnHeader)sender;
                // Requires the column's DisplayMemberBinding to be a Binding, or the cast fails
                // and the alert shows the error.
                var path = ((System.Windows.Data.Binding)column.Column.DisplayMemberBinding).Path.Path;
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                    Descending = !Descending;
                else
                    Descending = false;
                Path = path;
                // Reflection fetches the property value from each item; the result goes through
                // the Models setter, so the totals and count are refreshed too.
                this.Models = Descending ? Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList()
                                             : Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList();
            }
            catch(Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Rows backing the list; setting them rebinds the list and rewrites the total and
        /// record-count labels.
        /// </summary>
        protected IEnumerable<DailySalesGroup> Models
        {
            get
            {
                return (System.Collections.Generic.IEnumerable<DailySalesGroup>)lst.ItemsSource;
            }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                // Refreshes the default collection view over the newly bound rows.
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                // The total uses N2 and the count N0, so 3 rows summing 1500 show "Total:
                // 1,500.00" and "No of Records: 3" in an English culture.
                txtGross.Text = string.Format("Total: {0:N2}", value.Sum(x => x.TotalSales));
                txtCount.Text = string.Format("No of Records: {0:N0}", value.Count());
            }
        }

        private void Filter(object sender, System.Windows.RoutedEventArgs e)
        {
            // The wait cursor spans the whole call, including the modal dialog and the query; it
            // is reset after the catch, so an error still restores the arrow.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            try
            {
                var dialog = new SupplySummaryFilter();
                // The lists are fetched again for each dialog, so the stored indexes select into
                // new lists; the casts below need ListItem entries.
                dialog.cmbStores.ItemsSource = ValbeVan.Repository.Report.GetDepartments("All Departments");
                dialog.cmbCategories.ItemsSource = ValbeVan.Repository.Report.GetCategories("All Categories");
                dialog.txtFrom.SelectedDate = from;
                dialog.txtTo.SelectedDate = to;
                dialog.cmbStores.SelectedIndex = store;
                dialog.cmbCategories.SelectedIndex = category;
                dialog.ShowDialog();
                // Only a confirmed dialog updates the stored filter and reloads the rows;
                // cancelling leaves everything unchanged.
                if (dialog.DialogResult.Value)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    store = dialog.cmbStores.SelectedIndex;
                    category = dialog.cmbCategories.SelectedIndex;
                    // Ids from the selected items are passed to the supply query; the indexes are
                    // kept only for the dialog.
                    Models = Report.GetSupplySummary(from, to, ((ListItem)dialog.cmbStores.SelectedItem).Id, ((ListItem)dialog.cmbCategories.SelectedItem).Id);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Sends the displayed rows, in their current order, to the print routine with the date
        /// range as filter text; the menu item's Uid decides the mode.
        /// </summary>
        private void Print(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                Common.Print("SupplySummary", this.Models.Select(x => new ReportData
                {
                    Description = x.Description,
                    TotalCost = x.TotalCost,
                    TotalSales = x.TotalSales,
                    Filter = string.Format("{0:dd MMM yyy} to {1:dd MMM yyy}", from, to)
                }),
                       Common.Mode(((System.Windows.Controls.MenuItem)sender).Uid),
                        ValbeVan.Common.Enums.PrintOrientations.Landscape,
                        ValbeVan.Common.Enums.PrintSize.A4);
            }
            catch(Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            try
            {
                // Fits the list to the view height minus 100; any error raised while setting the
                // height is ignored.
                lst.Height = this.ActualHeight - 100;
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Shows the selected group's items, sorted by Description, in a modal details window
        /// titled with the group and date range; it needs a selected row.
        /// </summary>
        private void ViewDetails(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    DailySalesGroup dg = (DailySalesGroup)lst.SelectedItem;

                    var details = new SupplySummaryDetails();
                    details.Title = string.Format("{0} Details", dg.Description);
                    details.ReportTilte = string.Format("{2} - {0:dd MMM yyy} to {1:dd MMM yyy}", from, to, dg.Description);
                    details.lst.ItemsSource = dg.Details.OrderBy(x => x.Description).ToList();
                    details.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
