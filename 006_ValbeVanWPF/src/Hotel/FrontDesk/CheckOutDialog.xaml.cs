/*
 * Takes payment for a reservation's outstanding balance at check-out. A `CheckOutCart` is seeded
 * with the balance, payment menu items add payments to it through `Common.AddPaymentToCart`, and
 * `SetView` redraws the totals and the payment list after each change. Submit goes through only
 * when the cart reports it is paid, then applies the chosen print size and records the payment
 * through `PayOutstanding`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Hotel.FrontDesk
{
    /// <summary>
    /// Interaction logic for CheckOutDialog.xaml
    /// </summary>
    public partial class CheckOutDialog : ModernDialog
    {
        private readonly ValbeVan.Repository.Hotel _rep;
        private readonly ReservedRoom _reservation;
        private CheckOutCart _cart;

        public CheckOutDialog(ValbeVan.Repository.Hotel rep, ReservedRoom room)
        {
            InitializeComponent();
            _rep = rep;
            _reservation = room;
            _cart = new CheckOutCart(_reservation.OutstandingBalance);

            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;

            SetView();
        }

        #region SUPPORTING METHODS
        private void SetView()
        {
            var items = _reservation.Items;
            var bal = _reservation.OutstandingBalance;
            txtGross.Text = items.Sum(x => x.Gross).ToString("N2");
            txtDiscount.Text = items.Sum(x => x.Discount).ToString("N2");
            // Tax is whatever the balance holds beyond the items' net sum: a balance of 1,150.00
            // over items netting 1,000.00 shows 150.00.
            txtTax.Text = (bal - items.Sum(x => x.Net)).ToString("N2");
            txtNet.Text = bal.ToString("N2");

            // Clearing `ItemsSource` first makes the list rebind to the new sorted copy, even when
            // the payment set looks unchanged.
            lstPayments.ItemsSource = null;
            lstPayments.ItemsSource = _cart.Payments.OrderBy(x => x.Description).ToList();
            System.Windows.Data.CollectionViewSource.GetDefaultView(lstPayments.ItemsSource).Refresh();
        }

        #endregion

        #region CONTROL EVENTS

        /// <summary>
        /// Generic payment EventHandler
        /// Registers each menu item's Uid value into List of PaymentModel
        /// </summary>
        private void btnPayment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each payment menu item stores its `PaymentMode` number in Uid, and one handler
                // serves every item. The helper returns a cart that must be cast back, and that
                // cart replaces the field.
                _cart = (CheckOutCart)Common.AddPaymentToCart((PaymentMode)Convert.ToInt16(((MenuItem)sender).Uid), _cart, _cart.Customer.Name, _reservation.Reservation.Journal.TransactorId, true);
                SetView();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The amount is formatted before it goes in, so `{0:N2}` only inserts the text. If
                // 50 is still owed, the message reads "Total payment for this sales is less by
                // 50.00".
                if (!_cart.Paid) throw new InvalidOperationException(String.Format("Total payment for this sales is {1} by {0:N2}", Math.Abs(_cart.Outstanding).ToString("N2"), _cart.Outstanding > 0 ? "less" : "more"));

                // The combo's selected index is cast straight to `PrintSize`, so the order of its
                // items must match the enum.
                _cart = (CheckOutCart)Common.SetPrintType((PrintSize)cmbPrint.SelectedIndex, _cart);
                _rep.PayOutstanding(_reservation.Id, _cart, App.AppSettings.Store.Id, App.CurrentUser, App.CurrentPOS);

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion
    }
}
