/*
 * Reservation state, Pending 0 to Booking 4; Reserved, Occupied, Closed and both cancel spellings
 * are aliases.
 */
namespace ValbeVan.Common.Enums
{
    public enum ReservationStatus
    {
        Pending,
        CheckedIn,
        CheckedOut,
        Cancel,
        Booking,
        Reserved = Pending,
        Closed = CheckedOut,
        Occupied = CheckedIn,
        Cancelled = Cancel,
        Canceled = Cancel
    }
}
