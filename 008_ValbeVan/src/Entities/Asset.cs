/*
 * Maps an asset row in dbo.Assets for LINQ to SQL and links it one-to-one to a Journal, whose key
 * it takes as its own primary key through the Journal setter.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Assets")]
    public class Asset
    {
        // The journal's id (Journal.Asset keys it so); JournalId is the same value, computed by Schema.sql.
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public int CategoryId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public bool Existing { get; set; }

        /// <summary>
        /// IsDbGenerated means LINQ to SQL never writes this column and reads it back after insert
        /// or update, so a value set in code is not saved.
        /// </summary>
        [Column(IsDbGenerated = true)]
        public int JournalId { get; set; }

        [Column]
        public DateTime PurchaseDate { get; set; }

        [Column]
        public decimal ScrapValue { get; set; }

        [Column]
        public DateTime StartDate { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "Id", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Returns early when the same journal is already loaded or assigned, so
                // reassigning it neither clears nor rewires the link.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                if (previous != null) previous.Asset = null;
                _Journal.Entity = value;
                if (value != null) value.Asset = this;
                // Copies the journal's key into Id; with a null journal Id becomes 0.
                Id = value?.JournalId ?? default(int);
            }
        }
    }
}
