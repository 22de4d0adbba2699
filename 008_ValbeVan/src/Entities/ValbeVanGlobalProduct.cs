/*
 * Maps ValbeVanGlobalProducts rows: product code, description, unit, generic name and
 * manufacturer, with a date. The primary key Id is not database-generated, so the caller must set
 * it before an insert.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ValbeVanGlobalProducts")]
    public class ValbeVanGlobalProduct
    {
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string Unit { get; set; }

        [Column]
        public string GenericName { get; set; }

        [Column]
        public int ManufacturerId { get; set; }

        [Column]
        public string Manufacturer { get; set; }

        [Column]
        public DateTime Date { get; set; }
    }
}
