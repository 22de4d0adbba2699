/*
 * Maps a payment against a journal. It carries amount, cash, cheque status, deposit, gateway
 * reference and an optional extra description row. Type and TypeId are two views of one stored
 * int, cast to and from PaymentMode, and ReceiptDescription uses that value to word the receipt
 * line. For example, a non-cash payment of 1500 described as "Transfer" reads "1,500.00 -
 * Transfer", with separators from the current culture. The Journal setter moves the payment
 * between journals' Payments sets and copies the new JournalId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Payments")]
    public class Payment
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PaymentId { get; set; }

        [Column]
        public int AccountId { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public decimal Cash { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.ChequeStatus ChequeStatus { get; set; }

        [Column]
        public int CustomerId { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public int DepositId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string GatewayRef { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public int PaymentExtraId { get; set; }

        // The payment's receipt line, as Journal's per-mode payment descriptions word it (cash: its description alone).
        public string ReceiptDescription => TypeId == (int)global::ValbeVan.Common.Enums.PaymentMode.Cash ? Description : string.Format("{0:N2} - {1}", Amount, Description);

        [Column]
        public string Ref { get; set; }

        /// <summary>
        /// Not a column. Reading casts TypeId, so an int with no matching PaymentMode member still
        /// converts without error. Writing stores the enum's int value.
        /// </summary>
        public global::ValbeVan.Common.Enums.PaymentMode Type { get => (global::ValbeVan.Common.Enums.PaymentMode)TypeId; set => TypeId = (int)value; }

        [Column]
        public int TypeId { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Returns when the journal is unchanged and already loaded or assigned. This stops
                // the journal's Payments callbacks from re-entering this setter.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                // The reference is cleared before removal, so a callback that assigns null here
                // returns at once.
                _Journal.Entity = null;
                previous?.Payments.Remove(this);
                _Journal.Entity = value;
                value?.Payments.Add(this);
                // Clearing the journal resets JournalId to 0.
                JournalId = value?.JournalId ?? default(int);
            }
        }

        private EntityRef<PaymentExtra> _PaymentExtra;
        /// <summary>
        /// This setter does not update PaymentExtraId, so the id has to be set as well.
        /// </summary>
        [Association(Storage = "_PaymentExtra", ThisKey = "PaymentExtraId", OtherKey = "PaymentExtraId", IsForeignKey = true)]
        public PaymentExtra PaymentExtra { get => _PaymentExtra.Entity; set => _PaymentExtra.Entity = value; }
    }
}
