/*
 * Maps a bank deposit in dbo.BankDeposits and can link it to a Journal, with many deposits per
 * journal. CreateManualDeposit builds an unsaved deposit in Pending status; the Journal setter
 * later keeps the journal's BankDeposits collection and JournalId in step.
 */
using System;
using ValbeVan.Common.Enums;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.BankDeposits")]
    public class BankDeposit
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public int AccountId { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public int CustomerId { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string GatewayRef { get; set; }

        [Column]
        public string HashKey { get; set; }

        /// <summary>
        /// Null until a journal is linked; the Journal setter writes it.
        /// </summary>
        [Column]
        public int? JournalId { get; set; }

        [Column]
        public string PaidBy { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.PaymentMode PaymentType { get; set; }

        [Column]
        public string Reference { get; set; }

        /// <summary>
        /// The enum property is stored in the StatusId column.
        /// </summary>
        [Column(Name = "StatusId")]
        public global::ValbeVan.Common.Enums.BankDepositStatus Status { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Returns early when the same journal is already loaded or assigned, so the
                // deposit is not removed and re-added.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                // Removes this deposit from the old journal's collection before adding it to the
                // new one, so after the setter it is listed under the new journal only.
                previous?.BankDeposits.Remove(this);
                _Journal.Entity = value;
                value?.BankDeposits.Add(this);
                // A null journal gives a null JournalId.
                JournalId = value?.JournalId;
            }
        }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public string Remarks { get; set; }

        /// <summary>
        /// Builds a deposit not yet attached to any DataContext; Id, JournalId and HashKey stay
        /// unset and Status starts as Pending.
        /// </summary>
        public static BankDeposit CreateManualDeposit(decimal amount, string reference, string gatewayRef, PaymentMode paymentType, int accountId,
            int customerId, string paidBy, DateTime date, string enteredBy, string remarks) => new BankDeposit
        {
            Amount = amount,
            Reference = reference,
            GatewayRef = gatewayRef,
            PaymentType = paymentType,
            AccountId = accountId,
            CustomerId = customerId,
            PaidBy = paidBy,
            Date = date,
            EnteredBy = enteredBy,
            Remarks = remarks,
            Status = BankDepositStatus.Pending
        };
    }
}
