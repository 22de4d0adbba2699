/*
 * Maps one room booked within a Reservation (dbo.ReservedRooms): its room, guest, night price, tax
 * and tax mode, status and stay extension. Dates and night count come from the parent Reservation,
 * so Amount, CheckIn and CheckOut need Reservation loaded. Charges reach the room as journals
 * linked through ReservedRoomJournals, from which Items and OutstandingBalance are built, and
 * status history comes from ReservedRoomLogs. Every mapped collection sets or clears the child's
 * ReservedRoom as it is added or removed.
 */
using System;
using System.Data.Linq;
using System.Linq;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using ValbeVan.Common.Extensions;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ReservedRooms")]
    public class ReservedRoom
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        // The room's part of the reservation sale: the night price, with the tax added on top in AfterDiscount mode
        // (as BaseCart.TotalWithTax adds it), times the reservation's nights.
        public decimal Amount => (Price + (TaxModeId == (int)global::ValbeVan.Common.Enums.TaxCalculationModes.AfterDiscount ? Tax : 0)) * (decimal)Reservation.NoOfNights;

        /// <summary>
        /// The reservation's dates (ReservedRooms hold none); CheckOut is later by the nights the
        /// stay was extended by (ExtendStay).
        /// </summary>
        public DateTime CheckIn => Reservation.CheckIn;

        /// <summary>
        /// Adds ExtendBy days to the reservation's CheckOut, so rooms in one reservation can leave
        /// on different days. For example, a reservation checking out on the 10th with ExtendBy 2
        /// gives the 12th, and ExtendBy 0 gives the reservation's own date.
        /// </summary>
        public DateTime CheckOut => Reservation.CheckOut.AddDays(ExtendBy);

        [Column]
        public int ExtendBy { get; set; }

        [Column]
        public int GuestId { get; set; }

        [Column]
        public bool HasCard { get; set; }

        /// <summary>
        /// The stock lines of the journals charged to this room.
        /// </summary>
        public List<Stock> Items => ReservedRoomJournals.SelectMany(x => x.Journal.Stocks).ToList();

        // What the sales charged to the room and not yet paid (PayOutstanding removes their links) left on credit.
        public decimal OutstandingBalance => ReservedRoomJournals.SelectMany(x => x.Journal.Payments).Where(x => x.TypeId == (int)global::ValbeVan.Common.Enums.PaymentMode.Credit).Sum(x => x.Amount);

        [Column]
        public decimal Price { get; set; }

        [Column]
        public int ReservationId { get; set; }

        [Column]
        public int RoomId { get; set; }

        /// <summary>
        /// Not a column: it reads and writes StatusId through a cast, so only StatusId is stored.
        /// </summary>
        public global::ValbeVan.Common.Enums.ReservationStatus Status { get => (global::ValbeVan.Common.Enums.ReservationStatus)StatusId; set => StatusId = (int)value; }

        [Column]
        public int StatusId { get; set; }

        [Column]
        public decimal Tax { get; set; }

        [Column]
        public int TaxModeId { get; set; }

        private EntityRef<Guest> _Guest;
        /// <summary>
        /// Assigning Guest stores only the entity. GuestId is left as it was, and no collection on
        /// Guest is updated.
        /// </summary>
        [Association(Storage = "_Guest", ThisKey = "GuestId", OtherKey = "Id", IsForeignKey = true)]
        public Guest Guest { get => _Guest.Entity; set => _Guest.Entity = value; }

        /// <summary>
        /// The status changes of the stay (ReservedRoomLogs), oldest first.
        /// </summary>
        public List<ReservationLogModel> Logs => ReservedRoomLogs.OrderBy(x => x.Date)
            .Select(x => new ReservationLogModel { Date = x.Date, Description = $"{x.Status.GetName()} by {x.Username} on {x.Date:dd MMM yyy HH:mm}" }).ToList();

        private EntityRef<Reservation> _Reservation;
        [Association(Storage = "_Reservation", ThisKey = "ReservationId", OtherKey = "Id", IsForeignKey = true)]
        public Reservation Reservation
        {
            get => _Reservation.Entity;
            set
            {
                var previous = _Reservation.Entity;
                // Returns when the reservation is unchanged. This also ends the calls back from
                // Reservation.ReservedRooms on Add and Remove.
                if (previous == value && _Reservation.HasLoadedOrAssignedValue) return;
                _Reservation.Entity = null;
                previous?.ReservedRooms.Remove(this);
                _Reservation.Entity = value;
                value?.ReservedRooms.Add(this);
                // Uses the reservation's Id, which Reservation.Journal sets to the journal's id;
                // null gives 0.
                ReservationId = value?.Id ?? default(int);
            }
        }

        public ReservedRoom()
        {
            // Adding a child to any of these collections sets its ReservedRoom to this room, and
            // removing it sets that to null.
            _ReservedRoomExtensions = new EntitySet<ReservedRoomExtension>(x => x.ReservedRoom = this, x => x.ReservedRoom = null);
            _ReservedRoomJournals = new EntitySet<ReservedRoomJournal>(x => x.ReservedRoom = this, x => x.ReservedRoom = null);
            _ReservedRoomLogs = new EntitySet<ReservedRoomLog>(x => x.ReservedRoom = this, x => x.ReservedRoom = null);
        }

        private EntitySet<ReservedRoomExtension> _ReservedRoomExtensions;
        [Association(Storage = "_ReservedRoomExtensions", ThisKey = "Id", OtherKey = "ReservedRoomId")]
        public EntitySet<ReservedRoomExtension> ReservedRoomExtensions { get => _ReservedRoomExtensions; set => _ReservedRoomExtensions.Assign(value); }

        private EntitySet<ReservedRoomJournal> _ReservedRoomJournals;
        [Association(Storage = "_ReservedRoomJournals", ThisKey = "Id", OtherKey = "ReservedRoomId")]
        public EntitySet<ReservedRoomJournal> ReservedRoomJournals { get => _ReservedRoomJournals; set => _ReservedRoomJournals.Assign(value); }

        private EntitySet<ReservedRoomLog> _ReservedRoomLogs;
        [Association(Storage = "_ReservedRoomLogs", ThisKey = "Id", OtherKey = "ReservedRoomId")]
        public EntitySet<ReservedRoomLog> ReservedRoomLogs { get => _ReservedRoomLogs; set => _ReservedRoomLogs.Assign(value); }

        private EntityRef<Room> _Room;
        [Association(Storage = "_Room", ThisKey = "RoomId", OtherKey = "Id", IsForeignKey = true)]
        public Room Room
        {
            get => _Room.Entity;
            set
            {
                var previous = _Room.Entity;
                // Returns when the room is unchanged, so the reserved room is not removed from and
                // re-added to Room.ReservedRooms.
                if (previous == value && _Room.HasLoadedOrAssignedValue) return;
                _Room.Entity = null;
                previous?.ReservedRooms.Remove(this);
                _Room.Entity = value;
                value?.ReservedRooms.Add(this);
                // A null room sets RoomId to 0.
                RoomId = value?.Id ?? default(int);
            }
        }

        /// <summary>
        /// Has no Association attribute, so LINQ to SQL neither loads nor saves it. It starts empty
        /// and holds only what code adds.
        /// </summary>
        private EntitySet<RoomProduction> _RoomProductions = new EntitySet<RoomProduction>();
        public EntitySet<RoomProduction> RoomProductions { get => _RoomProductions; set => _RoomProductions.Assign(value); }
    }
}
