/*
 * Two kinds: Booking is 0 and Reservation is 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum CurrentReservationType {
        Booking, 
        Reservation
    }
}
