/*
 * Front-desk screen that lists current reservations and bookings, shows summary counts, filters
 * the list, and runs the actions on a selected entry. RefreshList loads the full list from the
 * hotel repository into _reservations and shows it through Models. Search narrows _reservations by
 * the three combo boxes and the search text, then assigns the result back to Models. The action
 * handlers open dialogs, call the repository and refresh the list. Room change and extend stay
 * also drive the card encoder, in a set order: the old card is checked or cleared before the new
 * one is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.CR60W;
using ValbeVan.WPF.Dialogs;

namespace ValbeVan.WPF.Hotel.FrontDesk
{

    public partial class Reservations
    {
        /// <summary>
        /// Shared repository passed into every dialog opened here, so each dialog works through the
        /// same instance as the screen.
        /// </summary>
        private readonly ValbeVan.Repository.Hotel _rep = new ValbeVan.Repository.Hotel();
        /// <summary>
        /// Stock repository, used only to save kitchen production requests.
        /// </summary>
        private readonly Stocks _stockRep = new Stocks();
        /// <summary>
        /// Sort column path and direction, kept between header clicks and updated by reference in
        /// Common.OrderGridView so a repeated click can toggle the order.
        /// </summary>
        private string _path = string.Empty;
        /// <summary>
        /// Full unfiltered result of the last RefreshList. Search always filters from this list,
        /// never from what is currently displayed.
        /// </summary>
        protected List<CurrentReservation> _reservations;
        private bool _descending;
        public Reservations()
        {
            InitializeComponent();
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // The sorted list is assigned back through Models, so the ListView rebinds to it.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }
        protected List<CurrentReservation> Models
        {
            get => (List<CurrentReservation>)lst.ItemsSource;
            // Clearing ItemsSource first forces the ListView to rebind even when the same list
            // instance is assigned again, for example after an in-place sort; the default view is
            // then refreshed as well.
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource)?.Refresh();
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Fills the three filter combos and selects index 0, which Search treats as no filter,
        /// then loads the list. Any failure here is swallowed; RefreshList reports its own errors.
        /// </summary>
        private void LoadData()
        {
            try
            {
                cmbType.ItemsSource = Report.GetReservationTypes();
                cmbRoomType.ItemsSource = Report.GetRoomTypes();
                cmbStatus.ItemsSource = Report.GetReservationStatus();
                cmbType.SelectedIndex = 0;
                cmbRoomType.SelectedIndex = 0;
                cmbStatus.SelectedIndex = 0;
                RefreshList();
            }
            catch
            {
                // ignored
            }

        }

        #region Actions

        /// <summary>
        /// Reloads reservations and rewrites each counter as a bold number followed by a label,
        /// e.g. 3 bookings shows as "3 Bookings". The Due counter counts the CheckOutDue flag
        /// across all entries, whatever their type. Models gets the whole list here, so filters
        /// still selected in the combos are not reapplied until one of them changes.
        /// </summary>
        private void RefreshList()
        {
            try
            {
                _reservations = _rep.GetCurrrentReservations();
                // Setting Text to empty clears the previous inlines before the two new runs are
                // added; without it the counts would pile up on each refresh.
                txBookingCount.Text = "";
                txBookingCount.Inlines.Add(new Run($"{_reservations.Count(x =>x.ReservationType == CurrentReservationType.Booking)}") { FontWeight = System.Windows.FontWeights.UltraBold });
                txBookingCount.Inlines.Add(new Run($" Bookings") { FontWeight = System.Windows.FontWeights.Medium });
                txReservationCount.Text = "";
                txReservationCount.Inlines.Add(new Run($"{_reservations.Count(x=>x.ReservationType ==CurrentReservationType.Reservation)}") { FontWeight = System.Windows.FontWeights.UltraBold });
                txReservationCount.Inlines.Add(new Run($" Reservations") { FontWeight = System.Windows.FontWeights.Medium });
                txCheckInCount.Text = "";
                txCheckInCount.Inlines.Add(new Run($"{_reservations.Count(x=> x.Status ==ReservationStatus.CheckedIn)}") { FontWeight = System.Windows.FontWeights.UltraBold });
                txCheckInCount.Inlines.Add(new Run($" Checked-In") { FontWeight = System.Windows.FontWeights.Medium });
                txCheckedOutCount.Text = "";
                txCheckedOutCount.Inlines.Add(new Run($"{_reservations.Count(x => x.Status == ReservationStatus.CheckedOut)}") { FontWeight = System.Windows.FontWeights.UltraBold });
                txCheckedOutCount.Inlines.Add(new Run($" Checked-Out") { FontWeight = System.Windows.FontWeights.Medium });
                txPendingCount.Text = "";
                txPendingCount.Inlines.Add(new Run($"{_reservations.Count(x=>x.Status ==ReservationStatus.Pending)}") { FontWeight = System.Windows.FontWeights.UltraBold });
                txPendingCount.Inlines.Add(new Run($" Pending") { FontWeight = System.Windows.FontWeights.Medium });
                txDueCount.Text = "";
                txDueCount.Inlines.Add(new Run($"{_reservations.Count(x => x.CheckOutDue)}") { FontWeight = System.Windows.FontWeights.UltraBold });
                txDueCount.Inlines.Add(new Run($" Due") { FontWeight = System.Windows.FontWeights.Medium });
                Models = _reservations;
                lst.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtSearch_OnTextChanged(object sender, string e)
        {
            Search();
        }

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Search();
        }

        private void cmbRoomType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Search();
        }

        private void cmbStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Search();
        }

        /// <summary>
        /// Filters are cumulative. Each combo at index 0 is skipped, and any other index keeps only
        /// entries whose value matches the selected ListItem Id. Any exception leaves the current
        /// list on screen unchanged. If this runs before the first load, _reservations is still
        /// null.
        /// </summary>
        private void Search()
        {
            try
            {
                var models = _reservations;
                if (cmbType.SelectedIndex > 0)
                {
                    // The enum is cast to int so it can be compared with the Id of the selected
                    // list item.
                    models = models.Where(x => (int)x.ReservationType == ReservationType.Id).ToList();
                }

                if (cmbRoomType.SelectedIndex > 0)
                {
                    models = models.Where(x => x.RoomTypeId == RoomType.Id).ToList();
                }

                if (cmbStatus.SelectedIndex > 0)
                {
                    models = models.Where(x => (int)x.Status == this.Status.Id).ToList();
                }

                if (!string.IsNullOrEmpty(txtSearch.Text))
                {
                    // Matching against the text is done by the Tags.Search extension over each
                    // entry's tags.
                    models = models.Where(x => x.Tags.Search(txtSearch.Text)).ToList();
                }
                Models = models;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// These cast the selected items and return null when nothing is selected; Search reads
        /// them only when the index is above 0.
        /// </summary>
        protected ValbeVan.Entities.ListItem ReservationType => (ValbeVan.Entities.ListItem)cmbType.SelectedItem;
        protected ValbeVan.Entities.ListItem RoomType => (ValbeVan.Entities.ListItem)cmbRoomType.SelectedItem;
        protected ValbeVan.Entities.ListItem Status => (ValbeVan.Entities.ListItem)cmbStatus.SelectedItem;

        #endregion

        /// <summary>
        /// Puts every filter back to its no-filter state. The combo handlers rerun Search when an
        /// index actually changes.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            txtSearch.Text = "";
            cmbType.SelectedIndex = 0;
            cmbRoomType.SelectedIndex = 0;
            cmbStatus.SelectedIndex = 0;
        }

        /// <summary>
        /// The list is reloaded only when the dialog returns true; a null or false result counts as
        /// cancelled.
        /// </summary>
        private void lmNewReservation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new NewReservationDialog(_rep);
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmBook_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new NewBookingDialog(_rep);
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Only the highlighted row is used; with nothing selected the click does nothing.
        /// </summary>
        private void lmDetails_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var res = (CurrentReservation)lst.SelectedItem;
                    ViewDetails(res);
                }

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Handler for a button inside a list row: the button's DataContext is the row's
        /// CurrentReservation.
        /// </summary>
        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                ViewDetails((CurrentReservation)((Button)e.Source).DataContext);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Only entries of type Reservation open a dialog; bookings are ignored. The list is
        /// reloaded when the dialog reports IsDirty, not by its DialogResult.
        /// </summary>
        private void ViewDetails(CurrentReservation re)
        {
            if (re.ReservationType == CurrentReservationType.Reservation)
            {
                var diag = new ReservationDialog(re.Id, _rep);
                diag.ShowDialog();
                if (diag.IsDirty) RefreshList();
            }
        }


        /// <summary>
        /// Steps, in order: guard the selected reservation, build the candidate room list from
        /// config, let the user pick a room, check the room is clean, clear the old card if one
        /// exists, write the new card, and only then save the change.
        /// </summary>
        private void lmChangeRoom_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var reservation = (CurrentReservation)lst.SelectedItem;
                    if (reservation.ReservationType != CurrentReservationType.Reservation) return;

                    if (reservation.Status == ReservationStatus.Cancelled || reservation.Status == ReservationStatus.CheckedOut)
                        throw new InvalidOperationException("The selected reservation is either cancelled or checked out");

                    if (reservation.CheckOutDue)
                        throw new InvalidOperationException("Can't change room because the guest is already checking out");
                    var rooms = _rep.GetAvailableRooms(reservation.CheckIn, reservation.CheckOut);

                    // With type change disabled, only other rooms of the same type remain. With
                    // downgrade disabled, a room stays if it is the same type or its price is at
                    // least the reservation's price, so a 500 reservation can move to a 600 room
                    // but not a 400 one. The current room is always removed.
                    if (!App.Config.EnableRoomTypeChange)
                        rooms = rooms.Where(x => x.RoomTypeId == reservation.RoomTypeId && x.Id != reservation.RoomId).ToList();
                    else if (!App.Config.EnableRoomDowngrade) 
                        rooms = rooms.Where(x => (x.RoomTypeId == reservation.RoomTypeId || x.Price >= reservation.Price) && x.Id != reservation.RoomId).ToList();
                    else
                        // just remove current room, the could be a free room change
                        rooms = rooms.Where(x => x.Id != reservation.RoomId).ToList();


                    if (rooms.Count <= 0)
                        throw new InvalidOperationException($"There are no rooms of type {reservation.RoomType} available for the change");

                    var diag = new RoomChangeDialog(reservation, rooms, _rep);
                    diag.ShowDialog();
                    if (diag.DialogResult.GetValueOrDefault())
                    {
                        // The chosen room is looked up again in the filtered list; First throws if
                        // it is not there, and the outer catch shows the message.
                        var room = rooms.First(x => x.Id == diag.SelectedRoom.Id);
                        // Checked after the dialog closes and before any card is touched, so a
                        // room that is not clean stops the change with nothing altered.
                        if (room.Status != RoomStatus.Clean)
                            throw new InvalidOperationException($"You can't change to {room.Description} because it is {room.StatusDescription}");

                        // An issued card must be read and overwritten before a new one is made.
                        // Any answer other than Yes aborts through the thrown exception.
                        if (reservation.HasCard)
                        {
                            if (App.Alert($"To change the room for reservation:\n{reservation.ReceiptNo} for {reservation.Guest},\nThe existing card must first be disabled\n\nPlease place the card on the encoder and click YES.", MessageBoxButton.YesNoCancel) == MessageBoxResult.Yes)
                            {
                                // The card read must report type 6, the value this screen expects
                                // for a guest card; otherwise nothing is written.
                                if (Encoder.ReadCard().Type != 6)
                                    throw new System.IO.IOException("This appears not to be a guest card, please use the original guest to continue");

                                if (Encoder.WriteCheckoutCard(10))
                                {
                                    // The repository is told the reservation has no active card as
                                    // soon as the old card is cleared, even though the room itself
                                    // is not changed yet.
                                    _rep.SetRoomCardStatus(reservation.Id, false);
                                    App.Alert("Please place the new card on the encoder and click OK");
                                }
                                else
                                {
                                    throw new System.IO.IOException("Could not clear the existing card, please try again");
                                }
                            }
                            else
                                throw new InvalidOperationException("You must clear the existing card to switch rooms");
                        }


                        // save new room
                        var hasCard = false;
                        // A false result and an exception from the encoder both end in the catch
                        // below. If CheckInWithCard is set, the change stops with an error.
                        // Otherwise the user may continue without a card. Answering No returns
                        // here with the old card already cleared and its status already saved as
                        // false.
                        try
                        {
                            var written = Encoder.WriteGuestCard(10, reservation.CheckOut, room);
                            if (written)
                                hasCard = true;
                            else
                                throw new System.IO.IOException("Could not write to card");

                        }
                        catch (Exception)
                        {
                            if (App.Config.CheckInWithCard)
                                throw new System.IO.IOException("Could not write to the new card");
                            if (App.Alert("Could not create check-in card,\ndo you want to continue without creating a card?",MessageBoxButton.YesNo) == MessageBoxResult.No)
                                return;
                        }


                        // Saves the room change together with whether a new card was written, plus
                        // the store, point of sale and user.
                        _rep.ChangeRoom(reservation.Id, room.Id, hasCard, App.AppSettings.Store.Id, App.CurrentPOS.PointOfSaleId,
                            App.CurrentUser);
                        App.Alert("The room change was successful");
                        RefreshList();

                    }

                }

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// If a card was issued, the user confirms and the card is checked before the extension
        /// dialog opens. Answering anything other than Yes leaves the reservation untouched.
        /// </summary>
        private void lmExtendStay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var reservation = (CurrentReservation)lst.SelectedItem;
                    if (reservation.ReservationType != CurrentReservationType.Reservation) return;

                    if (reservation.HasCard)
                    {
                        if (App.Alert($"You are about to extend stay for\n{reservation.Guest} in room {reservation.Room},\nPlease make sure you have the checkin card\nso you can extend the access as well.\n\nAre you ready to continue?") == MessageBoxResult.Yes)
                        {
                            if (Encoder.ReadCard().Type != 6)
                                throw new System.IO.IOException("This appears not to be a guest card, please use the original guest to continue");
                        }
                        else return;
                    }

                    // The dialog is given the selected reservation, so it extends that stay rather
                    // than creating a new one.
                    var diag = new NewReservationDialog(_rep, (CurrentReservation)lst.SelectedItem);
                    diag.ShowDialog();
                    if (diag.DialogResult.GetValueOrDefault())
                    {
                        RefreshList();

                        // write to card
                        if (reservation.HasCard)
                        {

                            // The reserved room is read back after the save so the card gets the
                            // new check-out date written by the dialog.
                            var rm = _rep.GetReservedRoom(reservation.Id);
                            // save card
                            try
                            {
                                var written = Encoder.WriteGuestCard(10, rm.CheckOut, rm.Room);
                                if (!written)
                                    throw new System.IO.IOException("Could not write to card");
                            }
                            catch
                            {
                                // Only a warning: by this point the stay is already extended in
                                // the repository, and just the card update failed.
                                App.Alert("WARNING: Could not extend the checkin card");
                            }
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Requires a selected entry of type Reservation in CheckedIn status; a booking returns
        /// silently, while the other cases show a message.
        /// </summary>
        private void lmRequestKitchen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0) throw new System.Windows.Data.ValueUnavailableException("Please select a reservation from the list");
                var reservation = (CurrentReservation)lst.SelectedItem;
                if (reservation.ReservationType != CurrentReservationType.Reservation) return;
                if (reservation.Status != ReservationStatus.CheckedIn)
                    throw new InvalidOperationException("Guest must be checked-in to make a request");

                // create request
                var production = Common.NewProduction(_stockRep, ProductionType.Production);
                // NewProduction can return null, and then nothing is saved.
                if (production != null)
                {
                    // The production is linked through RoomId, which is set to the reservation's
                    // Id, and saved through the stock repository.
                    production.RoomProduction = new RoomProduction() {RoomId = reservation.Id};
                    _stockRep.Save(production);


                }

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var res = (CurrentReservation)lst.SelectedItem;


                    if (res.ReservationType == CurrentReservationType.Reservation)
                    {
                        // Only a reservation still in Reserved status can be cancelled; any other status
                        // is reported as already checked in.
                        if (res.StatusId != (int)ReservationStatus.Reserved) throw new InvalidOperationException($"Guest is already checked in");
                        _rep.CancelReservation(res.Id, App.AppSettings.Store.Id, App.CurrentUser, App.CurrentPOS);
                        App.Alert("Reservation was successfully cancelled");
                    }

                    // Checked independently of the branch above; since an entry has a single type,
                    // at most one branch runs before the list is reloaded.
                    if (res.ReservationType == CurrentReservationType.Booking)
                    {
                        _rep.CancelBooking(res.Id);
                        App.Alert("Booking was successfully cancelled");
                    }

                    RefreshList();
                }

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list fills the height left under the top panel, less a 60-pixel allowance, and
            // never goes below 0: 700 high with a 120 panel gives 700 - (120 + 60) = 520.
            lst.Height = Math.Max(0, ActualHeight - (TopPanel.ActualHeight + 60));
        }
    }
}
