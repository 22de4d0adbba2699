/*
 * Holds the rooms, coupons and pricing for one reservation, and works out its totals on each read
 * from the room list and the number of nights. Each room is stored as a ReservedRoomModel whose
 * tax is fixed when the room is added, using the cart's tax mode and rate. Two parallel sets of
 * totals are kept. One uses the current room prices, and the Regular set uses the prices the rooms
 * had when added. Commission is the gap between the two.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Entities
{
    public class ReservationCart : BaseCart
    {
        public ReservationCart(int storeId, TaxCalculationModes taxMode, decimal taxRate) : base(storeId, taxMode, taxRate)
        {
            Rooms = new List<ReservedRoomModel>();
            Coupons = new List<Coupon>();
            TaxMode = taxMode;
            TaxRate = taxRate;
        }

        #region main properties

        public List<ReservedRoomModel> Rooms { get; private set; }
        public List<Coupon> Coupons { get; private set; }
        public User Discounter { get; set; }
        public User CreditAuthorizer { get; set; }
        /// <summary>
        /// Two rooms at 1000 and 1500 for 2 nights give 5000.
        /// </summary>
        public override decimal Gross => Rooms.Sum(x => x.Price) * NoOfNights;
        public decimal PercentDiscount { get; set; }
        /// <summary>
        /// Unlike a cart line's discount, this one is not rounded: 7.5 percent of 5000 is 375.
        /// </summary>
        public override decimal Discount => (PercentDiscount / 100) * Gross;
        public override decimal TotalTax => Rooms.Sum(x => x.Tax) * NoOfNights;
        public decimal RegularGross => Rooms.Sum(x => x.RegularPrice) * NoOfNights;
        public decimal RegularDiscount => (PercentDiscount / 100) * RegularGross;
        public decimal RegularNet => RegularGross - RegularDiscount;
        public decimal RegularTotalWithTax
        {
            get
            {
                if (TaxMode == TaxCalculationModes.IncludedOutright)
                {
                    return RegularNet + TotalTax;
                }

                return RegularNet;
            }
        }
        /// <summary>
        /// The comparison is against the regular prices copied when each room was added.
        /// </summary>
        public decimal Commission => TotalWithTax - RegularTotalWithTax;
        public DateTime CheckIn { get; set; }
        public int NoOfNights { get; set; }
        public TimeSpan CheckOutTime { get; set; }
        /// <summary>
        /// Writes the date part as text in the dd/MMM/yyy pattern, appends CheckOutTime, and parses
        /// the result back with the current culture. The outcome therefore depends on the machine's
        /// culture settings, and a culture that cannot read this text makes Convert.ToDateTime
        /// throw FormatException.
        /// </summary>
        public DateTime CheckOut => Convert.ToDateTime($"{CheckIn.AddDays(NoOfNights):dd/MMM/yyy} {CheckOutTime}");

        public ListItem Agent { get; set; }
        #endregion

        /// <summary>
        /// A room whose Id is already in the cart is skipped, so adding it twice keeps one entry
        /// with its first prices.
        /// </summary>
        public void AddRoom(RoomView room)
        {
            if (!Rooms.Any(x => x.Id == room.Id))
            {
                Rooms.Add(new ReservedRoomModel(room, TaxMode, TaxRate));
            }
        }
        public void AddRoom(IEnumerable<RoomView> rooms)
        {
            rooms.ToList().ForEach(x =>
            {
                AddRoom(x);
            });
        }

        /// <summary>
        /// RemoveRoom and the Clear methods assign new lists rather than changing the old ones, so
        /// a reference taken earlier from Rooms or Coupons keeps the old contents.
        /// </summary>
        public void RemoveRoom(RoomView room)
        {
            Rooms = Rooms.Where(x => x.Id != room.Id).ToList();
        }

        public void ClearRooms()
        {
            Rooms = new List<ReservedRoomModel>();
        }

        public void ClearCoupons()
        {
            Coupons = new List<Coupon>();
        }
    }

    public class ReservedRoomModel
    {
        /// <summary>
        /// Copies the room and fixes both prices and the tax at this moment; later changes to Price
        /// do not work out Tax again.
        /// </summary>
        public ReservedRoomModel(RoomView room, TaxCalculationModes taxMode, decimal taxRate)
        {
            Id = room.Id;
            RoomTypeId = room.RoomTypeId;
            RoomType = room.RoomType;
            Code = room.Code;
            Description = room.Description;
            Status = room.Status;
            RegularPrice = room.Price;
            Price = room.Price;

            TaxMode = taxMode;
            // Any mode other than the two below leaves Tax at 0.
            switch (taxMode)
            {
                case TaxCalculationModes.ExcludedByDefault:
                    // Extracts the tax already inside the price: 112 at 12 percent gives 112 - 100
                    // = 12. This result is not rounded.
                    Tax = room.Price - (room.Price * 100 / (100 + taxRate));
                    break;
                case TaxCalculationModes.IncludedOutright:
                    // Adds tax on top of the price, rounded to two places: 100 at 12 percent gives
                    // 12.00.
                    Tax = Math.Round((room.Price * taxRate / 100), 2);
                    break;
            }
        }

        public int Id { get; set; }
        public string Code { get; set; }
        public int RoomTypeId { get; set; }
        public string RoomType { get; set; }
        public string Description { get; set; }
        public RoomStatus Status { get; set; }
        public decimal RegularPrice { get; set; }
        public decimal Price { get; set; }
        public TaxCalculationModes TaxMode { get; set; }
        public decimal Tax { get; set; }
    }
}
