/*
 * Books a room type for a guest over a number of nights. The constructor lists the customers and
 * room types and sets check-in to today. Submit requires a guest and a room type, then passes a
 * RoomBooking to rep.SaveBooking and closes with a true result.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Hotel.FrontDesk
{
    public partial class NewBookingDialog : ModernDialog
    {
        public NewBookingDialog(Repository.Hotel rep)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _rep = rep;
            cmbGuests.ItemsSource = new Repository.Customers().GetCustomers(true);
            cmbRoomTypes.ItemsSource = rep.GetRoomTypes();
            txtCheckIn.SelectedDate = Shared.Now.Date;
        }

        private readonly Repository.Hotel _rep;

        /// <summary>
        /// Falls back to today when the date picker is cleared.
        /// </summary>
        private DateTime CheckIn => txtCheckIn.SelectedDate ?? Shared.Now.Date;

        private int Nights
        {
            get
            {
                int nights;
                // Rejects text that is not a number and any value below 1. The throw is raised
                // while Submit reads the value, so its catch shows the message.
                if (!int.TryParse(txtNights.Text, out nights) || nights < 1)
                    throw new InvalidOperationException("Please enter the number of nights");
                return nights;
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var guest = cmbGuests.SelectedItem as CustomerView;
                var roomType = cmbRoomTypes.SelectedItem as RoomType;
                if (guest == null || roomType == null)
                    throw new InvalidOperationException("Please select the guest and the room type");
                // The guest's name, email and mobile number are copied into the booking. Check-out
                // is check-in plus the nights, so a check-in on the 10th with 3 nights checks out
                // on the 13th.
                _rep.SaveBooking(new RoomBooking
                {
                    CustomerId = guest.Id,
                    Customer = guest.FullName,
                    Email = guest.EmailAddress,
                    Phone = guest.MobileNo,
                    RoomTypeId = roomType.Id,
                    CheckIn = CheckIn,
                    CheckOut = CheckIn.AddDays(Nights),
                    Date = Shared.Now
                });
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
