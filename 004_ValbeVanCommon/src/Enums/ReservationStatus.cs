namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Guest stay states; Pending is zero; Booking was appended after Cancel.
    /// </summary>
    public enum ReservationStatus
    {
        Pending,
        CheckedIn,
        CheckedOut,
        Cancel,
        Booking,
        Reserved,
        Closed,
        Occupied,
        Cancelled = Cancel,
        Canceled = Cancel
    }
}
