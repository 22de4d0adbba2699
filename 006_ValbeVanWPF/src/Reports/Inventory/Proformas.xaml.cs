/*
 * Lists proforma invoices for a chosen date range and lets the user sort, print and open them.
 * Filter opens a date dialog seeded with the last range, and on OK it stores the new range and
 * reloads rows through the Models property. Print and the column-header sort both read the rows
 * back from Models, and ViewDetails opens ProformaDetails for the selected invoice. The from and
 * to fields start at the current time and persist between filter runs, so they also label the
 * printed report.
 */
namespace ValbeVan.WPF.Reports.Inventory
{
    #region NAMESPACES

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using ValbeVan.Data;
    using ValbeVan.Common;
    using ValbeVan.Entities;
    using ValbeVan.Repository;

    #endregion

    /// <summary>
    ///     Interaction logic for Proformas.xaml
    /// </summary>
    public partial class Proformas
    {
        #region CONSTRUCTORS

        public Proformas()
        {
            InitializeComponent();
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Backed directly by the list's ItemsSource. Clearing ItemsSource before assigning it
        /// forces the list to rebind even when the same list instance is assigned again.
        /// </summary>
        protected List<InvoiceView> Models
        {
            get => (List<InvoiceView>) lst.ItemsSource;
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        #endregion

        #region METHODS

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var filter = new DateRangeFilter("Proforma Filter");
                filter.txtFrom.SelectedDate = from;
                filter.txtTo.SelectedDate = to;
                filter.ShowDialog();
                // DialogResult is true only when the user confirmed; both dates are then read with
                // Value, so each picker must hold a date.
                if (filter.DialogResult.Value)
                {
                    from = filter.txtFrom.SelectedDate.Value;
                    to = filter.txtTo.SelectedDate.Value;
                    Models = Report.GetProformaInvoices(from, to).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private DateTime from = DateTime.Now;
        private DateTime to = DateTime.Now;

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                Common.Print("Proformas", Models.Select(x => new ReportData
                {
                    Date = x.EnteredOn,
                    ReceiptNo = x.InvoiceNo,
                    Staff = x.EnteredBy,
                    Description = x.Description,
                    Amount = x.Amount,
                    Transactor = x.Customer,
                    Status = x.IsPacked,
                    Filter = $"{from:MMM dd, yyy} to {to:MMM dd, yyy}"
                }), (ValbeVan.Common.Enums.PrintMode) Convert.ToInt16(((MenuItem) sender).Uid));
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
                if (lst.SelectedIndex >= 0)
                {
                    // Items are fetched for the selected invoice's Id and the store in the current
                    // app settings, then shown in a modal window.
                    var view = new ProformaDetails(Report.GetInvoiceItems(((InvoiceView) lst.SelectedItem).Id,
                        App.AppSettings.Store.Id));
                    view.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 108 pixels for the rest of the window. For example, a 600-pixel-high window
            // gives the list 492, and a window under 108 gives 0 rather than a negative height.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }

        private bool Descending;
        private string Path = string.Empty;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var header = (GridViewColumnHeader) sender;
                var path = ((Binding) header.Column.DisplayMemberBinding).Path.Path;
                // Clicking the same column again flips the direction, and clicking a new column
                // starts ascending. For example, clicking Amount, Amount, then Customer sorts
                // ascending, descending, then ascending by customer.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase)) Descending = !Descending;
                else Descending = false;
                Path = path;
                // Each row's value is read by reflection from the column binding's path, so the
                // path must name a property of InvoiceView itself.
                Models = Descending ? Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o)).ToList() : Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o)).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion
    }
}
