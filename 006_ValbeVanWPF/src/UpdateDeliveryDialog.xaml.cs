/*
 * Lists pending sales deliveries and records the chosen one through the repository's
 * UpdateDelivery, passing its journal id and the current user's username. The dialog owns one
 * Stocks repository, which it uses both to load the list at construction and to save on Submit.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF
{
    public partial class UpdateDeliveryDialog : ModernDialog
    {
        public UpdateDeliveryDialog()
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            // ToList runs the query immediately, so the list is a snapshot taken when the dialog
            // opens.
            lst.ItemsSource = _rep.GetPendingDelivery().ToList();
        }

        /// <summary>
        /// Field initializers run before the constructor body, so _rep already exists when the
        /// constructor loads the list.
        /// </summary>
        private readonly Repository.Stocks _rep = new Repository.Stocks();

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var delivery = lst.SelectedItem as SalesDelivery;
                if (delivery == null)
                    throw new InvalidOperationException("Please select the delivery made");
                _rep.UpdateDelivery(delivery.JournalId, App.CurrentUser.Username);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
