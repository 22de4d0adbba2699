/*
 * Maps a Suppliers row that extends a transactor and adds a Rep column. Its key, SupplierId, is
 * matched to Transactor.TransactorId and set from it.
 */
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

        // The name of its transactor (the same id); SupplierDialog writes it into FirstName, LastName empty.
        public string Name => Transactor?.FullName;

        [Column]
        public string Rep { get; set; }

        [Column(IsDbGenerated = true)]
        public int TransactorId { get; set; }

        private EntityRef<Transactor> _Transactor;
        /// <summary>
        /// The key is not generated by the database. Setting Transactor copies its TransactorId
        /// into SupplierId, or 0 for null, so the row carries the transactor's key when it is
        /// inserted.
        /// </summary>
        [Association(Storage = "_Transactor", ThisKey = "SupplierId", OtherKey = "TransactorId", IsForeignKey = true)]
        public Transactor Transactor { get => _Transactor.Entity; set { _Transactor.Entity = value; SupplierId = value?.TransactorId ?? default(int); } }
    }
}
