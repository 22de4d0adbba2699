/*
 * Shows wholesale sales summarised per wholesale unit for a date range chosen in a DateRangeFilter
 * dialog, with totals, column sorting, printing and a per-item detail dialog. The dates start as
 * the moment the control was created and are replaced by each accepted filter. Assigning Models
 * rebinds the list and rebuilds the totals line. Cost, margin and markup are visible only to users
 * with the ViewReportCostPrice role. Loading and drill-down show a wait cursor and reset it
 * afterwards, whether or not an error was caught.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Data.Linq;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace ValbeVan.WPF.Reports.SalesReport
{
    /// <summary>
    /// Interaction logic for WholesaleSummary.xaml
    /// </summary>
    public partial class WholesaleSummary : UserControl
    {
        /// <summary>
        /// Both start at construction time, including the time of day, and seed the dialog's date
        /// pickers.
        /// </summary>
        DateTime from = DateTime.Now;
        DateTime to = DateTime.Now;

        string _path = string.Empty;
        bool _descending = false;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }


        public WholesaleSummary()
        {
            //initialize components
            InitializeComponent();

            //get updated user configuration
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);

            //check for user rights

            if (App.CurrentUser.HasRole(Roles.ViewReportCostPrice))
            {
                colCost.Width = 90;
                colProfit.Width = 90;
                colMarkup.Width = 90;
            }
        }

        

        /// <summary>
        /// Clearing ItemsSource before assigning forces a rebind even for the same list instance,
        /// as after sorting.
        /// </summary>
        protected System.Collections.Generic.List<Entities.SalesSummary> Models
        {
            get { return (System.Collections.Generic.List<Entities.SalesSummary>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;

                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                txtTotals.Text = string.Format("Gross: {0:N2}  ", value.Sum(x => x.Gross));
                txtTotals.Text += string.Format("Discount: {0:N2}  ", value.Sum(x => x.Discount));
                txtTotals.Text += string.Format("Net: {0:N2}  ", value.Sum(x => x.Net));
                if (App.CurrentUser.HasRole(Roles.ViewReportCostPrice))
                {
                    txtTotals.Text += string.Format("Cost: {0:N2}  ", value.Sum(x => x.TotalCost));
                    // Profit is labelled "Margin" in this report's totals.
                    txtTotals.Text += string.Format("Margin: {0:N2}  ", value.Sum(x => x.Profit));
                }

                txtTotals.Text += string.Format("Records: {0:N0}", value.Count());
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var d = new DateRangeFilter("Wholesale Filter");
                d.txtFrom.SelectedDate = from;
                d.txtTo.SelectedDate = to;
                d.ShowDialog();

                if (d.DialogResult.Value)
                {
                    // The wait cursor is reset after the try block, so it is restored after both
                    // success and a caught error.
                    this.Cursor = Cursors.Wait;
                    this.from = d.txtFrom.SelectedDate.Value;
                    this.to = d.txtTo.SelectedDate.Value;

                    // The summary query gets the picked dates as they are, while the drill-down
                    // widens them to whole days.
                    Models = Report.GetWholesaleSummary(from, to);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            this.Cursor = Cursors.Arrow;
        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;

            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // The selected row's Id is matched against WholeSaleId to find the product
                    // behind the unit; First throws when none matches, and the catch below alerts.
                    var selected = (Entities.SalesSummary)lst.SelectedItem;

                    // Details are the wholesale lines of the unit's product (the summary's Id is the
                    // wholesale unit's), over the summary's whole days, sorted by description.
                    var productId = new Products().GetWholesales().First(x => x.WholeSaleId == selected.Id).ProductId;
                    // The end is 23:59 of the last day: 1439 minutes is one minute short of 24
                    // hours, so a range ending on a given day covers that day up to 23:59.
                    var summary = Report.GetSalesSummaryDetails(from.Date, to.Date.AddMinutes(1439), SalesSummaryKeys.Item, productId, SalesTranx.Wholesale).OrderBy(x => x.Description).ToList();

                    // The title names the item; the subtitle puts the description ({2}) before the
                    // date range.
                    SalesSummaryDetails d = new SalesSummaryDetails(summary, string.Format("Sales summary for {0}", selected.Description), string.Format("{2} - {0:dd MMM yyy} to {1:dd MMM yyy}", from, to, selected.Description));
                    d.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            this.Cursor = Cursors.Arrow;
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Print mode comes from the clicked menu item's Uid; each summary row becomes one
                // ReportData line with the range as its filter text.
                Common.Print("WholesaleSummary", Models.Select(x => new ReportData
                {
                    Description = x.Description,
                    Quantity = x.Quantity,
                    Gross = x.Gross,
                    Discount = x.Discount,
                    Net = x.Net,
                    TotalCost = x.TotalCost,
                    Profit = x.Profit,
                    MarkUp = x.MarkUp,
                    Filter = string.Format("{0:dd MMM yyy} to {1:dd MMM yyy}", from, to)
                }), (PrintMode)Convert.ToInt16((sender as MenuItem).Uid));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

            
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list takes the control's height minus 108 pixels, never less than zero.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
