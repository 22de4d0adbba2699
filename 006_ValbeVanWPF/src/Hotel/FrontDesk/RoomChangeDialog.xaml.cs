/*
 * Lets the user pick a room for a reservation from a list the caller supplies, with the guest and
 * stay dates shown for context. The caller reads SelectedRoom after a true result, and Submit
 * keeps the dialog open until a room is chosen.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Hotel.FrontDesk
{
    public partial class RoomChangeDialog : ModernDialog
    {
        public RoomChangeDialog(CurrentReservation reservation, List<RoomView> rooms, Repository.Hotel rep)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            txInfo.Text = string.Format("{0}: {1:d} to {2:d}", reservation.Guest, reservation.CheckIn, reservation.CheckOut);
            cmbRooms.ItemsSource = rooms;
        }

        public RoomView SelectedRoom => (RoomView)cmbRooms.SelectedItem;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A negative index means nothing is selected. The exception goes to the catch
                // below, which shows an alert and leaves the dialog open.
                if (cmbRooms.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a room");
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
