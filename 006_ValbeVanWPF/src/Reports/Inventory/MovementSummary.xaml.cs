/*
 * Code-behind for a report view that lists grouped movement totals and lets the user filter, sort,
 * print and open the details of a row. Filter opens a dialog that is pre-filled from the stored
 * date range and combo indexes. It saves the confirmed choices and assigns the query result to
 * Models, whose setter rebinds the list and recomputes the footer labels. Header clicks re-sort
 * the current Models, and Print and ViewDetails read the same Models and date range, so they
 * reflect the last filter and sort.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.WPF.Reports.Inventory
{
    public partial class MovementSummary
    {
        /// <summary>
        /// Combo indexes from the last confirmed filter, used only to preselect the dialog next
        /// time; both start at index 0.
        /// </summary>
        private int store;
        private int category;
        /// <summary>
        /// Sort state, where Descending is the direction of the last sort on the property named in
        /// Path.
        /// </summary>
        private bool Descending;
        /// <summary>
        /// Date range of the last confirmed filter; both ends start at the current time and also
        /// label printouts and detail titles.
        /// </summary>
        private DateTime from = DateTime.Now;
        private DateTime to = DateTime.Now;
        private string Path = string.Empty;
        public MovementSummary()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sorts by the property the clicked column is bound to. Clicking the same column again
        /// (case-insensitive match) flips the direction, and a different column starts ascending.
        /// For example, clicking Description, Description, then TotalSales gives ascending,
        /// descending, then ascending.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var column = (System.Windows.Controls.GridViewColumnHeader)sender;
                // Requires a column whose DisplayMemberBinding is a Binding; any other column
                // fails the cast and ends in the alert.
                var path = ((System.Windows.Data.Binding)column.Column.DisplayMemberBinding).Path.Path;
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                    Descending = !Descending;
                else
                    Descending = false;
                // Stored after the direction is decided, so the next click compares against this
                // column.
                Path = path;
                // Reads the property on each item by reflection and assigns the sorted list
                // through the Models setter, so the footer labels are recomputed; ToList runs the
                // sort before the list is rebound.
                this.Models = Descending ? Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList()
                                             : Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList();
            }
            catch(Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Current rows, read straight from the list's ItemsSource; the setter rebinds the list and
        /// refreshes the footer.
        /// </summary>
        protected IEnumerable<DailySalesGroup> Models
        {
            get
            {
                return (System.Collections.Generic.IEnumerable<DailySalesGroup>)lst.ItemsSource;
            }
            set
            {
                // Clears the old source before the new collection is bound.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                // Footer shows the TotalSales sum with two decimals and the row count with group
                // separators, e.g. sales of 1000 and 234.5 give "Total: 1,234.50" and "No of
                // Records: 2" in an English culture.
                txtGross.Text = string.Format("Total: {0:N2}", value.Sum(x => x.TotalSales));
                txtCount.Text = string.Format("No of Records: {0:N0}", value.Count());
            }
        }

        private void Filter(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var dialog = new MovementSummaryFilter();
                // The combo lists are reloaded on every open, and the stored indexes select into
                // these fresh lists; the ListItem casts below expect their entries to be ListItem.
                dialog.cmbStores.ItemsSource = ValbeVan.Repository.Report.GetDepartments("All Departments");
                dialog.cmbCategories.ItemsSource = ValbeVan.Repository.Report.GetCategories("All Categories");
                dialog.txtFrom.SelectedDate = from;
                dialog.txtTo.SelectedDate = to;
                dialog.cmbStores.SelectedIndex = store;
                dialog.cmbCategories.SelectedIndex = category;
                dialog.ShowDialog();
                // Only a confirmed dialog changes the stored filter and reloads rows; otherwise
                // everything stays as it was.
                if (dialog.DialogResult.Value)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    store = dialog.cmbStores.SelectedIndex;
                    category = dialog.cmbCategories.SelectedIndex;
                    // The selected items' Ids go to the query, while the indexes are kept only to
                    // restore the dialog.
                    Models = Report.GetMovementSummary(from, to, ((ListItem)dialog.cmbStores.SelectedItem).Id, ((ListItem)dialog.cmbCategories.SelectedItem).Id);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Prints the rows in their current displayed order, each carrying the date range as filter
        /// text; the clicked menu item's Uid picks the print mode through Common.Mode.
        /// </summary>
        private void Print(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                Common.Print("MovementSummary", this.Models.Select(x => new ReportData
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

        /// <summary>
        /// Sizes the list to the view height minus 108, clamped at 0 so a small window never gives
        /// a negative height.
        /// </summary>
        private void this_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }

        /// <summary>
        /// Opens a modal detail window for the selected group, with items sorted by Description and
        /// a title made from the group name and date range; does nothing when no row is selected.
        /// </summary>
        private void ViewDetails(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    DailySalesGroup dg = (DailySalesGroup)lst.SelectedItem;

                    var details = new MovementSummaryDetails();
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
