/*
 * A stock request for one product between two stores, holding the requested and available
 * quantities.
 */
using System;

namespace ValbeVan.Data
{
    public class StoreRequestView
    {
        public int Id { get; set; }

        public double Available { get; set; }

        public int FromStoreId { get; set; }

        public int ProductId { get; set; }

        public double Request { get; set; }

        public int ToStoreId { get; set; }
    }
}
