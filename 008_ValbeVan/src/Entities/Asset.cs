using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Assets")]
    public class Asset
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public int CategoryId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public bool Existing { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public DateTime PurchaseDate { get; set; }

        [Column]
        public decimal ScrapValue { get; set; }

        [Column]
        public DateTime StartDate { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal { get => _Journal.Entity; set => _Journal.Entity = value; }
    }
}
