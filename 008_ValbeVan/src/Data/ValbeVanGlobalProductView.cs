/*
 * A product row with code, unit, generic name, manufacturer id and name, and a date. Properties
 * only.
 */
using System;

namespace ValbeVan.Data
{
    public class ValbeVanGlobalProductView
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public string Unit { get; set; }

        public string GenericName { get; set; }

        public int ManufacturerId { get; set; }

        public string Manufacturer { get; set; }

        public DateTime Date { get; set; }
    }
}
