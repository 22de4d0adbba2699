/*
 * One dated log entry for a product, with its details and the staff member involved.
 */
using System;

namespace ValbeVan.Data
{
    public class ProductLogView
    {
        public DateTime Date { get; set; }

        public string Description { get; set; }

        public string Details { get; set; }

        public string Staff { get; set; }
    }
}
