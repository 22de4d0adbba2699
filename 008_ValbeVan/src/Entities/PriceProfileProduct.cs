/*
 * Maps dbo.PriceProfileProducts: one product's entry in a price profile, linked to the profile,
 * the product and the PriceProfileItem row with the same ProfileId and ProductId. Price comes from
 * that item when one is loaded and falls back to the stored PreferredPrice otherwise.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PriceProfileProducts")]
    public class PriceProfileProduct
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        /// <summary>
        /// Used as the price only when no PriceProfileItem is attached. With an item priced 12.50,
        /// Price is 12.50 whatever this field holds; without an item, Price equals this value.
        /// </summary>
        [Column]
        public decimal PreferredPrice { get; set; }

        // The profile's price of the product (PriceProfileItems, as vw_AllPriceProfileItems prices it).
        public decimal Price => PriceProfileItem?.Price ?? PreferredPrice;

        [Column]
        public int ProductId { get; set; }

        [Column]
        public int ProfileId { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }

        private EntityRef<PriceProfile> _PriceProfile;
        /// <summary>
        /// The setter stores only the reference: ProfileId keeps its old value and no collection on
        /// the profile is touched.
        /// </summary>
        [Association(Storage = "_PriceProfile", ThisKey = "ProfileId", OtherKey = "ProfileId", IsForeignKey = true)]
        public PriceProfile PriceProfile { get => _PriceProfile.Entity; set => _PriceProfile.Entity = value; }

        private EntityRef<PriceProfileItem> _PriceProfileItem;
        /// <summary>
        /// Matched on both ProfileId and ProductId; as with PriceProfile, the setter changes
        /// neither id.
        /// </summary>
        [Association(Storage = "_PriceProfileItem", ThisKey = "ProfileId,ProductId", OtherKey = "ProfileId,ProductId")]
        public PriceProfileItem PriceProfileItem { get => _PriceProfileItem.Entity; set => _PriceProfileItem.Entity = value; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            // Moves this row between the products' PriceProfileProducts sets and copies the new
            // ProductId, or 0 for null.
            set
            {
                var previous = _Product.Entity;
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.PriceProfileProducts.Remove(this);
                _Product.Entity = value;
                value?.PriceProfileProducts.Add(this);
                ProductId = value?.ProductId ?? default(int);
            }
        }
    }
}
