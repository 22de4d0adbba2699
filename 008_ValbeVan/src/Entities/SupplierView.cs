/*
 * Reads rows of the vw_Suppliers view: a supplier's contact details, name parts and full name,
 * rep, tags, universal id and SupplierId. No member is marked as primary key, so these rows can be
 * queried but not written back.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Suppliers")]
    public class SupplierView
    {
        [Column]
        public string Address { get; set; }

        [Column]
        public string EmailAddress { get; set; }

        [Column]
        public string FirstName { get; set; }

        [Column]
        public string FullName { get; set; }

        public override string ToString() => FullName;

        [Column]
        public string LastName { get; set; }

        [Column]
        public string MobileNo { get; set; }

        [Column]
        public string Rep { get; set; }

        [Column]
        public int SupplierId { get; set; }

        [Column]
        public string Tags { get; set; }

        [Column]
        public string UniversalId { get; set; }
    }
}
