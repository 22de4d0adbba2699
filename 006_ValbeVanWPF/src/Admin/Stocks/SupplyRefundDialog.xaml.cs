/*
 * Confirms a supply refund update in a modal dialog whose Update Refund button closes it with a
 * true DialogResult. StockId can be set by the caller but is not read here.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for SupplyRefundDialog.xaml
    /// </summary>
    public partial class SupplyRefundDialog : ModernDialog
    {
        public int StockId { get; set; }
        public SupplyRefundDialog()
        { 
            InitializeComponent();
            Buttons = new Button[] { new Button { Content = "Update Refund", IsDefault = true }, this.CancelButton };

            Buttons.First().Click += Submit_Click; 
        }

        /// <summary>
        /// No check runs here; the catch only reports a failure while setting DialogResult.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {  this.DialogResult = true; }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
                 
            }
        }

         
    }
}
