/*
 * Modal window showing one group's items. The opener fills lst and ReportTilte before showing it,
 * and Print turns the listed items into report data with that title as the filter line.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.WPF.Reports.Inventory
{
    public partial class SupplySummaryDetails
    {
        public SupplySummaryDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by the opener before ShowDialog and printed as the filter text on every row.
        /// </summary>
        public string ReportTilte { get; set; }
        private void Print(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Casts ItemsSource to DailySalesItem, so the list must hold that type;
                // TotalQuantity is printed as Quantity. The menu item's Uid picks the print mode.
                Common.Print("SupplySummaryDetails", ((IEnumerable<ValbeVan.Entities.DailySalesItem>)lst.ItemsSource).Select(x => new ValbeVan.Entities.ReportData
                {
                    Description = x.Description,
                    Quantity = x.TotalQuantity,
                    TotalCost = x.TotalCost,
                    TotalSales = x.TotalSales,
                    Filter = ReportTilte
                }), ValbeVan.WPF.Common.Mode(((System.Windows.Controls.MenuItem)sender).Uid),
                           ValbeVan.Common.Enums.PrintOrientations.Landscape,
                           ValbeVan.Common.Enums.PrintSize.A4);
            }
            catch(Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
