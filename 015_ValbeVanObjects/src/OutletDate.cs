/*
 * Pairs an integer Id with a date.
 */
using System;

namespace ValbeVan.Objects
{
    public sealed class OutletDate
    {
        public int Id { get; set; }

        public DateTime Date { get; set; }
    }
}
