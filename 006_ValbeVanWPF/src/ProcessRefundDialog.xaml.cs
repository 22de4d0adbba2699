/*
 * Refunds part of a posted journal's stock lines. Setting Journal fills the list with one editable
 * RefundItem for each line that still has refundable quantity. Submit takes the rows with a
 * positive entered quantity, copies that quantity into Quantity, and saves them through
 * Repository.Stocks with the chosen refund type, the journal id and the current user. Journal must
 * be set before Submit, because Submit reads the list that Journal builds.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF
{
    public partial class ProcessRefundDialog : ModernDialog
    {
        public ProcessRefundDialog()
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            cmbTypes.ItemsSource = Enum.GetValues(typeof(RefundTypes));
            // Index 0 preselects the first RefundTypes value, so the cast in Submit_Click has a
            // selection to read.
            cmbTypes.SelectedIndex = 0;
        }

        private Journal _journal;

        public Journal Journal
        {
            get { return _journal; }
            set
            {
                _journal = value;
                lst.ItemsSource = value.Stocks.Where(x => x.RefundableQuantity > 0).Select(x => new RefundItem
                {
                    StockId = x.StockId,
                    ProductId = x.ProductId,
                    Description = x.Product.Description,
                    Price = x.Price,
                    PercentageDiscount = x.PercentDiscount
                }).ToList();
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var items = ((List<RefundItem>)lst.ItemsSource).Where(x => x.DisplayQuantity > 0).ToList();
                if (!items.Any())
                    throw new InvalidOperationException("Please enter the quantity to refund");
                // The save is given Quantity, so the entered DisplayQuantity is copied in first.
                // For example, entering 2 of 5 refundable units saves 2. Rows left at 0 were
                // already dropped above.
                items.ForEach(x => x.Quantity = x.DisplayQuantity);
                new Repository.Stocks().Save(items, (RefundTypes)cmbTypes.SelectedItem, Journal.JournalId, App.CurrentUser.Username);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
