/*
 * Lets the user set a percentage discount on a gross amount with a slider and previews its money
 * value. Submit records App.CurrentUser in User and closes with true, and the caller then reads
 * Discount as a percent.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Sales
{
    public partial class DiscountDialog : ModernDialog
    {
        public DiscountDialog(decimal gross, bool allowChange)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _gross = gross;
            txGross.Text = string.Format("Amount: {0:N2}", gross);
        }

        private readonly decimal _gross;

        public decimal Discount => (decimal)slider.Value;

        public User User { get; private set; }

        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Previews the percent and its amount on the gross. For example, 10 on 250.00 shows
            // "10.00% = 25.00", using the current culture's number format.
            txDiscount.Text = string.Format("{0:N2}% = {1:N2}", slider.Value, _gross * (decimal)slider.Value / 100);
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                User = App.CurrentUser;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
