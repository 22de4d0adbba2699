/*
 * Maps a StoreRequests row: a product and a quantity between FromStoreId and ToStoreId. The
 * Product setter keeps Product.StoreRequests and ProductId in step.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StoreRequests")]
    public class StoreRequest
    {
        /// <summary>
        /// The table names this column Id, while code refers to it as StoreRequestId.
        /// </summary>
        [Column(Name = "Id", IsPrimaryKey = true, IsDbGenerated = true)]
        public int StoreRequestId { get; set; }

        [Column]
        public int FromStoreId { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public int ToStoreId { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            set
            {
                var previous = _Product.Entity;
                // An unchanged, loaded product returns at once. Otherwise the request moves from
                // the old product's StoreRequests to the new one's, and ProductId follows, 0 when
                // null.
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.StoreRequests.Remove(this);
                _Product.Entity = value;
                value?.StoreRequests.Add(this);
                ProductId = value?.ProductId ?? default(int);
            }
        }
    }
}
