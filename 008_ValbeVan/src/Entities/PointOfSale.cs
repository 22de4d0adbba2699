/*
 * Maps dbo.PointOfSales: a point of sale together with the journals whose PointOfSaleId matches
 * its key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PointOfSales")]
    public class PointOfSale
    {
        // an IDENTITY column (the data-migration scripts set IDENTITY_INSERT for it)
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PointOfSaleId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string SerialNo { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }

        public PointOfSale()
        {
            // The callbacks set each journal's PointOfSale reference when the journal joins the
            // set and clear it when the journal leaves, so both sides of the link stay matched.
            _Journals = new EntitySet<Journal>(x => x.PointOfSale = this, x => x.PointOfSale = null);
        }

        private EntitySet<Journal> _Journals;
        /// <summary>
        /// Assigning a collection replaces the set's contents, not the set object, so the callbacks
        /// wired in the constructor stay in place.
        /// </summary>
        [Association(Storage = "_Journals", ThisKey = "PointOfSaleId", OtherKey = "PointOfSaleId")]
        public EntitySet<Journal> Journals { get => _Journals; set => _Journals.Assign(value); }
    }
}
