/*
 * Reads shop data from the database and returns each result set as a list of model objects, one
 * method per set. Every method passes a fixed, parameterless SQL string to the injected context's
 * Query method and returns its result unchanged. The methods share no state besides that context,
 * and they need no call order.
 */
using System.Collections.Generic;
using ValbeVan.Common.Abstractions;
using ValbeVan.Sync.Web.Models;
using Attribute = ValbeVan.Sync.Web.Models.Attribute;

namespace ValbeVan.Sync
{
    public class ShopService
    {
        /// <summary>
        /// This is set once by the constructor, and every query method uses it.
        /// </summary>
        private readonly IDataContext _db;

        /// <summary>
        /// There is no null check, so a null context fails only when a query method is called.
        /// </summary>
        public ShopService(IDataContext db)
        {
            _db = db;
        }

        public List<Category> GetCategories()
        {
            return _db.Query<Category>("SELECT * FROM vw_OnlineCategories");
        }

        public List<Manufacturer> GetManufacturers()
        {
            return _db.Query<Manufacturer>("SELECT * FROM vw_OnlineManufacturers");
        }

        public List<Brand> GetBrands()
        {
            return _db.Query<Brand>("SELECT * FROM vw_OnlineBrands");
        }

        public List<PriceItem> GetPrices()
        {
            return _db.Query<PriceItem>("SELECT * FROM vw_OnlinePrices");
        }

        public List<Product> GetProducts()
        {
            return _db.Query<Product>("SELECT * FROM vw_OnlineProducts");
        }

        public List<WholesaleItem> GetWholesaleItems()
        {
            return _db.Query<WholesaleItem>("SELECT * FROM vw_OnlineWholesaleItems");
        }

        /// <summary>
        /// Unlike the other methods, this reads the Products table rather than a view, and selects
        /// only two columns.
        /// </summary>
        public List<ProductId> GetProductIds()
        {
            return _db.Query<ProductId>("SELECT ProductId, UniversalId FROM Products");
        }

        public List<Attribute> GetAttributes()
        {
            return _db.Query<Attribute>("SELECT * FROM vw_OnlineAttributes");
        }

        public List<AttributeValue> GetAttributeValues()
        {
            return _db.Query<AttributeValue>("SELECT * FROM vw_OnlineAttributeValues");
        }

        public List<ProductAttribute> GetProductAttributes()
        {
            // Like the other view reads, this takes every column, so the mapping depends on the
            // view's column set.
            return _db.Query<ProductAttribute>("SELECT * FROM vw_OnlineProductAttributes");
        }
    }
}
