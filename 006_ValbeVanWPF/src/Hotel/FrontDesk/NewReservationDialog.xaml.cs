/*
 * Makes a room reservation, or extends one, through a ReservationCart. The base constructor lists
 * the guests and payment modes. The other two constructors run it first and then either lock the
 * form to an existing stay or preselect a consultation's patient. btnRooms offers the rooms free
 * for the chosen span. Submit builds the cart from the check-in, nights, check-out time, rooms,
 * guest and payment. It calls ExtendStay when a reservation was given and Save otherwise.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Hotel.FrontDesk
{
    public partial class NewReservationDialog : ModernDialog
    {
        public NewReservationDialog(Repository.Hotel rep)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _rep = rep;
            cmbGuests.ItemsSource = new Repository.Customers().GetCustomers(true);
            txtCheckIn.SelectedDate = Shared.Now.Date;
            // Five payment modes are offered, with Cash selected first.
            cmbPaymentModes.ItemsSource = new[] { PaymentMode.Cash, PaymentMode.Card, PaymentMode.Transfer, PaymentMode.Cheque, PaymentMode.Credit };
            cmbPaymentModes.SelectedIndex = 0;
        }

        private readonly Repository.Hotel _rep;
        /// <summary>
        /// Set only by the extend-stay constructor. Whether it is null decides between ExtendStay
        /// and Save at Submit.
        /// </summary>
        private readonly CurrentReservation _reservation;

        /// <summary>
        /// this(rep) runs first, so cmbGuests already holds the customer list that the cast below
        /// needs.
        /// </summary>
        public NewReservationDialog(Repository.Hotel rep, CurrentReservation reservation) : this(rep)
        {
            _reservation = reservation;
            Title = "Extend Stay";
            var guests = (List<CustomerView>)cmbGuests.ItemsSource;
            // The guest is matched by full name. With no match the selection is null and Submit
            // asks for the guest.
            cmbGuests.SelectedItem = guests.FirstOrDefault(x => x.FullName == reservation.Guest);
            cmbGuests.IsEnabled = false;
            // The extension starts on the current check-out date. For example, a check-out on the
            // 15th with 2 nights runs to the 17th.
            txtCheckIn.SelectedDate = reservation.CheckOut.Date;
            txtCheckIn.IsEnabled = false;
            lstRooms.ItemsSource = new List<RoomView> { rep.GetRoomView(reservation.RoomId) };
            // SelectAll marks the one room as selected, because Submit reads SelectedItems from a
            // list the user can no longer change.
            lstRooms.SelectAll();
            lstRooms.IsEnabled = false;
            btnRooms.IsEnabled = false;
        }

        public NewReservationDialog(Repository.Hotel rep, ConsultationView consultation) : this(rep)
        {
            var guests = (List<CustomerView>)cmbGuests.ItemsSource;
            // The guest is matched on PatientId. No match leaves no guest selected.
            cmbGuests.SelectedItem = guests.FirstOrDefault(x => x.Id == consultation.PatientId);
        }

        private void btnRooms_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rooms are looked up from check-in to check-in plus the nights. An invalid night
                // count throws in Nights and is shown by the catch.
                lstRooms.ItemsSource = _rep.GetAvailableRooms(CheckIn, CheckIn.AddDays(Nights));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private DateTime CheckIn => txtCheckIn.SelectedDate ?? Shared.Now.Date;

        private int Nights
        {
            get
            {
                int nights;
                if (!int.TryParse(txtNights.Text, out nights) || nights < 1)
                    throw new InvalidOperationException("Please enter the number of nights");
                return nights;
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TimeSpan checkOutTime;
                var guest = cmbGuests.SelectedItem as CustomerView;
                if (guest == null)
                    throw new InvalidOperationException("Please select the guest");
                // Several rooms can go into one reservation.
                var rooms = lstRooms.SelectedItems.Cast<RoomView>().ToList();
                if (!rooms.Any())
                    throw new InvalidOperationException("Please select the rooms");
                // TimeSpan.TryParse reads "12:00" as twelve hours. Text that cannot be read stops
                // the submit.
                if (!TimeSpan.TryParse(txtCheckOutTime.Text, out checkOutTime))
                    throw new InvalidOperationException("Please enter the check out time, for example 12:00");
                // The cart takes the store id and the configured tax mode and rate, so its totals
                // follow the outlet's tax settings.
                var cart = new ReservationCart(App.AppSettings.Store.Id, (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate)
                {
                    CheckIn = CheckIn,
                    NoOfNights = Nights,
                    CheckOutTime = checkOutTime
                };
                cart.AddRoom(rooms);
                cart.SetCustomer(new SimpleCustomer(guest));
                // Adds the payment for the chosen mode under the guest's name and id.
                Common.AddPaymentToCart((PaymentMode)cmbPaymentModes.SelectedItem, cart, guest.FullName, guest.Id);
                if (_reservation != null)
                    _rep.ExtendStay(_reservation.Id, cart, App.CurrentUser, App.CurrentPOS, App.AppSettings.ReceiptPrinter);
                else
                    _rep.Save(cart, App.CurrentUser, App.CurrentPOS, App.AppSettings.ReceiptPrinter);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
