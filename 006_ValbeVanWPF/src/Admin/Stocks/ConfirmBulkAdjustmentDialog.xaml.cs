/*
 * Shows the adjust items the caller passes in, with a totals line, and returns true when the user
 * submits. Nothing is saved here; the caller acts on the result.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class ConfirmBulkAdjustmentDialog : ModernDialog
    {
        public ConfirmBulkAdjustmentDialog(List<AdjustItem> models)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            lst.ItemsSource = models;
            // Counts the items and sums gain and loss, e.g. gains of 2, 0 and 1.5 show as "Gain:
            // 3.50" beside "Items: 3".
            txTotals.Text = string.Format("Items: {0:N0}   Gain: {1:N2}   Loss: {2:N2}", models.Count, models.Sum(x => x.Gain), models.Sum(x => x.Loss));
        }


        private void Submit_Click(object sender, RoutedEventArgs e)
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
