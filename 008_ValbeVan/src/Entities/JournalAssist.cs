using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.JournalAssists")]
    public class JournalAssist
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int JournalAssistId { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public int Count { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public int StaffId { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.StaffScoreType Type { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal { get => _Journal.Entity; set => _Journal.Entity = value; }

        private EntityRef<Staff> _Staff;
        [Association(Storage = "_Staff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public Staff Staff { get => _Staff.Entity; set => _Staff.Entity = value; }
    }
}
