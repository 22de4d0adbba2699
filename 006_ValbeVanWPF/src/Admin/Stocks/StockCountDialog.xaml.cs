/*
 * Edits the counted stock of one pending audit item. The quantity box starts at the item's current
 * count. Submit writes the new count straight back onto the item passed in, so the caller sees the
 * change through its own reference. The chosen adjustment type is read through AdjustmentType.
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
    public partial class StockCountDialog : ModernDialog
    {
        public StockCountDialog(PendingTransferAuditCountInfo item, List<StockAdjustmentType> types, Repository.Stocks rep)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _item = item;
            cmbTypes.ItemsSource = types;
            cmbTypes.SelectedIndex = 0;
            txtQuantity.Quantity = item.CountedStock;
            txtQuantity.Focus();
            // Focusing and selecting the text lets the first keystroke replace the old count.
            txtQuantity.SelectAll();
        }

        private readonly PendingTransferAuditCountInfo _item;

        public StockAdjustmentType AdjustmentType => (StockAdjustmentType)cmbTypes.SelectedItem;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Zero is an accepted count; only invalid or negative entries are refused.
                if (!txtQuantity.IsValid || txtQuantity.Quantity < 0)
                    throw new InvalidOperationException("Please enter a valid quantity");
                // The item changes only after validation passes, so a cancelled dialog leaves its
                // count untouched.
                _item.CountedStock = txtQuantity.Quantity;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
