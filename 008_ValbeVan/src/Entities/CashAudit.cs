/*
 * Maps a dbo.CashAudits row that records whether a cash entry was resolved, by whom and when, and
 * links it one-to-one to a Journal whose key it takes as its own primary key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.CashAudits")]
    public class CashAudit
    {
        // The journal's id (Journal.CashAudit keys it so); JournalId is the same value, computed by Schema.sql.
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public string Comment { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// IsDbGenerated means LINQ to SQL never writes this column and reads it back after insert
        /// or update.
        /// </summary>
        [Column(IsDbGenerated = true)]
        public int JournalId { get; set; }

        [Column]
        public bool Resolved { get; set; }

        [Column]
        public string ResolvedBy { get; set; }

        [Column]
        public DateTime? ResolvedOn { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "Id", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Returns early when the same journal is already loaded or assigned, so
                // reassigning it does nothing.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                if (previous != null) previous.CashAudit = null;
                _Journal.Entity = value;
                if (value != null) value.CashAudit = this;
                // Copies the journal's key into Id; with a null journal Id becomes 0.
                Id = value?.JournalId ?? default(int);
            }
        }
    }
}
