/*
 * Dialog that prints the daily sales items bound to lst as a portrait, cashier-size report, with
 * ReportTilte as each row's filter text.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Inventory
{
    public partial class MovementSummaryDetails : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        public MovementSummaryDetails()
        {
            InitializeComponent();
        }

        public string ReportTilte { get; set; }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {

                // The items source is read as DailySalesItem rows. If lst has none, the cast gives
                // null and Select throws, which ends in the alert.
                Common.Print("MovementSummaryDetails", ((System.Collections.Generic.IEnumerable<ValbeVan.Entities.DailySalesItem>)lst.ItemsSource).Select(x => new Entities.ReportData { Description = x.Description, Quantity = x.TotalQuantity, TotalCost = x.TotalCost, TotalSales = x.TotalSales, Filter = ReportTilte }),
                    (ValbeVan.Common.Enums.PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), ValbeVan.Common.Enums.PrintOrientations.Portrait, ValbeVan.Common.Enums.PrintSize.Cashier);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
