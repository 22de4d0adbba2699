/*
 * Maps dbo.LoyalSales, one loyalty credit or debit tied to a promo and to a single journal. The
 * Journal link is one-to-one: its setter clears the old journal's LoyalSale, points the new one's
 * at this row, then copies the journal key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.LoyalSales")]
    public class LoyalSale
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int LoyalSaleId { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public int PromoId { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // The guard stops the swap from running again when the same loaded journal is set
                // again.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                if (previous != null) previous.LoyalSale = null;
                // The reference is cleared before the old journal's LoyalSale is reset, so
                // anything reached from that step finds no journal here.
                _Journal.Entity = value;
                if (value != null) value.LoyalSale = this;
                JournalId = value?.JournalId ?? default(int);
            }
        }

        [Column]
        public decimal Credit { get; set; }

        [Column]
        public decimal Debit { get; set; }

        /// <summary>
        /// Each factory sets one of Credit and Debit to the amount and the other to zero; JournalId
        /// stays 0 until Journal is set.
        /// </summary>
        public static LoyalSale CreateCredit(decimal amount, int promoId) => new LoyalSale { Credit = amount, Debit = decimal.Zero, PromoId = promoId };

        public static LoyalSale CreateDebit(decimal amount, int promoId) => new LoyalSale { Credit = decimal.Zero, Debit = amount, PromoId = promoId };
    }
}
