/*
 * Defines the room booking command: a sealed payload describing a booking request, wrapped in a
 * business event fixed at version 1. The request covers room type, number of rooms, check-in and
 * check-out, customer contact, notes and source. Unlike the other payload classes here, this one
 * has no Create method, so callers use its constructor.
 */
using System;
using Clear.Common.ServiceBus;
using ValbeVan.Common.Events.Common;

namespace ValbeVan.Common.Events
{
    public sealed class CreateRoomBookingCommand : BusinessEvent<CreateRoomBookingCommandPayload>
    {
        /// <summary>
        /// The public constructor and Create both exist and do the same thing.
        /// </summary>
        public CreateRoomBookingCommand(string businessId, int outletId, DateTime date, CreateRoomBookingCommandPayload payload) : base(businessId, outletId, EventVersions.Version1, date, payload)
        {
        }

        public static CreateRoomBookingCommand Create(string businessId, int outletId, DateTime date, CreateRoomBookingCommandPayload payload)
        {
            return new CreateRoomBookingCommand(businessId, outletId, date, payload);
        }
    }

    public sealed class CreateRoomBookingCommandPayload : IEventPayload
    {
        /// <summary>
        /// Nothing is checked: CheckOut is not required to follow CheckIn, and Quantity may be zero
        /// or negative.
        /// </summary>
        public CreateRoomBookingCommandPayload(
            string requestId,
            string reference,
            int roomTypeId,
            int quantity,
            DateTime checkIn,
            DateTime checkOut,
            string customer,
            string phone,
            string email,
            string notes,
            string source)
        {
            RequestId = requestId;
            Reference = reference;
            RoomTypeId = roomTypeId;
            Quantity = quantity;
            CheckIn = checkIn;
            CheckOut = checkOut;
            Customer = customer;
            Phone = phone;
            Email = email;
            Notes = notes;
            Source = source;
        }

        public string RequestId { get; }

        public string Reference { get; }

        public int RoomTypeId { get; }

        public int Quantity { get; }

        public DateTime CheckIn { get; }

        public DateTime CheckOut { get; }

        public string Customer { get; }

        public string Phone { get; }

        public string Email { get; }

        public string Notes { get; }

        public string Source { get; }
    }
}
