/*
 * Filter dialog for the stock valuation report. It replaces the default buttons with a default
 * Submit and the standard Cancel. Submit only sets DialogResult to true, which closes the dialog
 * so the caller can read the chosen date and combo boxes.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for StockValuationFilter.xaml
    /// </summary>
    public partial class StockValuationFilter : ModernDialog
    {
        public StockValuationFilter()
        {
            InitializeComponent();
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += new RoutedEventHandler(Submit_Click);

        }
        void Submit_Click(object sender, RoutedEventArgs e)
        {


            try
            {
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

        }
    }
}
