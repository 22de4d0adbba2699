/*
 * Two reservation kinds: Booking is 0 and Reservation implicitly 1.
 */
namespace ValbeVan.Common
{
    public enum CurrentReservationType
    {
        Booking = 0,
        Reservation
    }
}
