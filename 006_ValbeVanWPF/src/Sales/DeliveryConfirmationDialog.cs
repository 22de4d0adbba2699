/*
 * Asks the user to confirm that a delivery is complete before closing. The Update Delivery button
 * shows a Yes/No alert, and the dialog returns a true result only on Yes; any other answer leaves
 * it open.
 */
namespace ValbeVan.WPF.Sales
{
    using ValbeVan.Entities;
    using FirstFloor.ModernUI.Windows.Controls;
    using ValbeVan.Repository;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public partial class DeliveryConfirmationDialog : ModernDialog
    {
        private Stocks rep = new Stocks();

        public DeliveryConfirmationDialog()
        {
            this.InitializeComponent();
            base.Buttons = new Button[] { new Button { Content = "Update Delivery", IsDefault = true }, base.CancelButton };
            base.Buttons.First<Button>().Click += new RoutedEventHandler(this.Submit_Click);
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            if (App.Alert("Are you sure you have delivered all these items?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // This is the only path to a true result, since Cancel keeps its base behaviour.
                base.DialogResult = true;
            }
        }

        public int TransactionId { get; set; }
    }
}
