/*
 * Shows the individual Sale rows behind one sales summary line, passed in already loaded, with a
 * totals line and column sorting. The constructor must set Models, because the getter casts
 * ItemsSource to List<Sale> and sorting reads it; ToList makes that cast hold for any enumerable
 * given. Cost columns and totals appear only for AccessCostPrice holders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows;

namespace ValbeVan.WPF.Reports.SalesReport
{
    /// <summary>
    /// Interaction logic for SalesSummaryDetails.xaml
    /// </summary>
    public partial class SalesSummaryDetails
    {
        public SalesSummaryDetails(IEnumerable<Sale> model, string title, string reportTitle)
        {
            InitializeComponent();
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
            if (App.CurrentUser.HasRole(Roles.AccessCostPrice))
            {
                this.colCost.Width = 90;
                this.colProfit.Width = 90;
                this.colMarkup.Width = 90;
            }
            Title = title;
            // ReportTitle becomes the Filter text of each printed row.
            ReportTitle = reportTitle;
            Models = model.ToList();
        }

        public string ReportTitle { get; set; }

        protected List<Sale> Models
        {
            get { return (List<Sale>)lst.ItemsSource; }
            set
            {
                // Clearing first forces a rebind even if the same list instance is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                txtTotals.Text = string.Format("Gross: {0:N2}  ", value.Sum(x => x.Gross));
                txtTotals.Text += string.Format("Discount: {0:N2}  ", value.Sum(x => x.Discount));
                txtTotals.Text += string.Format("Net: {0:N2}  ", value.Sum(x => x.Net));

                if (App.CurrentUser.HasRole(Roles.AccessCostPrice))
                {
                    txtTotals.Text += string.Format("Cost: {0:N2}  ", value.Sum(x => x.TotalCost));
                    txtTotals.Text += string.Format("Profit: {0:N2}  ", value.Sum(x => x.Profit));
                    // Margin here is gross divided by cost, set to 0 when total cost is 0; e.g.
                    // gross 150 and cost 100 give 1.50.
                    txtTotals.Text += string.Format("Margin: {0:N2}  ", value.Sum(x => x.TotalCost) == 0 ? 0 : value.Sum(x => x.Gross) / value.Sum(x => x.TotalCost));
                }
                txtTotals.Text += string.Format("Records: {0:N0}", value.Count);
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Models is assigned in the constructor, so it is set before any header click; the ref
            // fields carry the sort column and direction between clicks.
            Models = Common.OrderGridView(Models, ((GridViewColumnHeader)sender), ref _path, ref _descending);
        }

        private string _path = string.Empty;
        private bool _descending;

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every menu item's Uid is cast straight to PrintMode, and rows print in the
                // list's current order, including any sort applied.
                Common.Print("SalesSummaryDetails", ((IEnumerable<Sale>)lst.ItemsSource).Select(x => new ReportData
                {
                    Description = x.Description,
                    Quantity = x.Quantity,
                    Gross = x.Gross,
                    Discount = x.Discount,
                    TotalCost = x.TotalCost,
                    Profit = x.Profit,
                    MarkUp = x.MarkUp,
                    Filter = ReportTitle

                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex)
            {

                App.Alert(ex.Message);
            }

        }


    }
}
