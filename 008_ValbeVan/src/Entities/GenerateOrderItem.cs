/*
 * Carries one product line for building an order; it has no table mapping and is filled by code
 * outside this class. Quantity is not stored: it returns UniversalRequiredQty when UseUniversal is
 * set and LocalRequiredQty otherwise, e.g. with 12 and 4 it gives 12 when UseUniversal is true and
 * 4 when false.
 */
using System;

namespace ValbeVan.Entities
{
    public class GenerateOrderItem
    {
        public int ProductId { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public decimal CostPrice { get; set; }

        public decimal SellingPrice { get; set; }

        // The quantity the order calls for: the required quantity of the figures it uses.
        public double Quantity => UseUniversal ? UniversalRequiredQty : LocalRequiredQty;

        public string Unit { get; set; }

        public int? LastSupplierId { get; set; }

        public string LastSupplier { get; set; }

        public bool AllowFractions { get; set; }

        public double UniversalOrderQty { get; set; }

        public double UniversalStock { get; set; }

        public double UniversalRequiredQty { get; set; }

        public double LocalRequiredQty { get; set; }

        public bool UseUniversal { get; set; }

        public string Tags { get; set; }

        public double Factor { get; set; }
    }
}
