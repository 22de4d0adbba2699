/*
 * Shows one reserved room loaded from a Hotel repository and offers only the actions that fit its
 * current status: check in, pay, check out, cancel or print. The constructor loads the reservation
 * and calls SetView to build the screen. Each action handler calls the repository or opens a child
 * dialog, then calls Refresh, which reloads the reservation by id, sets IsDirty and rebuilds the
 * view. Exceptions from any action are caught and shown as an alert, so the dialog stays open
 * after a failure.
 */
using FirstFloor.ModernUI.Windows.Controls;
using Microsoft.Win32;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Accounting.Accounts;
using ValbeVan.WPF.Admin.Transactors;
using ValbeVan.WPF.CR60W;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Hotel.FrontDesk
{
    /// <summary>
    /// Manages reserved room
    /// </summary>
    public partial class ReservationDialog : ModernDialog
    {
        /// <summary>
        /// Supplied by the caller; every read and status change goes through it, except payment,
        /// which opens DepositDialog with a new Account repository.
        /// </summary>
        private readonly Repository.Hotel _rep;

        /// <summary>
        /// A loaded snapshot that is replaced rather than edited; handlers read status, guest and
        /// room from it, so it must be reloaded after any change or the buttons and checks would
        /// use stale data.
        /// </summary>
        private Entities.ReservedRoom _reservation;

        /// <summary>
        /// Returns true if the reservation was changed in this dialog
        /// </summary>
        public bool IsDirty { get; private set; }

        /// <summary>
        /// Initilializes instance of reservation
        /// </summary>
        /// <param name="reservationId">Id of reserved room</param>
        /// <param name="rep">Hotel repository</param>
        public ReservationDialog(int reservationId, Repository.Hotel rep)
        {
            this.InitializeComponent();
            this._rep = rep;
            // Must be loaded before SetView, which reads Room, CheckIn, CheckOut and
            // Reservation.Journal.Transactor from it.
            this._reservation = this._rep.GetReservedRoom(reservationId);
            this.SetView();
        }

        /// <summary>
        /// Sets initial dialog view
        /// </summary>
        private void SetView()
        {
            // SetView also runs on every Refresh, so every button and panel is hidden and the log
            // panel emptied first; otherwise buttons from the old status would stay visible and
            // log lines would be added twice.
            this.btnCheckIn.Visibility = Visibility.Collapsed;
            this.btnPay.Visibility = Visibility.Collapsed;
            this.btnCheckOut.Visibility = Visibility.Collapsed;
            this.btnPrint.Visibility = Visibility.Collapsed;
            this.btnCancel.Visibility = Visibility.Collapsed;
            this.stkItems.Visibility = Visibility.Collapsed;
            this.stkLogs.Children.Clear();

            // Reserved shows check in and cancel, CheckedIn shows check out and pay, Closed shows
            // print; any other status shows no action button.
            switch (this._reservation.Status)
            {
                case ReservationStatus.Reserved:
                    this.btnCheckIn.Visibility = Visibility.Visible;
                    this.btnCancel.Visibility = Visibility.Visible;
                    break;

                case ReservationStatus.CheckedIn:
                    this.btnCheckOut.Visibility = Visibility.Visible;
                    this.btnPay.Visibility = Visibility.Visible;
                    break;

                case ReservationStatus.Closed:
                    this.btnPrint.Visibility = Visibility.Visible;
                    break;

                default:
                    break;
            }

            this.txRoom.Text = this._reservation.Room.Description.ToUpper();
            this.txCheckIn.Text = this._reservation.CheckIn.ToString("ddd MMM dd, yyy").ToUpper();
            this.txCheckOut.Text = this._reservation.CheckOut.ToString("ddd MMM dd, yyy").ToUpper();
            this.txGuest.Text = this._reservation.Reservation.Journal.Transactor.FullName.ToUpper();

            // The two amounts are coloured by opposite signs: the outstanding balance is red when
            // above zero, the ledger balance when below zero. For example, 150.5 outstanding shows
            // "150.50" in red, and a ledger of -20 shows "-20.00" in red.
            decimal balance = this._reservation.OutstandingBalance;
            decimal ledgerBalance = this._rep.GetLedgerBalance(this._reservation.GuestId);
            this.txBalance.Text = balance.ToString("N2");
            this.txBalance.Foreground = balance > 0 ? new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red) : new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);

            this.txLedger.Text = ledgerBalance.ToString("N2");
            if (ledgerBalance < 0)
            {
                this.txLedger.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
            }
            else
            {
                this.txLedger.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            }

            //Load room items
            this.lstPrices.ItemsSource = this._reservation.Items;
            // Items is read after ItemsSource is set, so the panel appears only when the
            // reservation has at least one item.
            this.stkItems.Visibility = this.lstPrices.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

            //load reservation log info
            foreach (ReservationLogModel log in this._reservation.Logs)
            {
                // Each log entry becomes a medium-weight line with a square bullet, in the order
                // Logs returns them.
                this.stkLogs.Children.Add(new TextBlock() { Text = "■ " + log.Description, FontWeight = System.Windows.FontWeights.Medium });
            }
        }

        /// <summary>
        /// Reloads the reservation from the repository and refreshes the view
        /// </summary>
        private void Refresh()
        {
            // Reloads by the current snapshot's id and marks the dialog dirty, so the caller can
            // tell that the reservation changed.
            this._reservation = this._rep.GetReservedRoom(this._reservation.Id);
            this.IsDirty = true;
            this.SetView();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The store id, user and POS come from App, so the cancellation is recorded
                // against the current session.
                this._rep.CancelReservation(this._reservation.Id, App.AppSettings.Store.Id, App.CurrentUser, App.CurrentPOS);
                App.Alert("Reservation was successfully cancelled");
                Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnCheckIn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Guards against a stale snapshot, because the button is shown only for Reserved,
                // but the stored status may have changed since the view was built.
                if (this._reservation.StatusId != (int)ReservationStatus.Reserved)
                {
                    throw new InvalidOperationException("Guest is already checked in");
                }

                // A customer without guest details must fill them in first; cancelling GuestDialog
                // ends the check-in without a message, and accepting it reloads the reservation.
                // Any exception here is replaced with a generic message shown by the outer catch.
                if (this._reservation.Guest.Customer.Guest == null)
                {
                    try
                    {
                        Window guest = new GuestDialog(this._rep, this._rep.GetCustomerView(this._reservation.GuestId));
                        guest.ShowDialog();
                        if (guest.DialogResult.Value)
                        {
                            this._reservation = this._rep.GetReservedRoom(this._reservation.Id);
                        }
                        else return;
                    }
                    catch { throw new InvalidProgramException("Guest details could not be updated"); }
                }

                // The ID is treated as invalid if its type is None, it has no file name, that file
                // is missing from the upload path, or an expiry date is set and is earlier than
                // Shared.Now; a null expiry date never fails.
                if (this._reservation.Guest.Customer.Guest.IdType == IdType.None || string.IsNullOrEmpty(this._reservation.Guest.Customer.Guest.IdFileName) || !File.Exists(Path.Combine(App.Config.GuestIdUploadPath, this._reservation.Guest.Customer.Guest.IdFileName)) || (this._reservation.Guest.Customer.Guest.ExpiryDate != null && this._reservation.Guest.Customer.Guest.ExpiryDate < Shared.Now))
                {
                    App.Alert("Please update guest id to continue");

                    try
                    {
                        Window guest = new GuestDialog(this._rep, this._rep.GetGuestView(this._reservation.GuestId));
                        guest.ShowDialog();
                        if (guest.DialogResult.Value)
                        {
                            this._reservation = this._rep.GetReservedRoom(this._reservation.Id);
                        }
                        else return;
                    }
                    catch { throw new InvalidProgramException("Guest id / details could not be update with required details"); }
                }

                // Checked after the guest dialogs, so it reads the reloaded room status.
                if (this._reservation.Room.Status != RoomStatus.Vacant)
                {
                    throw new InvalidOperationException("You can't check into the room because it is " + this._reservation.Room.StatusDescription);
                }

                // A false return from WriteGuestCard is turned into an exception, so a failed
                // write and a thrown error take the same path. If CheckInWithCard is set the
                // check-in stops. Otherwise the user chooses: No ends it, and Yes goes on with
                // IsCardWritten still false.
                bool IsCardWritten = false;
                try
                {
                    if (Encoder.WriteGuestCard(10, this._reservation.Reservation.CheckOut, this._reservation.Room))
                    {
                        IsCardWritten = true;
                    }
                    else throw new IOException("Could not write to card");
                }
                catch (Exception)
                {
                    if (App.Config.CheckInWithCard) throw new InvalidOperationException("Could not write to card");

                    if (App.Alert("Could not create check-in card,\ndo you want to continue without creating a card?", MessageBoxButton.YesNo) == MessageBoxResult.No)
                        return;
                }

                // The repository is told whether a card was written.
                this._rep.CheckIn(this._reservation.Id, IsCardWritten, App.CurrentUser);
                App.Alert("Guest was successfully checked in");
                Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnPay_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // GetValueOrDefault treats a dialog closed without a result as no payment, so the
                // alert and reload happen only after a confirmed deposit.
                Window window = new DepositDialog(new Repository.Account(), this._reservation, false);
                window.ShowDialog();
                if (window.DialogResult.GetValueOrDefault())
                {
                    App.Alert("Account was successfully credited");
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnCheckOut_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unlike check-in, check-out does no local checks or card handling; any rule is
                // left to the repository, and its errors reach the alert.
                this._rep.CheckOut(this._reservation.Id, App.CurrentUser);
                App.Alert("Guest successfully checked out");
                Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // The transactions are fetched and handed to the print dialog together with the
                // reservation; nothing changes here, so no Refresh follows.
                List<Entities.Journal> journals = this._rep.GetReservationTransactions(this._reservation);
                PrintReservationDialog dialog = new PrintReservationDialog(this._reservation, journals);
                dialog.ShowDialog();

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

    }
}
