/*
 * A product given only by id, code and description.
 */
using System;

namespace ValbeVan.Data
{
    public class EmptyCostStockProduct
    {
        public int ProductId { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }
    }
}
