/*
 * A dated description line for a reservation's log.
 */
using System;

namespace ValbeVan.Entities
{
    public class ReservationLogModel
    {
        public DateTime Date { get; set; }
        public string Description { get; set; }
    }
}
