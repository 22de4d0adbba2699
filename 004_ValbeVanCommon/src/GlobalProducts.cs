/*
 * Models a timestamped catalogue of shared products, plus a separate manufacturer record. Products
 * starts as an empty list. Each product carries its manufacturer's id, code and name directly, so
 * reading a product needs no GlobalManufacturer lookup.
 */
using System;
using System.Collections.Generic;

namespace ValbeVan.Common
{
    public sealed class GlobalProducts
    {
        public DateTime Timestamp { get; set; }

        public List<GlobalProduct> Products { get; set; } = new List<GlobalProduct>();
    }

    public sealed class GlobalProduct
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public string Unit { get; set; }

        public string Generic { get; set; }

        public decimal Price { get; set; }

        public decimal Cost { get; set; }

        public int ManufacturerId { get; set; }

        public string ManufacturerCode { get; set; }

        public string ManufacturerName { get; set; }
    }

    public sealed class GlobalManufacturer
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }
    }
}
