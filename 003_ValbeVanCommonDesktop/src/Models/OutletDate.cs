/*
 * Pairs an integer id with a date and has no behavior.
 */
using System;

namespace ValbeVan.Common.Desktop.Models
{
    public sealed class OutletDate
    {
        public int Id { get; set; }

        public DateTime Date { get; set; }
    }
}
