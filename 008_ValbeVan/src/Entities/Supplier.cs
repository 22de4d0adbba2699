using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Suppliers")]
    public class Supplier
    {
        [Column(IsPrimaryKey = true)]
        public int SupplierId { get; set; }

        // The supplier's transactor name (SupplierDialog writes it into FirstName, LastName empty).
        public string Name => Transactor == null ? null : (Transactor.FirstName + " " + Transactor.LastName).Trim();

        [Column]
        public string Rep { get; set; }

        [Column(IsDbGenerated = true)]
        public int TransactorId { get; set; }

        private EntityRef<Transactor> _Transactor;
        [Association(Storage = "_Transactor", ThisKey = "SupplierId", OtherKey = "TransactorId", IsForeignKey = true)]
        public Transactor Transactor { get => _Transactor.Entity; set { _Transactor.Entity = value; SupplierId = value?.TransactorId ?? default(int); } }
    }
}
