using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.SalesBoxes")]
    public class SalesBox
    {
        [Column(IsPrimaryKey = true)]
        public int BoxId { get; set; }

        [Column]
        public string ItemsString { get; set; }

        [Column]
        public int JournalId { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal { get => _Journal.Entity; set => _Journal.Entity = value; }
    }
}
