/*
 * Plain data object for a waybill line, with no table mapping. Money values are decimal while
 * Quantity is a double, so any product of the two needs an explicit conversion.
 */
using System;

namespace ValbeVan.Entities
{
    public class WaybillItemModel
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public string EnteredBy { get; set; }

        public DateTime EnteredOn { get; set; }

        public decimal Gross { get; set; }

        public bool IsWholeSale { get; set; }

        public decimal Net { get; set; }

        public decimal Price { get; set; }

        public double Quantity { get; set; }

        public string Unit { get; set; }
    }
}
