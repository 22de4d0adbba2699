/*
 * Lists the stock items due for reordering and lets the user filter, sort and print them. Filter
 * reuses SalesReport.SalesFilter in its reorder mode and fills it with the choices kept in this
 * control's fields. It then stores the new choices and loads rows from
 * Repository.Report.GetReorderItems. A header click sorts the loaded rows in memory by the clicked
 * column's bound property, and a repeated click on the same column reverses the direction. Every
 * row change goes through the Models setter, which rebinds lst.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Inventory
{
    public partial class Reorder : UserControl
    {
        protected IEnumerable<Entities.StockItem> Models
        {
            get { return (IEnumerable<Entities.StockItem>)lst.ItemsSource; }
            set
            {
                try
                {
                    // Setting ItemsSource to null first forces a full rebind even when the same
                    // sequence is assigned again.
                    lst.ItemsSource = null;
                    lst.ItemsSource = value;
                    CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                }
                catch (Exception)
                {
                }
            }
        }

        private DateTime from = DateTime.Now.Date, to = DateTime.Now.Date.AddDays(1);
        /// <summary>
        /// These combo indexes, quantities and the search text are kept between openings, so the
        /// dialog reopens with the last choices.
        /// </summary>
        private int filterList = 0, location = 0, validity = 0, period = 0;
        private List<int> filterItems = new List<int>();
        private string q = string.Empty;

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new SalesReport.SalesFilter("Stock Filter");

                dialog.SetForReorder(filterList, location, validity, period, filterItems, q);

                dialog.ShowDialog();
                if (dialog.DialogResult.Value)
                {

                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    filterList = dialog.cmbListModes.SelectedIndex;
                    location = dialog.cmbLocation.SelectedIndex;
                    validity = dialog.PeriodQty;
                    period = dialog.cmbValidity.SelectedIndex;
                    filterItems = dialog.FilterItems;
                    q = dialog.SearchText;

                    // The query uses the dialog's own values (FilterList, LocationId,
                    // ValidityDays), not the indexes stored above. Those indexes only fill the
                    // dialog on the next SetForReorder call.
                    Models = Repository.Report.GetReorderItems(dialog.FilterList, dialog.FilterItems, dialog.LocationId, dialog.ValidityDays).ToList();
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
                Common.Print("Reorder", Models.Select(x => new Entities.ReportData
                {
                    Code = x.Code,
                    Description = x.Description,
                    ReorderLevel = x.ReorderLevel,
                    OrderQuantity = x.OrderQuantity,
                    Quantity = x.Quantity,
                    Price = x.Price,
                    Category = x.Category,
                    Manufacturer = x.Manufacturer,
                    Department = x.Department,
                    Filter = ""
                }),
                    (ValbeVan.Common.Enums.PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), ValbeVan.Common.Enums.PrintOrientations.Landscape, ValbeVan.Common.Enums.PrintSize.Cashier);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        public Reorder()
        {
            InitializeComponent();
        }

        string Path = string.Empty;
        bool Descending = false;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var header = (GridViewColumnHeader)sender;
                // Only columns with a DisplayMemberBinding give a path. For any other column the
                // cast yields null, and reading Path throws into the alert.
                var path = ((System.Windows.Data.Binding)header.Column.DisplayMemberBinding).Path.Path;

                // Clicking the same column again, compared without regard to case, flips the
                // direction, and a different column starts ascending. For example, clicking Code,
                // Code, then Price sorts by Code ascending, Code descending, then Price ascending.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                    Descending = !Descending;
                else
                    Descending = false;

                Path = path;

                // Each sort key is read by reflection from the property named by the binding path.
                // ToList sorts once into a new list before the list is bound.
                Models = Descending
                ? Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList()
                : Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList();

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }



        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A fixed 108 is taken off the control height, and the result is kept at zero or
            // above.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
