/*
 * Maps the dbo.PayrollBanks table for LINQ to SQL. Each bank row holds the staff rows that point
 * at it through BankId, and the set's callbacks keep both sides of that link in step.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PayrollBanks")]
    public class PayrollBank
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int BankId { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Name { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }

        public PayrollBank()
        {
            // Adding a staff row to the set makes that row name this bank, and removing it clears
            // the reference, so no separate call is needed to keep the pair consistent.
            _PayrollStaffs = new EntitySet<PayrollStaff>(x => x.PayrollBank = this, x => x.PayrollBank = null);
        }

        private EntitySet<PayrollStaff> _PayrollStaffs;
        [Association(Storage = "_PayrollStaffs", ThisKey = "BankId", OtherKey = "BankId")]
        public EntitySet<PayrollStaff> PayrollStaffs { get => _PayrollStaffs; set => _PayrollStaffs.Assign(value); }
    }
}
