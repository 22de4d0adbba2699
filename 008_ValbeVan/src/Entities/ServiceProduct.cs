/*
 * Maps a row of dbo.ServiceProducts, a quantity of one product used by one service. Each of its
 * two link setters removes this row from the old parent's ServiceProducts set and adds it to the
 * new one's. It then copies the parent's key into ProductId or ServiceId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ServiceProducts")]
    public class ServiceProduct
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ServiceProductId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public int ServiceId { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            set
            {
                var previous = _Product.Entity;
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.ServiceProducts.Remove(this);
                _Product.Entity = value;
                value?.ServiceProducts.Add(this);
                ProductId = value?.ProductId ?? default(int);
            }
        }

        private EntityRef<Service> _Service;
        [Association(Storage = "_Service", ThisKey = "ServiceId", OtherKey = "ServiceId", IsForeignKey = true)]
        public Service Service
        {
            get => _Service.Entity;
            set
            {
                var previous = _Service.Entity;
                // Adding to Service.ServiceProducts runs that set's callback, which sets Service =
                // this again; the guard sees the value already stored and returns, ending the
                // loop.
                if (previous == value && _Service.HasLoadedOrAssignedValue) return;
                // Nulled before Remove so the remove callback, which sets Service = null, also
                // meets an equal, assigned value and returns.
                _Service.Entity = null;
                previous?.ServiceProducts.Remove(this);
                _Service.Entity = value;
                value?.ServiceProducts.Add(this);
                ServiceId = value?.ServiceId ?? default(int);
            }
        }
    }
}
