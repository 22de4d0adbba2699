/*
 * Maps dbo.Loans, a staff loan with amount, installments, approval and deletion fields, linked to
 * a journal, its payments and a payroll staff record. The Journal link is keyed on TransactionId,
 * not JournalId, so setting Journal fills TransactionId and leaves the JournalId column alone. The
 * Journal and PayrollStaff setters both move the loan between the old and new owners' Loans sets
 * before copying the key. The constructor wires LoanPayments so each added payment points back
 * here.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Loans")]
    public class Loan
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int LoanId { get; set; }

        [Column]
        public bool Active { get; set; }

        [Column]
        public decimal Amount { get; set; }

        // What is still owed (AmountPaid is read from dbo.GetAmountPaidOnLoan before use).
        public decimal AmountLeft => Amount - AmountPaid;

        /// <summary>
        /// Mapped as a column as well; AmountLeft subtracts it from Amount, so 1000 lent with 250
        /// paid leaves 750.
        /// </summary>
        [Column]
        public decimal AmountPaid { get; set; }

        [Column]
        public string ApprovedBy { get; set; }

        [Column]
        public DateTime? ApprovedOn { get; set; }

        [Column]
        public string DeletedBy { get; set; }

        [Column]
        public DateTime? DeletedOn { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public decimal Installments { get; set; }

        [Column]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// A plain column that no setter here writes; the Journal association reads and writes
        /// TransactionId instead.
        /// </summary>
        [Column]
        public int JournalId { get; set; }

        [Column]
        public int StaffId { get; set; }

        [Column]
        public DateTime StartOffDate { get; set; }

        [Column]
        public int StatusId { get; set; }

        [Column]
        public int TransactionId { get; set; }

        [Column]
        public DateTime ValueDate { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "TransactionId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Setting the same loaded journal again does nothing, so the loan is not listed
                // twice.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                previous?.Loans.Remove(this);
                _Journal.Entity = value;
                value?.Loans.Add(this);
                // A null journal sets TransactionId to 0.
                TransactionId = value?.JournalId ?? default(int);
            }
        }

        public Loan()
        {
            // The set's add action sets each payment's Loan to this loan, and its remove action
            // clears it.
            _LoanPayments = new EntitySet<LoanPayment>(x => x.Loan = this, x => x.Loan = null);
        }

        private EntitySet<LoanPayment> _LoanPayments;
        [Association(Storage = "_LoanPayments", ThisKey = "LoanId", OtherKey = "LoanId")]
        public EntitySet<LoanPayment> LoanPayments { get => _LoanPayments; set => _LoanPayments.Assign(value); }

        private EntityRef<PayrollStaff> _PayrollStaff;
        [Association(Storage = "_PayrollStaff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public PayrollStaff PayrollStaff
        {
            get => _PayrollStaff.Entity;
            set
            {
                var previous = _PayrollStaff.Entity;
                // Same guard as Journal: a repeat of the loaded staff record returns early.
                if (previous == value && _PayrollStaff.HasLoadedOrAssignedValue) return;
                _PayrollStaff.Entity = null;
                previous?.Loans.Remove(this);
                _PayrollStaff.Entity = value;
                value?.Loans.Add(this);
                // A null staff record sets StaffId to 0.
                StaffId = value?.StaffId ?? default(int);
            }
        }
    }
}
