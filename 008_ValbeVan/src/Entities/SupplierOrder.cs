/*
 * Maps a SupplierOrders row that pairs one order with one supplier through OrderId and SupplierId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.SupplierOrders")]
    public class SupplierOrder
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int SupplierOrderId { get; set; }

        [Column]
        public int OrderId { get; set; }

        [Column]
        public int SupplierId { get; set; }

        private EntityRef<Order> _Order;
        /// <summary>
        /// Setting Order also copies its OrderId into OrderId, or 0 for null. There is no guard or
        /// back-reference, so the order object itself is left unchanged.
        /// </summary>
        [Association(Storage = "_Order", ThisKey = "OrderId", OtherKey = "OrderId", IsForeignKey = true)]
        public Order Order { get => _Order.Entity; set { _Order.Entity = value; OrderId = value?.OrderId ?? default(int); } }

        private EntityRef<Supplier> _Supplier;
        /// <summary>
        /// Supplier.SupplierId equals the supplier's transactor id, so SupplierId here holds that
        /// id too.
        /// </summary>
        [Association(Storage = "_Supplier", ThisKey = "SupplierId", OtherKey = "SupplierId", IsForeignKey = true)]
        public Supplier Supplier { get => _Supplier.Entity; set => _Supplier.Entity = value; }
    }
}
