/*
 * Maps dbo.NominalLedgers, a described ledger under an account head, with a nominal id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.NominalLedgers")]
    public class NominalLedger
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int NominalLedgerId { get; set; }

        [Column]
        public int AccountHeadId { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// Controls that show the object as text show its Description.
        /// </summary>
        public override string ToString() => Description;

        [Column]
        public int NominalId { get; set; }

        private EntityRef<AccountHead> _AccountHead;
        /// <summary>
        /// Setting AccountHead changes only the reference and leaves AccountHeadId as it was.
        /// </summary>
        [Association(Storage = "_AccountHead", ThisKey = "AccountHeadId", OtherKey = "AccountHeadId", IsForeignKey = true)]
        public AccountHead AccountHead { get => _AccountHead.Entity; set => _AccountHead.Entity = value; }
    }
}
