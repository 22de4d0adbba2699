/*
 * Maps the link row that ties an order to the outlet it is for, using OrderId and OutletId
 * columns.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.OutletOrders")]
    public class OutletOrder
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int OutletOrderId { get; set; }

        [Column]
        public int OrderId { get; set; }

        [Column]
        public int OutletId { get; set; }

        private EntityRef<Order> _Order;
        [Association(Storage = "_Order", ThisKey = "OrderId", OtherKey = "OrderId", IsForeignKey = true)]
        public Order Order { get => _Order.Entity; set { _Order.Entity = value; OrderId = value?.OrderId ?? default(int); } }

        private EntityRef<Outlet> _Outlet;
        [Association(Storage = "_Outlet", ThisKey = "OutletId", OtherKey = "OutletId", IsForeignKey = true)]
        public Outlet Outlet { get => _Outlet.Entity; set => _Outlet.Entity = value; }
    }
}
