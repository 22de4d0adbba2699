/*
 * GlobalProducts pairs a timestamp with a product list that starts empty rather than null;
 * GlobalManufacturer holds an identifier, code and name.
 */
using System;
using System.Collections.Generic;

namespace ValbeVan.Common.Models
{
    public sealed class GlobalProducts
    {
        public DateTime Timestamp { get; set; }
        public List<GlobalProduct> Products { get; set; } = new List<GlobalProduct>();
    }

    public sealed class GlobalManufacturer
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
