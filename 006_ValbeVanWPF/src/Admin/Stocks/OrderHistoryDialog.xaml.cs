/*
 * Lists the repository's orders, newest first by EnteredOn. On submit it stores the chosen order's
 * id in the shared App.OrderId before closing. The dialog has no property for the chosen order.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class OrderHistoryDialog : ModernDialog
    {
        public OrderHistoryDialog(Repository.Stocks rep)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            lst.ItemsSource = rep.GetOrders().OrderByDescending(x => x.EnteredOn).ToList();
        }


        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var order = lst.SelectedItem as Order;
                // "as" yields null when no row is selected, which keeps the dialog open with an
                // alert.
                if (order == null)
                    throw new InvalidOperationException("Please select an order");
                App.OrderId = order.OrderId;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
