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
        public int OutletId { get; set; }

        private EntityRef<Outlet> _Outlet;
        [Association(Storage = "_Outlet", ThisKey = "OutletId", OtherKey = "OutletId", IsForeignKey = true)]
        public Outlet Outlet { get => _Outlet.Entity; set => _Outlet.Entity = value; }
    }
}
