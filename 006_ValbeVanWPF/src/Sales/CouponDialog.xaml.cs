/*
 * Asks for a coupon code and checks it with Shared.CouponIdValid. When the code is valid, it loads
 * the Coupon and closes with true. The caller sets Gross so the coupon can be expressed as a
 * percentage.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Sales
{
    public partial class CouponDialog : ModernDialog
    {
        public CouponDialog()
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            txtCode.Focus();
        }

        public decimal Gross { get; set; }

        public Coupon Coupon { get; private set; }

        /// <summary>
        /// Gives the coupon value as a percent of Gross; for example, 5 on 50 gives 10. A Gross of
        /// 0 yields 0 instead of dividing by zero.
        /// </summary>
        public decimal Discount => Gross == 0 ? 0 : Coupon.Value / Gross * 100;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(txtCode.Text) || !Shared.CouponIdValid(txtCode.Text.Trim()))
                    throw new InvalidOperationException("The coupon code is not valid");
                Coupon = Shared.GetCoupon(txtCode.Text.Trim());
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
