/*
 * Maps dbo.Ledgers, one debit or credit line posted to an account and tied to a journal and a
 * payment. The Journal setter keeps the journal's Ledgers set in step and copies its key into
 * JournalId. The Payment setter copies PaymentId, while the Account setter changes only the
 * reference and leaves AccountId as it was.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Ledgers")]
    public class Ledger
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public int AccountId { get; set; }

        [Column]
        public decimal Credit { get; set; }

        [Column]
        public decimal Debit { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public int PaymentId { get; set; }

        private EntityRef<Account> _Account;
        [Association(Storage = "_Account", ThisKey = "AccountId", OtherKey = "AccountId", IsForeignKey = true)]
        public Account Account { get => _Account.Entity; set => _Account.Entity = value; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Setting the same loaded journal again returns early, so the line is not added to
                // its Ledgers twice.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                // The reference is cleared before the line leaves the old journal's set, so
                // anything reached from that removal finds no journal here.
                _Journal.Entity = null;
                previous?.Ledgers.Remove(this);
                _Journal.Entity = value;
                value?.Ledgers.Add(this);
                // A null journal sets JournalId to 0.
                JournalId = value?.JournalId ?? default(int);
            }
        }

        /// <summary>
        /// A null payment sets PaymentId to 0.
        /// </summary>
        private EntityRef<Payment> _Payment;
        [Association(Storage = "_Payment", ThisKey = "PaymentId", OtherKey = "PaymentId", IsForeignKey = true)]
        public Payment Payment { get => _Payment.Entity; set { _Payment.Entity = value; PaymentId = value?.PaymentId ?? default(int); } }
    }
}
