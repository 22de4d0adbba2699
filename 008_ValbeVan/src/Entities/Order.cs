/*
 * Maps an order row and links it to its items and to at most one outlet row and one supplier row,
 * each pointing back by OrderId. The constructor wires the item set, so adding an item sets its
 * Order and removing one clears it. Recipient checks the supplier side first. When a SupplierOrder
 * has a supplier with a transactor, it builds a supplier recipient with address, phone and mail.
 * Otherwise it builds an outlet recipient from OutletOrder's outlet. If neither is present, it
 * returns null.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Orders")]
    public class Order
    {
        public Order()
        {
            // The add and remove callbacks keep each OrderItem's Order reference in step with this
            // set, and that item's Order setter then copies OrderId.
            _OrderItems = new EntitySet<OrderItem>(x => x.Order = this, x => x.Order = null);
        }

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int OrderId { get; set; }

        // What the order screen writes (GenerateOrder sets Remarks).
        public string Description => Remarks;

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public string OrderNo { get; set; }

        // The order's supplier (its transactor's name, address, phone and mail) or outlet.
        public OrderRecipient Recipient => SupplierOrder?.Supplier?.Transactor is Transactor t
            ? new OrderRecipient { Id = SupplierOrder.SupplierId, Name = SupplierOrder.Supplier.Name, Address = t.Address, Phone = t.MobileNo, Email = t.EmailAddress, Type = OrderRecipientType.Supplier }
            : OutletOrder?.Outlet is Outlet o ? new OrderRecipient { Id = o.OutletId, Name = o.Description, Type = OrderRecipientType.Outlet } : null;

        [Column]
        public string Remarks { get; set; }

        [Column]
        public int StatusId { get; set; }

        [Column]
        public string SuppliedBy { get; set; }

        [Column]
        public DateTime? SuppliedOn { get; set; }

        private EntitySet<OrderItem> _OrderItems;
        /// <summary>
        /// The setter keeps this EntitySet instance, with its callbacks, and loads the given items
        /// into it through Assign.
        /// </summary>
        [Association(Storage = "_OrderItems", ThisKey = "OrderId", OtherKey = "OrderId")]
        public EntitySet<OrderItem> OrderItems { get => _OrderItems; set => _OrderItems.Assign(value); }

        // An order's outlet or supplier row refers to it by OrderId, as the order SQL reads them (Stocks.Supplies.cs, Stocks.Transfers.cs).
        private EntityRef<OutletOrder> _OutletOrder;
        /// <summary>
        /// IsForeignKey is false because the child row holds the key. Assigning also sets the
        /// child's Order, which copies this order's OrderId into it; that id is still 0 before the
        /// order is inserted. Assigning null only clears the reference.
        /// </summary>
        [Association(Storage = "_OutletOrder", ThisKey = "OrderId", OtherKey = "OrderId", IsUnique = true, IsForeignKey = false)]
        public OutletOrder OutletOrder { get => _OutletOrder.Entity; set { _OutletOrder.Entity = value; if (value != null) value.Order = this; } }

        private EntityRef<SupplierOrder> _SupplierOrder;
        /// <summary>
        /// Uses the same linkage as OutletOrder. A supplier row here takes precedence in Recipient
        /// when its supplier has a transactor.
        /// </summary>
        [Association(Storage = "_SupplierOrder", ThisKey = "OrderId", OtherKey = "OrderId", IsUnique = true, IsForeignKey = false)]
        public SupplierOrder SupplierOrder { get => _SupplierOrder.Entity; set { _SupplierOrder.Entity = value; if (value != null) value.Order = this; } }
    }
}
