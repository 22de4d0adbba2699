using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Orders")]
    public class Order
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int OrderId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public string OrderNo { get; set; }

        [Column]
        public int OutletOrderId { get; set; }

        public OrderRecipient Recipient { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public int StatusId { get; set; }

        [Column]
        public string SuppliedBy { get; set; }

        [Column]
        public DateTime? SuppliedOn { get; set; }

        [Column]
        public int SupplierOrderId { get; set; }

        private EntitySet<OrderItem> _OrderItems = new EntitySet<OrderItem>();
        [Association(Storage = "_OrderItems", ThisKey = "OrderId", OtherKey = "OrderId")]
        public EntitySet<OrderItem> OrderItems { get => _OrderItems; set => _OrderItems.Assign(value); }

        private EntityRef<OutletOrder> _OutletOrder;
        [Association(Storage = "_OutletOrder", ThisKey = "OutletOrderId", OtherKey = "OutletOrderId", IsForeignKey = true)]
        public OutletOrder OutletOrder { get => _OutletOrder.Entity; set => _OutletOrder.Entity = value; }

        private EntityRef<SupplierOrder> _SupplierOrder;
        [Association(Storage = "_SupplierOrder", ThisKey = "SupplierOrderId", OtherKey = "SupplierOrderId", IsForeignKey = true)]
        public SupplierOrder SupplierOrder { get => _SupplierOrder.Entity; set => _SupplierOrder.Entity = value; }
    }
}
