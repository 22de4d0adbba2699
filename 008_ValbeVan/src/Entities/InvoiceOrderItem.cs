/*
 * Carries one product line with cost, price, category, manufacturer, unit, fraction flag, quantity
 * and stock. It has no table mapping, and each member is a plain settable value with nothing
 * derived.
 */
using System;

namespace ValbeVan.Entities
{
    public class InvoiceOrderItem
    {
        public int ProductId { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public int ManufacturerId { get; set; }

        public decimal Cost { get; set; }

        public decimal Price { get; set; }

        public int CategoryId { get; set; }

        public bool AllowFractions { get; set; }

        public string Unit { get; set; }

        public double Quantity { get; set; }

        public double Stock { get; set; }
    }
}
