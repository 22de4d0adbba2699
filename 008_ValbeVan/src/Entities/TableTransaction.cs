/*
 * Maps a TableTransactions row, a completion flag for one journal, linked one-to-one through Id.
 * The Journal setter keeps Journal.TableTransaction pointing at this row and copies the journal's
 * key into Id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.TableTransactions")]
    public class TableTransaction
    {
        // The journal's id (Journal.TableTransaction keys it so); JournalId is the same value, computed by Schema.sql.
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public bool Completed { get; set; }

        /// <summary>
        /// Marked as database-generated, so LINQ to SQL leaves it out of inserts and reads it back
        /// after saving.
        /// </summary>
        [Column(IsDbGenerated = true)]
        public int JournalId { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "Id", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // A repeat of the loaded journal returns at once. Otherwise Id, not JournalId,
                // takes the new key: journal 42 gives Id 42, and null gives 0.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                if (previous != null) previous.TableTransaction = null;
                _Journal.Entity = value;
                if (value != null) value.TableTransaction = this;
                Id = value?.JournalId ?? default(int);
            }
        }
    }
}
