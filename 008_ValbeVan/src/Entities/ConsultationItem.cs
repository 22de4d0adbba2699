/*
 * Maps one billable line of a consultation: the item, its type, a unit price and a quantity that
 * may be fractional.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ConsultationItems")]
    public class ConsultationItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public int ItemId { get; set; }

        [Column]
        public int ConsultationId { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public int TypeId { get; set; }

        private EntityRef<Consultation> _Consultation;
        /// <summary>
        /// Setting a consultation copies its Id, which is 0 before that consultation is inserted.
        /// Null clears only the reference and leaves the old key. Neither consultation's
        /// ConsultationItems set is touched here.
        /// </summary>
        [Association(Storage = "_Consultation", ThisKey = "ConsultationId", OtherKey = "Id", IsForeignKey = true)]
        public Consultation Consultation { get => _Consultation.Entity; set { _Consultation.Entity = value; if (value != null) ConsultationId = value.Id; } }
    }
}
