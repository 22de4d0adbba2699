/*
 * Reservation states with implicit values, Pending 0 through Booking 4.
 */
namespace ValbeVan.Common
{
    public enum ReservationStatus
    {
        Pending = 0,
        CheckedIn,
        CheckedOut,
        Cancel,
        Booking
    }
}
