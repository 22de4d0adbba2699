using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Payrolls")]
    public class Payroll
    {
        [Column(IsPrimaryKey = true)]
        public int PayrollId { get; set; }

        [Column]
        public string ApprovedBy { get; set; }

        [Column]
        public DateTime? ApprovedOn { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public bool HideMiscAllowances { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public decimal NetPayWithLoan { get; set; }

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
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                previous?.Payrolls.Remove(this);
                _Journal.Entity = value;
                value?.Payrolls.Add(this);
                JournalId = value?.JournalId ?? default(int);
            }
        }

        public Payroll()
        {
            _Wages = new EntitySet<Wage>(x => x.Payroll = this, x => x.Payroll = null);
        }

        private EntitySet<Wage> _Wages;
        [Association(Storage = "_Wages", ThisKey = "PayrollId", OtherKey = "PayrollId")]
        public EntitySet<Wage> Wages { get => _Wages; set => _Wages.Assign(value); }
    }
}
