/*
 * Maps one row of dbo.JournalServices through LINQ to SQL. Each row is a billed service line with
 * cost, price, quantity and percent discount, and it is keyed to a journal, a lab result, a
 * service and a store. The Journal setter keeps both sides of the link in step: it moves this line
 * out of the old journal's JournalServices set and into the new one's, then copies the journal's
 * key into JournalId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.JournalServices")]
    public class JournalService
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public decimal Cost { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public int LabResultId { get; set; }

        [Column]
        public decimal PercentDiscount { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public int Quantity { get; set; }

        [Column]
        public int ServiceId { get; set; }

        [Column]
        public int StoreId { get; set; }

        // The lab test's description: its service's.
        public string TestDescription => Service?.Description;

        /// <summary>
        /// Backing reference that the Association attribute names as Storage; LINQ to SQL loads or
        /// assigns the journal through it.
        /// </summary>
        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Returns early when the same journal is set again after it was loaded or
                // assigned, so the line is not added to its set twice.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                // Clears the reference first, so code reached from the old journal's set while
                // this line is removed finds no journal here.
                _Journal.Entity = null;
                previous?.JournalServices.Remove(this);
                _Journal.Entity = value;
                value?.JournalServices.Add(this);
                // A null journal leaves JournalId at 0.
                JournalId = value?.JournalId ?? default(int);
            }
        }

        private EntityRef<LabResult> _LabResult;
        /// <summary>
        /// Unlike Journal, setting LabResult or Service changes only the reference, not LabResultId
        /// or ServiceId.
        /// </summary>
        [Association(Storage = "_LabResult", ThisKey = "LabResultId", OtherKey = "Id", IsForeignKey = true)]
        public LabResult LabResult { get => _LabResult.Entity; set => _LabResult.Entity = value; }

        private EntityRef<Service> _Service;
        [Association(Storage = "_Service", ThisKey = "ServiceId", OtherKey = "ServiceId", IsForeignKey = true)]
        public Service Service { get => _Service.Entity; set => _Service.Entity = value; }
    }
}
