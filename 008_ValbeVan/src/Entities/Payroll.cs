/*
 * Maps a payroll with its approval details, status, value date, journal and wages. Status wraps
 * StatusId as a PayrollStatus. NetPayWithLoan sums each wage's NetPayWithLoan in memory, so
 * reading it loads Wages, and it is 0 when there are none. The constructor wires Wages so that an
 * added wage points back to this payroll. The Journal setter moves the payroll between journals'
 * Payrolls sets and copies JournalId.
 */
using System;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Payrolls")]
    public class Payroll
    {
        /// <summary>
        /// Not database-generated, so each insert must supply PayrollId.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public int PayrollId { get; set; }

        [Column]
        public string ApprovedBy { get; set; }

        [Column]
        public DateTime? ApprovedOn { get; set; }

        // Computed by Schema.sql from ValueDate; LINQ to SQL never writes it.
        private string _Description;
        /// <summary>
        /// The getter builds the text from ValueDate, using the full month name and four-digit year
        /// in the current culture.
        /// </summary>
        [Column(Storage = "_Description", IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)]
        public string Description => string.Format("Payroll for {0:MMMM yyyy}", ValueDate);

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public bool HideMiscAllowances { get; set; }

        [Column]
        public int JournalId { get; set; }

        // What its wages pay out.
        public decimal NetPayWithLoan => Wages.Sum(x => x.NetPayWithLoan);

        /// <summary>
        /// Casting both ways stores the enum's int value, and any int reads back as a PayrollStatus
        /// without error.
        /// </summary>
        public global::ValbeVan.Common.Enums.PayrollStatus Status { get => (global::ValbeVan.Common.Enums.PayrollStatus)StatusId; set => StatusId = (int)value; }

        [Column]
        public int StatusId { get; set; }

        [Column]
        public DateTime ValueDate { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Returns when the journal is unchanged and already loaded or assigned. This ends
                // any round trip from the journal's Payrolls callbacks.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                previous?.Payrolls.Remove(this);
                _Journal.Entity = value;
                value?.Payrolls.Add(this);
                // Clearing the journal resets JournalId to 0.
                JournalId = value?.JournalId ?? default(int);
            }
        }

        public Payroll()
        {
            // Adding a wage sets its Payroll, and removing one sets it to null.
            _Wages = new EntitySet<Wage>(x => x.Payroll = this, x => x.Payroll = null);
        }

        private EntitySet<Wage> _Wages;
        [Association(Storage = "_Wages", ThisKey = "PayrollId", OtherKey = "PayrollId")]
        public EntitySet<Wage> Wages { get => _Wages; set => _Wages.Assign(value); }
    }
}
