/*
 * Reads and writes the product catalogue and everything hung on it: categories, departments,
 * manufacturers, brands, services, price levels, wholesale levels, price profiles, formulas,
 * locations and store settings. Reads use three routes: LINQ queries on Shared.DataContext, raw
 * SQL through ExecuteQuery, or SqlFactory scripts run by the generic repository. The single-record
 * saves that sync follow one path. A positive id, or a row found by key, means the editable fields
 * are copied onto the tracked entity; otherwise duplicates are checked and the model is inserted.
 * Then come SubmitChanges and SetUniversalIds, and the row is read back and handed to
 * SyncGenerator.Generate with Save or Update. Delete methods, bulk moves and merges skip change
 * tracking and run hand-built SQL, with EscapeSql doubling quotes in spliced text.
 */
using Dapper;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ValbeVan.Common.Extensions;
using ProductSwitchRequestModel = ValbeVan.Objects.ProductSwitchRequestModel;
using Category = ValbeVan.Entities.Category;
using Department = ValbeVan.Entities.Department;
using ListItem = ValbeVan.Entities.ListItem;
using Manufacturer = ValbeVan.Entities.Manufacturer;
using Product = ValbeVan.Entities.Product;
using Service = ValbeVan.Entities.Service;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan.Repository
{
    public partial class Products
    {
        /// <summary>
        /// Only rows with Active set are returned, and ToList runs the query at once rather than
        /// handing back a deferred query.
        /// </summary>
        public List<Product> GetProducts()
        {
            return Shared.DataContext.Products.Where(x => x.Active).ToList();
        }

        /// <summary>
        /// Every product view query goes through SqlFactory.GetProductsScript. Each filter defaults
        /// to null, and isActive is passed on unchanged, so leaving it null does not add the true
        /// that GetActiveProductViews forces. A call made only with named arguments, such as
        /// GetProductViews(productId: id) in GetProductView, binds to this overload because no
        /// public overload has those parameter names.
        /// </summary>
        private List<ProductView> GetProductViews(int? manufacturerId = null, int? categoryId = null, int? brandId = null, int? productId = null
            , IEnumerable<int> productIds = null, string code = null, string query = null, ProductSwitchRequestModel productSwitch = null, bool? isActive = null)
        {
            return Shared.GetGenericRepository().GetList<ProductView>(SqlFactory.GetProductsScript(manufacturerId, categoryId, brandId, productId, productIds, code, query, productSwitch, isActive));
        }

        /// <summary>
        /// Same script builder with the active flag fixed to true. The public list overloads for
        /// plain, by-id-list and switch queries all come through here, so their results leave out
        /// deactivated products.
        /// </summary>
        private List<ProductView> GetActiveProductViews(int? manufacturerId = null, int? categoryId = null, int? brandId = null, int? productId = null
            , IEnumerable<int> productIds = null, string code = null, string query = null, ProductSwitchRequestModel productSwitch = null)
        {
            return Shared.GetGenericRepository().GetList<ProductView>(SqlFactory.GetProductsScript(manufacturerId, categoryId, 
                brandId, productId, productIds, code, query, productSwitch, true));
        }

        /// <summary>
        /// C# prefers this parameterless overload over the private one whose parameters are all
        /// optional, so a bare GetProductViews() call, including the one in GetProductsAsListItems,
        /// lands here and returns active products only.
        /// </summary>
        public List<ProductView> GetProductViews()
        {
            return GetActiveProductViews();
        }

        /// <summary>
        /// Calls the private overload with isActive false, so the script selects products whose
        /// Active flag is off. This is the counterpart of the parameterless overload.
        /// </summary>
        public List<ProductView> GetDeletedProductViews()
        {
            return GetProductViews(isActive: false);
        }

        /// <summary>
        /// The ids are handed to the script builder as its productIds filter. Inactive products
        /// among them are still dropped because this path forces the active flag.
        /// </summary>
        public List<ProductView> GetProductViews(IEnumerable<int> productIds)
        {
            return GetActiveProductViews(productIds: productIds);
        }

        /// <summary>
        /// Wraps the switch column and the wanted status into a ProductSwitchRequestModel for the
        /// script builder. Which products match depends on how SqlFactory turns that model into a
        /// filter.
        /// </summary>
        public List<ProductView> GetProductViews(ProductSwitchItem item, bool status)
        {
            var model = new ProductSwitchRequestModel(item, status);
            return GetActiveProductViews(productSwitch: model);
        }

        /// <summary>
        /// Matches on either key, so the list can hold zero, one or two different products. For
        /// example, id 5 and valbeVanId 12 returns the product with ProductId 5 plus any product
        /// whose ValbeVanId is 12. The Active flag is not checked.
        /// </summary>
        public List<Product> GetProductsByIdOrValbeVanId(int id, int valbeVanId)
        {
            return Shared.DataContext.Products.Where(x => x.ProductId == id || x.ValbeVanId == valbeVanId).ToList();
        }

        /// <summary>
        /// First throws InvalidOperationException when no product has this id. Inactive products
        /// are found as well, since nothing filters on Active.
        /// </summary>
        public Product GetProduct(int id)
        {
            return Shared.DataContext.Products.First(x => x.ProductId == id);
        }

        /// <summary>
        /// Uses the private overload with isActive left null, so it does not add the active-only
        /// filter. An empty result turns into InvalidOperationException with a fixed message
        /// instead of a null return.
        /// </summary>
        public ProductView GetProductView(int id)
        {
            return GetProductViews(productId: id).FirstOrDefault() ?? throw new InvalidOperationException("Product was not found");
        }

        /// <summary>
        /// The lookup lists below are ordered in the query itself by their display text:
        /// description for services, categories, departments and brands, and name for
        /// manufacturers. ToList then loads them fully.
        /// </summary>
        public List<Service> GetServices()
        {
            return Shared.DataContext.Services.OrderBy(x => x.Description).ToList();
        }

        public List<Category> GetCategories() 
        {
            return Shared.DataContext.Categories.OrderBy(x => x.Description).ToList();
        }

        public List<Department> GetDepartments()
        {
            return Shared.DataContext.Departments.OrderBy(x => x.Description).ToList();
        }

        public List<Manufacturer> GetManufacturers()
        {
            return Shared.DataContext.Manufacturers.OrderBy(x => x.Name).ToList();
        }

        public List<Brand> GetBrands()
        {
            return Shared.DataContext.Brands.OrderBy(x => x.Description).ToList();
        }

        /// <summary>
        /// Each category becomes a ListItem built from its id, its description, its DepartmentId,
        /// its UniversalId and a lower-cased copy of the description, in that order. The
        /// lower-casing is done on the loaded list, after the query has run.
        /// </summary>
        public List<ListItem> GetCategoriesAsListItems()
        {
            return GetCategories().Select(x => new ListItem(x.CategoryId, x.Description, x.DepartmentId, x.UniversalId, x.Description.ToLower())).ToList();
        }

        /// <summary>
        /// Departments have no parent value, so the shorter ListItem constructor with id, text and
        /// UniversalId is used.
        /// </summary>
        public List<ListItem> GetDepartmentsAsListItems()
        {
            return GetDepartments().Select(x => new ListItem(x.DepartmentId, x.Description, x.UniversalId)).ToList();
        }

        public List<ListItem> GetManufacturersAsListItems()
        {
            return GetManufacturers().Select(x => new ListItem(x.ManufacturerId, x.Name, x.UniversalId)).ToList();
        }

        /// <summary>
        /// Brands carry their ManufacturerId in the third position and, like categories, a
        /// lower-cased description as the last argument.
        /// </summary>
        public List<ListItem> GetBrandsAsListItems()
        {
            return GetBrands().Select(x => new ListItem(x.Id, x.Description, x.ManufacturerId, x.UniversalId, x.Description.ToLower())).ToList();
        }

        public List<ListItem> GetProductsAsListItems()
        {
            // Built from the active-only view list. The product's Tags go into the last position,
            // where the category and brand versions put a lower-cased description.
            return GetProductViews().Select(x => new ListItem(x.ProductId, x.Description, x.CategoryId, x.UniversalId, x.Tags)).ToList();
        }

        /// <summary>
        /// Runs the shared cleanup script on its own. The three catalogue merge methods below
        /// append the same script to the end of their batches.
        /// </summary>
        public void CleanUpProfiles()
        {
            Shared.DataContext.ExecuteCommand(Shared.GetCleanUpProfilesScript());
        }

        /// <summary>
        /// Returns the table itself, so nothing runs until the caller enumerates it, and the query
        /// then uses the context this property returned.
        /// </summary>
        public IEnumerable<WholeSale> GetWholesales()
        {
            return Shared.DataContext.WholeSales;
        }

        /// <summary>
        /// Also deferred: the product filter becomes part of the SQL when the result is enumerated.
        /// </summary>
        public IEnumerable<WholeSale> GetWholesales(int productId)
        {
            return Shared.DataContext.WholeSales.Where(x => x.ProductId == productId);
        }

        public IEnumerable<Product> GetNoneLocationProducts(int locationId, int storeId)
        {
            return Shared.DataContext.ExecuteQuery<Product>(string.Format("SELECT * FROM Products where Active = 1", locationId, storeId));
        }

        /// <summary>
        /// Keeps only custom tags whose TypeId equals the Product member of CustomTagType, ordered
        /// by description.
        /// </summary>
        public List<CustomTag> GetTags()
        {
            return Shared.DataContext.CustomTags.Where(x => x.TypeId == (int)CustomTagType.Product).OrderBy(x => x.Description).ToList();
        }

        /// <summary>
        /// Active products with at least one ProductLocations row for the given location. The id is
        /// placed into the SQL text by string.Format, so ExecuteQuery receives no separate
        /// parameters.
        /// </summary>
        public IEnumerable<Product> GetLocationProducts(int locationId)
        {
            return Shared.DataContext.ExecuteQuery<Product>(string.Format("SELECT * FROM Products where Active = 1 AND ProductId " +
                " IN (SELECT ProductId FROM ProductLocations WHERE LocationId = {0})", locationId));
        }

        /// <summary>
        /// Keeps stores that have at least one location. The Count on the association is part of
        /// the query expression, so the test is applied when the list is loaded.
        /// </summary>
        public List<Store> GetStoresWithLocation()
        {
            return Shared.DataContext.Stores.Where(x => x.Locations.Count() > 0).ToList();
        }

        /// <summary>
        /// Active wholesale levels whose Online flag is off. Both flags are compared as bit values
        /// in raw SQL.
        /// </summary>
        public IEnumerable<WholeSale> GetNoneOnlineWS()
        {
            return Shared.DataContext.ExecuteQuery<WholeSale>("SELECT * FROM WholeSales WHERE Active = 1 AND Online = 0");
        }

        /// <summary>
        /// A formula row with this id already present means its material list is replaced. The old
        /// ProductFormulaMaterials rows are deleted by SQL at once. The model's materials are then
        /// attached to the tracked formula and inserted at SubmitChanges, together with the new
        /// Quantity. A formula not yet stored is inserted whole with its materials.
        /// </summary>
        public void Save(ProductFormula model)
        {
            var context = Shared.DataContext;
            if (context.ProductFormulas.Count(x => x.Id == model.Id) > 0)
            {
                context.ExecuteCommand(string.Format("DELETE FROM ProductFormulaMaterials WHERE (FormulaId = {0})", model.Id));
                var existing = context.ProductFormulas.First(x => x.Id == model.Id);
                existing.Quantity = model.Quantity;
                existing.ProductFormulaMaterials.AddRange(model.ProductFormulaMaterials);
            }
            else
            {
                context.ProductFormulas.InsertOnSubmit(model);
            }
            context.SubmitChanges();
        }

        /// <summary>
        /// A formula shares its key with its product, so model.FormulaId is looked up as a
        /// ProductId. The first material for a product creates its ProductFormula with Quantity 1,
        /// attached through the product rather than given an id here. Later materials are refused
        /// when the formula already lists the same MaterialId, and otherwise the material is
        /// inserted on its own.
        /// </summary>
        public void Save(ProductFormulaMaterial model)
        {
            var context = Shared.DataContext;
            var product = context.Products.First(x => x.ProductId == model.FormulaId);
            if(product.ProductFormula == null)
            {
                product.ProductFormula = new ProductFormula
                {
                    Quantity = 1,
                };
                product.ProductFormula.ProductFormulaMaterials.Add(model);
            }
            else
            {
                if(product.ProductFormula.ProductFormulaMaterials.Any(x => x.MaterialId == model.MaterialId))
                {
                    // The message names the material by model.Description and the formula by its
                    // product's description, reached through the formula's Product association.
                    throw new InvalidOperationException("The product: " + model.Description + " already exists for " + product.ProductFormula.Product.Description);
                }
                context.ProductFormulaMaterials.InsertOnSubmit(model);
            }

            context.SubmitChanges();
        }

        /// <summary>
        /// A formula material is identified by its FormulaId and MaterialId pair, so only that one
        /// link is removed. The ProductFormulas row stays even when this was its last material.
        /// </summary>
        public void Delete(ProductFormulaMaterial model)
        {
            Shared.DataContext.ExecuteCommand(string.Format("DELETE FROM ProductFormulaMaterials WHERE (FormulaId = {0}) AND (MaterialId = {1})",
                model.FormulaId, model.MaterialId));
        }

        /// <summary>
        /// Materials are deleted before the formula row in one batch, and both statements use the
        /// product id, because a formula's Id is its product's id.
        /// </summary>
        public void ClearFormularItems(int productId)
        {
            Shared.DataContext.ExecuteCommand(
                string.Format("DELETE FROM ProductFormulaMaterials WHERE (FormulaId = {0});", productId)
                + string.Format("DELETE FROM ProductFormulas WHERE (Id = {0});", productId));
        }

        public IEnumerable<OnlineWholesaleItem> GetOnlineWSLists()
        {
            // Reads the vw_OnlineWholesaleItems view through the generic repository rather than
            // the data context, so the rows map straight onto OnlineWholesaleItem.
            return Shared.GetGenericRepository().GetList<OnlineWholesaleItem>("SELECT * FROM vw_OnlineWholesaleItems");
        }

        public IEnumerable<Price> GetPrices()
        {
            // Like the wholesale getters, the price getters return deferred queries on the
            // context's tables.
            return Shared.DataContext.Prices;
        }

        public IEnumerable<Price> GetPrices(int productId)
        {
            return Shared.DataContext.Prices.Where(x => x.ProductId == productId);
        }

        public IEnumerable<PriceProfile> GetPriceProfiles()
        {
            return Shared.DataContext.PriceProfiles;
        }

        public List<AutoReorderModel> GetAutoReorder(bool useUniversal, ProductSelectMode selectMode, int value)
        {
            // The three arguments are only handed to SqlFactory.GetAutoReorderScript. The reorder
            // rules live in that script.
            return Shared.GetGenericRepository().GetList<AutoReorderModel>(SqlFactory.GetAutoReorderScript(useUniversal, selectMode, value));
        }

        /// <summary>
        /// An id above zero means edit: description, margin and department are copied onto the
        /// stored category. Otherwise a category whose description is already used is refused, and
        /// the model is inserted. In both cases the row is read back after SetUniversalIds and
        /// synced as Update or Save.
        /// </summary>
        public void Save(Category model)
        {
            var context = Shared.DataContext;
            // Starts as Save and becomes Update only on the edit branch. The value goes to
            // SyncGenerator with the saved row.
            var syncFunction = SyncFunctions.Save;
            if (model.CategoryId > 0)
            {
                syncFunction = SyncFunctions.Update;

                var existing = context.Categories.First(x => x.CategoryId == model.CategoryId);
                existing.Description = model.Description;
                // The department is set through the association, loaded by model.DepartmentId,
                // rather than by copying the id. First throws if that department no longer exists.
                existing.Department = context.Departments.First(x => x.DepartmentId == model.DepartmentId);
                existing.Margin = model.Margin;
            }
            else
            {
                // ExecuteQuery turns {0} into a SQL parameter, so the description is not pasted
                // into the text. Whether the comparison ignores case depends on the column's
                // collation.
                var sameNameCount = context.ExecuteQuery<int>("SELECT Count(*) FROM Categories WHERE Description = {0}", model.Description).First();
                if (sameNameCount > 0)
                {
                    throw new InvalidOperationException("The name - " + model.Description + " already exists!");
                }

                context.Categories.InsertOnSubmit(model);
            }
            // After SubmitChanges an inserted category has its key in model.CategoryId, which the
            // read-back below relies on. SetUniversalIds runs before the read-back, so the synced
            // row reflects its state after that call.
            context.SubmitChanges();
            context.SetUniversalIds();
            Shared.SyncGenerator.Generate(
                context.Categories.First(x => x.CategoryId == model.CategoryId)
                , syncFunction);
        }

        /// <summary>
        /// Unlike the category and manufacturer saves, edit or insert is decided by looking the id
        /// up, not by id &gt; 0. An id that matches no row falls through to the insert path and its
        /// name check.
        /// </summary>
        public void Save(Department model)
        {
            var context = Shared.DataContext;
            var syncFunction = SyncFunctions.Save;
            if (context.Departments.Count(x => x.DepartmentId == model.DepartmentId) > 0)
            {
                syncFunction = SyncFunctions.Update;

                var existing = context.Departments.First(x => x.DepartmentId == model.DepartmentId);
                existing.Description = model.Description;
                existing.Margin = model.Margin;
            }
            else
            {
                var sameNameCount = context.ExecuteQuery<int>("SELECT Count(*) FROM Departments WHERE Description = {0}", model.Description).First();
                if (sameNameCount > 0)
                {
                    throw new InvalidOperationException("The name - " + model.Description + " already exists!");
                }

                context.Departments.InsertOnSubmit(model);
            }
            context.SubmitChanges();
            context.SetUniversalIds();
            Shared.SyncGenerator.Generate(
                context.Departments.First(x => x.DepartmentId == model.DepartmentId)
                , syncFunction);
        }

        /// <summary>
        /// On edit only the name and the two audit fields are copied; every other manufacturer
        /// column keeps its stored value. On insert a duplicate name throws before anything is
        /// written.
        /// </summary>
        public void Save(Manufacturer model)
        {
            var context = Shared.DataContext;
            var function = SyncFunctions.Save;
            if (model.ManufacturerId > 0)
            {
                function = SyncFunctions.Update;

                var existing = context.Manufacturers.First(x => x.ManufacturerId == model.ManufacturerId);
                existing.Name = model.Name;
                existing.UpdatedBy = model.UpdatedBy;
                existing.UpdatedOn = model.UpdatedOn;
            }
            else
            {
                var sameNameCount = context.ExecuteQuery<int>("SELECT Count(*) FROM Manufacturers WHERE Name = {0}", model.Name).First();
                if (sameNameCount > 0)
                {
                    throw new InvalidOperationException("The name - " + model.Name + " already exists!");
                }
                context.Manufacturers.InsertOnSubmit(model);
            }
            context.SubmitChanges();
            context.SetUniversalIds();
            Shared.SyncGenerator.Generate(
                context.Manufacturers.First(x => x.ManufacturerId == model.ManufacturerId)
                , function);
        }

        /// <summary>
        /// Aliases the TransferFactor column as Factor so each row maps onto TransferFactor's
        /// Factor member. The store id is spliced into the text by string.Format.
        /// </summary>
        public List<TransferFactor> GetTransferFactorsByStore(int id)
        {
            return Shared.DataContext.ExecuteQuery<TransferFactor>(
                string.Format(@"SELECT StoreId, ProductId, TransferFactor AS Factor FROM StoreProducts WHERE (StoreId = {0})", id)
                ).ToList();
        }

        /// <summary>
        /// Edit path: locations and tags are cleared by SQL and re-added from the model, and every
        /// editable field is copied. Cost is copied only when the app config allows it, and one
        /// store setting is merged. Insert path: the code and the description must both be unused.
        /// Both paths then submit, set universal ids, run the product cache script and sync the
        /// stored row.
        /// </summary>
        public void Save(Product model)
        {
            var context = Shared.DataContext;
            var function = SyncFunctions.Save;
            if (model.ProductId > 0)
            {
                function = SyncFunctions.Update;

                // Locations and tags are replaced, not merged. The old rows are deleted
                // immediately, and the model's collections are added further down, to be inserted
                // when SubmitChanges runs.
                context.ExecuteCommand(string.Format("DELETE FROM ProductLocations WHERE ProductId = {0};", model.ProductId));
                context.ExecuteCommand(string.Format("DELETE FROM ProductTags WHERE ProductId = {0};", model.ProductId));

                var existing = context.Products.First(x => x.ProductId == model.ProductId);
                existing.GenericName = model.GenericName;
                existing.Description = model.Description;
                existing.Code = model.Code;
                existing.Price = model.Price;
                existing.Unit = model.Unit;
                existing.ReorderLevel = model.ReorderLevel;
                existing.OrderQuantity = model.OrderQuantity;
                // Manufacturer and category are set through associations loaded by id. First
                // throws if either id matches no row, and then nothing of the edit is submitted.
                existing.Manufacturer = context.Manufacturers.First(x => x.ManufacturerId == model.ManufacturerId);
                existing.Category = context.Categories.First(x => x.CategoryId == model.CategoryId);
                existing.AllowFractions = model.AllowFractions;
                existing.Taxable = model.Taxable;
                existing.Watched = model.Watched;
                existing.Online = model.Online;
                existing.RawMaterial = model.RawMaterial;
                existing.Produce = model.Produce;
                existing.RecurringQty = model.RecurringQty;
                existing.ValbeVanId = model.ValbeVanId;

                existing.Markup = model.Markup;

                existing.UpdatedBy = model.UpdatedBy;
                existing.UpdatedOn = model.UpdatedOn;

                // Reads the first AppConfigs row. When AllowCostPriceChange is off the stored cost
                // stays and model.Cost is ignored. First throws if the AppConfigs table is empty.
                var config = context.AppConfigs.First();
                if (config.AllowCostPriceChange)
                {
                    existing.Cost = model.Cost;
                }

                try
                {
                    // Only the first store setting in the model is looked at. If the product
                    // already has a setting for the same StoreId, that setting's reorder quantity
                    // and shelf capacity are updated; otherwise the model's setting is attached as
                    // a new row.
                    var storeProduct = model.StoreProducts.FirstOrDefault();
                    if(storeProduct != null)
                    {
                        var existingStoreProduct = existing.StoreProducts.FirstOrDefault(x => x.StoreId == storeProduct.StoreId);
                        if(existingStoreProduct != null)
                        {
                            existingStoreProduct.ReorderQuantity = storeProduct.ReorderQuantity;
                            existingStoreProduct.ShelfCapacity = storeProduct.ShelfCapacity;
                        }
                        else
                        {
                            existing.StoreProducts.Add(storeProduct);
                        }
                    }
                }
                catch { }

                existing.ProductLocations.AddRange(model.ProductLocations);
                existing.ProductTags.AddRange(model.ProductTags);
            }
            else
            {
                // The code check lower-cases both sides, so codes that differ only in letter case
                // collide; for example, ab12 is refused when AB12 exists. Only the insert path
                // checks code and description; an edit may change either one without a check.
                var sameCodeCount = context.Products.Count(x => x.Code.ToLower() == model.Code.ToLower());
                if (sameCodeCount > 0)
                {
                    throw new InvalidOperationException("The product code already exists, please choose a different code!");
                }

                // The description count is parameterized through ExecuteQuery, just like the other
                // name checks in this class.
                var countResult = context.ExecuteQuery<int>("SELECT Count(*) FROM Products WHERE Description = {0}", model.Description).First();
                if (countResult > 0)
                {
                    throw new InvalidOperationException("The name - " + model.Description + " already exists!");
                }
                context.Products.InsertOnSubmit(model);
            }
            // Order of the tail: the submit writes the product and its child rows, SetUniversalIds
            // runs next, then the cache script from SqlFactory, and only then is the product read
            // back for the sync record.
            context.SubmitChanges();
            context.SetUniversalIds();
            context.ExecuteCommand(SqlFactory.GetEnsureProductCacheUpdateScript());

            // The sync lookup uses whatever Shared.DataContext returns at this point, not the
            // earlier value of the local variable.
            context = Shared.DataContext;
            Shared.SyncGenerator.Generate(
                context.Products.First(x => x.ProductId == model.ProductId)
                , function);
        }

        /// <summary>
        /// Builds one SQL batch from the price items and runs it. The profile-price script for the
        /// product is appended, the log entries are inserted, and one OutletPrices update is synced
        /// for the product. Audit columns get GETDATE() and the caller's username, with quotes
        /// doubled.
        /// </summary>
        public void Save(List<PriceItem> prices, decimal markup, int productId, List<Log> logs, User user)
        {
            var context = Shared.DataContext;
            var builder = new StringBuilder();
            var username = EscapeSql(user.Username);
            // The product's markup is set first from the markup argument. A Retail item for the
            // same product later in the batch sets Markup again from item.Markup, and the later
            // statement wins. For example, markup 20 plus a Retail item with Markup 25 leaves 25
            // stored.
            builder.AppendLine($"UPDATE Products SET Markup = {markup} WHERE ProductId = {productId};");

            // Each item becomes one UPDATE on the table its Type names. Cost and Retail update
            // Products by item.ProductId, while PriceLevel, Wholesale and ProfilePrice update
            // Prices, Wholesales and PriceProfileProducts by item.PriceId. A type outside these
            // cases adds no statement.
            foreach (var item in prices)
            {
                switch (item.Type)
                {
                    case PriceTypes.Cost:
                        builder.AppendLine($"UPDATE Products SET Cost = {item.Price}, UpdatedOn = GETDATE(), UpdatedBy = '{username}' WHERE ProductId = {item.ProductId};");
                        break;
                    case PriceTypes.Retail:
                        builder.AppendLine($"UPDATE Products SET Markup = {item.Markup}, Price = {item.Price}, UpdatedOn = GETDATE(), UpdatedBy = '{username}' WHERE ProductId = {item.ProductId};");
                        break;
                    case PriceTypes.PriceLevel:
                        builder.AppendLine($"UPDATE Prices SET Value = {item.Price}, UpdatedOn = GETDATE(), UpdatedBy = '{username}' WHERE (PriceId = {item.PriceId});");
                        break;
                    case PriceTypes.Wholesale:
                        builder.AppendLine($"UPDATE Wholesales SET Price = {item.Price}, UpdatedOn = GETDATE(), UpdatedBy = '{username}' WHERE (WholesaleId = {item.PriceId});");
                        break;
                    case PriceTypes.ProfilePrice:
                        builder.AppendLine($"UPDATE PriceProfileProducts SET PreferredPrice = {item.Price}, UpdatedOn = GETDATE(), UpdatedBy = '{username}' WHERE (Id = {item.PriceId});");
                        break;
                } 
            }

            if (builder.Length > 0)
            {
                // The profile-price script runs at the end of the same batch, after the new
                // product prices are written, so it works from the updated values.
                builder.AppendLine(SqlFactory.GetUpdateProfilePricesByProductScript(productId));
                context.ExecuteCommand(builder.ToString());

                // The logs are inserted through the context only after the SQL batch has run. The
                // sync call is told whether any Retail item was among the changes and receives the
                // same logs.
                context.Logs.InsertAllOnSubmit(logs);
                context.SubmitChanges();
                context.SetUniversalIds();
                Shared.SyncGenerator.Generate(context.Products.First(x => x.ProductId == productId), SyncObject.OutletPrices, SyncFunctions.Update,
                    prices.Any(x => x.Type == PriceTypes.Retail), logs);
            }
        }

        /// <summary>
        /// An id above zero means edit: fields are copied and the product links are replaced.
        /// Otherwise the code and description must both be unused, and the service is inserted. The
        /// stored row is then read back and synced as Update or Save.
        /// </summary>
        public void Save(Service model)
        {
            var context = Shared.DataContext;
            var function = SyncFunctions.Save;
            if (model.ServiceId > 0)
            {
                function = SyncFunctions.Update;

                var existing = context.Services.First(x => x.ServiceId == model.ServiceId);
                existing.Code = model.Code;
                existing.Description = model.Description;
                existing.DepartmentId = model.DepartmentId;
                existing.Cost = model.Cost;
                existing.Price = model.Price;
                existing.Active = model.Active;
                existing.UpdatedBy = model.UpdatedBy;
                // UpdatedOn is taken from Shared.Now here, not from model.UpdatedOn.
                existing.UpdatedOn = Shared.Now;

                // The current product links are marked for delete and the model's links are added,
                // so the removal and the new links are written by the same SubmitChanges.
                if (existing.ServiceProducts.Any())
                {
                    context.ServiceProducts.DeleteAllOnSubmit(existing.ServiceProducts);
                }

                if(model.ServiceProducts.Any())
                {
                    existing.ServiceProducts.AddRange(model.ServiceProducts);
                }
            }
            else
            {
                // The code check lower-cases both sides; the description check is a parameterized
                // count, so its case rule comes from the column collation.
                var sameCodeCount = context.Services.Count(x => x.Code.ToLower() == model.Code.ToLower());
                if (sameCodeCount > 0)
                {
                    throw new InvalidOperationException("The service code already exists, please choose a different code!");
                }
                var sameNameCount = context.ExecuteQuery<int>("SELECT Count(*) FROM Services WHERE Description = {0}", model.Description).First();
                if (sameNameCount > 0)
                {
                    throw new InvalidOperationException("The name - " + model.Description + " already exists!");
                }
                context.Services.InsertOnSubmit(model);
            }
            context.SubmitChanges();
            context.SetUniversalIds();
            context = Shared.DataContext;
            Shared.SyncGenerator.Generate(
                context.Services.First(x => x.ServiceId == model.ServiceId)
                , function);
        }

        /// <summary>
        /// Edit copies code, description, price, quantity, the Online and Active flags and the
        /// audit fields. Insert is refused when the product already has a wholesale level with the
        /// same quantity, or with the same description.
        /// </summary>
        public void Save(WholeSale model)
        {
            var context = Shared.DataContext;
            var function = SyncFunctions.Save;
            if (model.WholeSaleId > 0)
            {
                function = SyncFunctions.Update;

                var existing = context.WholeSales.First(x => x.WholeSaleId == model.WholeSaleId);
                existing.Code = model.Code;
                existing.Description = model.Description;
                existing.Price = model.Price;
                existing.Quantity = model.Quantity;
                existing.Online = model.Online;
                existing.Active = model.Active;
                existing.UpdatedBy = model.UpdatedBy;
                existing.UpdatedOn = model.UpdatedOn;
            }
            else
            {
                // A product may have only one wholesale level per quantity. For example, a second
                // 12-unit level for product 7 is refused even under a new name. These checks run
                // only for new levels.
                var sameQuantityCount = context.WholeSales.Count(x => x.ProductId == model.ProductId && x.Quantity == model.Quantity);
                if (sameQuantityCount > 0)
                {
                    throw new InvalidOperationException("a similar wholesale definition exists for the selected product");
                }
                var sameNameCount = context.ExecuteQuery<int>("SELECT Count(*) FROM WholeSales WHERE Description = {0} AND  ProductId = {1}", model.Description, model.ProductId).First();
                if (sameNameCount > 0)
                {
                    throw new InvalidOperationException("The name - " + model.Description + " is already in use for this product!");
                }
                context.WholeSales.InsertOnSubmit(model);
            }
            context.SubmitChanges();
            context.SetUniversalIds();
            context = Shared.DataContext;
            Shared.SyncGenerator.Generate(
                context.WholeSales.First(x => x.WholeSaleId == model.WholeSaleId)
                , function);
        }

        /// <summary>
        /// Price levels follow the wholesale rules: one level per quantity and per description for
        /// each product, checked on insert only. Edits copy quantity, description, value and the
        /// audit fields.
        /// </summary>
        public void Save(Price model)
        {
            var context = Shared.DataContext;
            var function = SyncFunctions.Save;
            if (model.PriceId > 0)
            {
                function = SyncFunctions.Update;

                var existing = context.Prices.First(x => x.PriceId == model.PriceId);
                existing.Quantity = model.Quantity;
                existing.Description = model.Description;
                existing.Value = model.Value;
                existing.UpdatedBy = model.UpdatedBy;
                existing.UpdatedOn = model.UpdatedOn;
            }
            else
            {
                var sameQuantityCount = context.Prices.Count(x => x.ProductId == model.ProductId && x.Quantity == model.Quantity);
                if (sameQuantityCount > 0)
                    throw new InvalidOperationException("a similar price level exists for the selected product");
                var sameNameCount = context.ExecuteQuery<int>("SELECT Count(*) FROM Prices WHERE Description = {0} AND ProductId = {1}", model.Description, model.ProductId).First();
                if (sameNameCount > 0)
                {
                    throw new InvalidOperationException("The name - " + model.Description + " is already in use for this product!");
                }
                context.Prices.InsertOnSubmit(model);
            }
            context.SubmitChanges();
            context.SetUniversalIds();
            context = Shared.DataContext;
            Shared.SyncGenerator.Generate(
                context.Prices.First(x => x.PriceId == model.PriceId)
                , function);
        }

        /// <summary>
        /// Replaces where the given products sit within one store. The store is taken from the
        /// first item's location, and every link between these products and any location of that
        /// store is deleted. The model's rows are then inserted. For example, products 3 and 4 in a
        /// store with locations 10 and 11 lose all links to 10 and 11 first. An empty model makes
        /// First throw.
        /// </summary>
        public void Save(IEnumerable<ProductLocation> model)
        {
            var context = Shared.DataContext;
            var store = context.Locations.First(x => x.LocationId == model.First().LocationId).Store;
            context.ExecuteCommand("DELETE FROM ProductLocations WHERE (ProductId IN (" + String.Join(",", model.Select(x => x.ProductId)) + ")) AND (LocationId IN (" + String.Join(",", store.Locations.Select(x => x.LocationId)) + "))");
            context.ProductLocations.InsertAllOnSubmit(model);
            context.SubmitChanges();
        }

        public void Save(Brand model)
        {
            var context = Shared.DataContext;
            var function = SyncFunctions.Save;
            // The name check runs for inserts and edits and leaves out the brand's own row through
            // Id <> {1}. Saving a brand under its current name therefore passes, while taking
            // another brand's name throws.
            var count = context.ExecuteQuery<int>("SELECT Count(*) FROM Brands WHERE Description = {0} AND Id <> {1}", model.Description, model.Id).First();
            if (count > 0)
            {
                throw new InvalidOperationException("The name - " + model.Description + " already exists!");
            }

            if (model.Id > 0)
            {
                function = SyncFunctions.Update;

                var existing = context.Brands.First(x => x.Id == model.Id);
                existing.Code = model.Code;
                existing.Description = model.Description;
                // Manufacturer and category are loaded by id and set through the associations;
                // First throws if either is missing.
                existing.Manufacturer = context.Manufacturers.First(x => x.ManufacturerId == model.ManufacturerId);
                existing.Category = context.Categories.First(x => x.CategoryId == model.CategoryId);
                existing.UpdatedBy = model.UpdatedBy;
                existing.UpdatedOn = model.UpdatedOn;
            }
            else
            {
                context.Brands.InsertOnSubmit(model);
            }
            context.SubmitChanges();
            context.SetUniversalIds();
            Shared.SyncGenerator.Generate(
                context.Brands.First(x => x.Id == model.Id)
                , function);
        }

        public List<BrandView> GetBrandViews(bool addAll)
        {
            // Both filter arguments are zero when passed to SqlFactory.GetBrandsScript.
            var views = Shared.GetGenericRepository().GetList<BrandView>(SqlFactory.GetBrandsScript(0, 0));
            if(addAll)
            {
                // The optional All entry has Id 0 and is put at index 0, so it heads the list
                // ahead of the real brands.
                views.Insert(0, new BrandView { Id = 0, Description = "All", Tags = "" });
            }
            return views;
        }

        /// <summary>
        /// The brand is loaded before the row is deleted so the entity can still be passed to the
        /// sync call afterwards; First throws for an unknown id before anything is deleted.
        /// </summary>
        public void DeleteBrand(int id)
        {
            var context = Shared.DataContext;
            var model = context.Brands.First(x => x.Id == id);
            context.ExecuteCommand(string.Format("DELETE FROM Brands WHERE Id = {0}", id));
            Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
        }

        public List<string> GetProductDescriptionByTagPairsInBrand(int brandId, IEnumerable<int> tagItemIds, int productId)
        {
            // Returns the descriptions SqlFactory's tag-pair check finds for the brand, tag items
            // and product. The conflict rule lives in that script.
            return Shared.GetGenericRepository().GetList<string>(SqlFactory.GetCheckTagPairsByBrandScript(brandId, tagItemIds, productId));
        }

        /// <summary>
        /// Refused while any product, active or not, still points at the category. Otherwise the
        /// row is deleted by SQL and the passed-in model is what gets synced.
        /// </summary>
        public void Delete(Category model)
        {
            var context = Shared.DataContext;
            if (context.Products.Count(x => x.CategoryId == model.CategoryId) > 0)
            {
                throw new InvalidOperationException("the selected category has some attached products, please move these products first");
            }
            context.ExecuteCommand(string.Format("DELETE FROM Categories WHERE CategoryId = {0}", model.CategoryId));
            Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
        }

        /// <summary>
        /// Only categories are checked before a department is deleted; services that reference the
        /// department are not counted here.
        /// </summary>
        public void Delete(Department model)
        {
            var context = Shared.DataContext;
            if (context.Categories.Count(x => x.DepartmentId == model.DepartmentId) > 0)
            {
                throw new InvalidOperationException("the selected department has some attached categories, please move these categories first");
            }
            context.ExecuteCommand(string.Format("DELETE FROM Departments WHERE DepartmentId = {0}", model.DepartmentId));
            Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
        }

        /// <summary>
        /// Refused while any product still points at the manufacturer.
        /// </summary>
        public void Delete(Manufacturer model)
        {
            var context = Shared.DataContext;
            if (context.Products.Count(x => x.ManufacturerId == model.ManufacturerId) > 0)
            {
                throw new InvalidOperationException("the selected Manufacturer has some attached products, please move these products first");
            }
            context.ExecuteCommand(string.Format("DELETE FROM Manufacturers WHERE ManufacturerId = {0}", model.ManufacturerId));
            Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
        }

        /// <summary>
        /// Wholesale levels and price levels are deleted by id with no dependency check, and the
        /// passed-in model is synced as a delete.
        /// </summary>
        public void Delete(WholeSale model)
        {
            Shared.DataContext.ExecuteCommand(string.Format("DELETE FROM WholeSales WHERE WholeSaleId = {0}", model.WholeSaleId));
            Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
        }

        public void Delete(Price model)
        {
            Shared.DataContext.ExecuteCommand("DELETE FROM Prices WHERE PriceId = " + model.PriceId);
            Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
        }

        /// <summary>
        /// Sets one boolean column, named by item.GetName(), on every product whose UniversalId is
        /// in ids, and stamps the audit columns. For example, ids a and b become IN ('a','b'). With
        /// no ids nothing runs and nothing is synced.
        /// </summary>
        public void SwitchProductItem(ProductSwitchItem item, string username, bool status, params string[] ids)
        {
            if (ids.Any())
            {
                Shared.DataContext.ExecuteCommand(string.Format("UPDATE Products SET {0} = {1}, UpdatedOn = GETDATE(), ", item.GetName(), status.SQLSerialize())
                    + "UpdatedBy = '" + EscapeSql(username) + "' WHERE UniversalId IN ('" + String.Join("','", ids.Select(EscapeSql)) + "')");
                Shared.SyncGenerator.Generate(item, username, status, ids);
            }
        }

        /// <summary>
        /// Same shape as SwitchProductItem but always on WholeSales.Online. No sync record is
        /// generated here.
        /// </summary>
        public void SwitchOnlineWholeSaleItem(string username, bool status, params string[] ids)
        {
            if (ids.Any())
            {
                Shared.DataContext.ExecuteCommand("UPDATE WholeSales SET Online = " + status.SQLSerialize() + ", UpdatedOn = GETDATE(), UpdatedBy = '"
                    + EscapeSql(username) + "' WHERE UniversalId IN ('" + String.Join("','", ids.Select(EscapeSql)) + "')");
            }
        }

        /// <summary>
        /// Builds one DELETE per product and location pair and sends them all as a single command,
        /// so only the exact pairs given are removed.
        /// </summary>
        public void Delete(IEnumerable<ProductLocation> models)
        {
            Shared.DataContext.ExecuteCommand(string.Join(String.Empty, models.Select(x => string.Format("DELETE FROM ProductLocations WHERE ProductId = {0} AND LocationId = {1};\n ", x.ProductId, x.LocationId)).ToArray()));
        }

        /// <summary>
        /// The stored Active flag becomes the inverse of model.Active: a model with Active true
        /// stores 0 and one with Active false stores 1. The product is then read back and synced as
        /// an update.
        /// </summary>
        public void SetProductStatus(Product model)
        {
            var context = Shared.DataContext;
            context.ExecuteCommand(string.Format("UPDATE Products SET Active = {0}, UpdatedBy = '{1}', ", model.Active ? 0 : 1, EscapeSql(model.UpdatedBy))
                + string.Format("UpdatedOn = GETDATE() WHERE (ProductId = {0})", model.ProductId));
            context.SetUniversalIds();
            Shared.SyncGenerator.Generate(context.Products.First(x => x.ProductId == model.ProductId), SyncFunctions.Update);
        }

        /// <summary>
        /// Adjustment types are saved with no duplicate check, no universal ids and no sync call.
        /// </summary>
        public void Save(StockAdjustmentType model)
        {
            var context = Shared.DataContext;

            if (model.TypeId > 0)
            {
                var existing = context.StockAdjustmentTypes.First(x => x.TypeId == model.TypeId);
                existing.Description = model.Description;
            }
            else
            {
                context.StockAdjustmentTypes.InsertOnSubmit(model);
            }
            context.SubmitChanges();
        }

        /// <summary>
        /// An id above zero means edit: description, rate, mode, pricing, the manual flag,
        /// CorrespondingId and audit fields are copied. Otherwise the profile is inserted. The
        /// stored row is then read back and synced.
        /// </summary>
        public void Save(PriceProfile model)
        {
            var context = Shared.DataContext;
            var function = SyncFunctions.Save;
            if (model.ProfileId > 0)
            {
                function = SyncFunctions.Update;

                var existing = context.PriceProfiles.First(x => x.ProfileId == model.ProfileId);
                existing.Description = model.Description;
                existing.Rate = model.Rate;
                existing.ModeId = model.ModeId;
                existing.Pricing = model.Pricing;
                existing.IsManual = model.IsManual;
                existing.CorrespondingId = model.CorrespondingId;
                existing.UpdatedBy = model.UpdatedBy;
                existing.UpdatedOn = model.UpdatedOn;
            }
            else
            {
                context.PriceProfiles.InsertOnSubmit(model);
            }
            context.SubmitChanges();
            context.SetUniversalIds();
            context = Shared.DataContext;
            Shared.SyncGenerator.Generate(
                context.PriceProfiles.First(x => x.ProfileId == model.ProfileId)
                , function);
        }

        /// <summary>
        /// Removes every product row of the profile and keeps the profile itself. The sync goes
        /// through GenerateForReset instead of a per-row delete.
        /// </summary>
        public void Reset(PriceProfile model)
        {
            Shared.DataContext.ExecuteCommand(string.Format("DELETE FROM PriceProfileProducts WHERE ProfileId = {0}", model.ProfileId));
            Shared.SyncGenerator.GenerateForReset(model);
        }

        /// <summary>
        /// Dependent rows in PriceProfileProducts, UserPriceProfiles and RoomTypeProfilePrices are
        /// deleted before the profile row, all in one batch.
        /// </summary>
        public void Delete(PriceProfile model)
        {
            Shared.DataContext.ExecuteCommand(string.Format(@"DELETE FROM PriceProfileProducts WHERE ProfileId = {0}; DELETE FROM UserPriceProfiles WHERE ProfileId = {0}; DELETE FROM RoomTypeProfilePrices WHERE ProfileId = {0}; DELETE FROM PriceProfiles WHERE ProfileId = {0};", model.ProfileId));
            Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
        }

        /// <summary>
        /// Each profile is deleted with its own command and its own sync call, so an exception part
        /// way leaves the earlier profiles already deleted.
        /// </summary>
        public void Delete(IEnumerable<PriceProfile> models)
        {
            foreach (var item in models)
            {
                Delete(item);
            }
        }

        /// <summary>
        /// For each manual profile and each active product without a row yet, inserts a row whose
        /// preferred price is the product's current retail price. For example, 2 manual profiles
        /// and 3 active products with one pair already present give 5 new rows. Existing rows are
        /// not changed.
        /// </summary>
        public void UpdateProfileProducts()
        {
            const string script = @"
        INSERT INTO PriceProfileProducts (ProfileId, ProductId, PreferredPrice, UpdatedBy, UpdatedOn)
        SELECT pp.ProfileId, p.ProductId, p.Price, 'system' AS UpdatedBy, GETDATE() AS UpdatedOn
        FROM PriceProfiles AS pp CROSS JOIN Products AS p 
        WHERE (pp.IsManual = 1) AND (p.Active = 1) AND  NOT EXISTS (
            SELECT 1
            FROM PriceProfileProducts t
            WHERE t.ProfileId = pp.ProfileId AND t.ProductId = p.ProductId
        )";

            Shared.DataContext.ExecuteCommand(script);
        }

        /// <summary>
        /// A profile row is identified by its ProfileId and ProductId pair, not by Id. An existing
        /// pair gets the new preferred price and audit fields, and a new pair is inserted. The
        /// stored row is then synced.
        /// </summary>
        public void Save(PriceProfileProduct model)
        {
            var context = Shared.DataContext;
            var function = SyncFunctions.Save;
            if (context.PriceProfileProducts.Count(x => x.ProfileId == model.ProfileId && x.ProductId == model.ProductId) > 0)
            {
                function = SyncFunctions.Update;

                var existing = context.PriceProfileProducts.First(x => x.ProfileId == model.ProfileId && x.ProductId == model.ProductId);
                existing.PreferredPrice = model.PreferredPrice;
                existing.UpdatedOn = model.UpdatedOn;
                existing.UpdatedBy = model.UpdatedBy;
            }
            else
            {
                context.PriceProfileProducts.InsertOnSubmit(model);
            }
            context.SubmitChanges();
            context.SetUniversalIds();
            context = Shared.DataContext;
            Shared.SyncGenerator.Generate(
                context.PriceProfileProducts.First(x => x.ProfileId == model.ProfileId && x.ProductId == model.ProductId)
                , function);
        }

        /// <summary>
        /// Sends one IF NOT EXISTS block per item, so pairs already present keep their row and
        /// price, and new pairs start with PreferredPrice 0. No SubmitChanges is needed because the
        /// inserts ran as raw SQL.
        /// </summary>
        public void Save(IEnumerable<PriceProfileProduct> model)
        {
            var context = Shared.DataContext;
            context.ExecuteCommand(string.Join("", model.Select(x => string.Format("IF NOT EXISTS(SELECT * FROM PriceProfileProducts WHERE ProfileId = {0} AND ProductId = {1}) BEGIN ", x.ProfileId, x.ProductId)
                    + "INSERT INTO PriceProfileProducts (ProfileId, ProductId, PreferredPrice, UpdatedBy, UpdatedOn) "
                    + string.Format("VALUES ({0}, '{1}', 0, '{2}', '{3}') ", x.ProfileId, x.ProductId, EscapeSql(x.UpdatedBy), x.UpdatedOn.SQLSerialize())
                        + "END;\n").ToArray()));
            context.SetUniversalIds();
            // The sync list is read back from the table, filtered by the given profile ids and
            // product ids, so it holds stored rows rather than the input models.
            Shared.SyncGenerator.Generate(
                context.ExecuteQuery<PriceProfileProduct>("SELECT * FROM PriceProfileProducts WHERE ProfileId IN ("
                    + string.Join(",", model.Select(x => x.ProfileId)) + ") AND ProductId IN (" + string.Join(",", model.Select(x => x.ProductId)) + ")"));
        }

        public void Delete(PriceProfileProduct model)
        {
            // Deletes by Id alone and syncs the passed-in model.
            Shared.DataContext.ExecuteCommand(string.Format("DELETE FROM PriceProfileProducts WHERE Id = {0}", model.Id));
            Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
        }

        /// <summary>
        /// The profile row is loaded before the delete so the sync call gets the stored entity.
        /// First throws when the pair is absent, and nothing is deleted then.
        /// </summary>
        public void Delete(PriceProfileItem model)
        {
            using (var context = Shared.DataContext)
            {
                var exising = context.PriceProfileProducts.First(x => x.ProfileId == model.ProfileId && x.ProductId == model.ProductId);
                context.ExecuteCommand(String.Format("DELETE FROM PriceProfileProducts WHERE (ProfileId = {0}) AND (ProductId = {1})", model.ProfileId, model.ProductId));
                Shared.SyncGenerator.Generate(exising, SyncFunctions.Delete);
            }
        }

        public IEnumerable<StockAdjustmentType> GetAdjustmentTypes()
        {
            // Returns the table as a deferred query, like the other table getters here.
            return Shared.DataContext.StockAdjustmentTypes;
        }

        /// <summary>
        /// Refused while any stock adjustment uses the type; there is no sync for adjustment types.
        /// </summary>
        public void Delete(StockAdjustmentType model)
        {
            var context = Shared.DataContext;
            if (context.StockAdjustments.Count(x => x.TypeId == model.TypeId) > 0)
            {
                throw new InvalidOperationException("the selected adjustment type has some attached adjustment, therefore cannot be deleted");
            }
            context.ExecuteCommand("DELETE FROM StockAdjustmentTypes WHERE TypeId = " + model.TypeId);
        }

        public decimal GetCostPrice(int productId)
        {
            // Calls the context's GetCostPrice function. Reading Value throws
            // InvalidOperationException when it returns null.
            return Shared.DataContext.GetCostPrice(productId).Value;
        }

        /// <summary>
        /// One UPDATE moves all listed products to the new manufacturer. Each moved product is then
        /// loaded from the context and synced as an update; username is not used in the statement.
        /// </summary>
        public void MoveToManufacturer(int newManufacturerId, string username, params int[] productIds)
        {
            var context = Shared.DataContext;
            context.ExecuteCommand(string.Format("UPDATE Products SET ManufacturerId = {0} ", newManufacturerId)
               + "WHERE (ProductId IN (" + String.Join(",", productIds) + "))");
            context.SetUniversalIds();
            foreach (var product in context.Products.Where(x => productIds.Contains(x.ProductId)))
            {
                Shared.SyncGenerator.Generate(
                context.Products.First(x => x.ProductId == product.ProductId)
                , SyncFunctions.Update);
            }
        }

        /// <summary>
        /// Same steps as MoveToManufacturer, applied to CategoryId.
        /// </summary>
        public void MoveToCategory(int newCategoryId, string username, params int[] productIds)
        {
            var context = Shared.DataContext;
            context.ExecuteCommand(string.Format("UPDATE Products SET CategoryId = {0} ", newCategoryId)
               + "WHERE (ProductId IN (" + String.Join(",", productIds) + "))");
            context.SetUniversalIds();
            foreach (var product in context.Products.Where(x => productIds.Contains(x.ProductId)))
            {
                Shared.SyncGenerator.Generate(
                context.Products.First(x => x.ProductId == product.ProductId)
                , SyncFunctions.Update);
            }
        }

        /// <summary>
        /// Two checks run before anything is written. Products with no custom tag value stop the
        /// move, and so do products whose tag combination clashes within the target brand; both
        /// exceptions list the product descriptions the scripts return. Only then does the brand
        /// update run, followed by one sync record per product.
        /// </summary>
        public void MoveToBrand(int newBrandId, string username, params int[] productIds)
        {
            var context = Shared.DataContext;
            var repository = Shared.GetGenericRepository();

            var listString = repository.GetList<string>(SqlFactory.GetProductsWithNoTags(productIds));
            if(listString.Count > 0)
            {
                // One offending product gives a single-sentence message; several give a heading
                // followed by the descriptions joined by newlines.
                throw new InvalidOperationException(listString.Count > 1 ?
                    "These products could not be added because they have no custom tag value" + "\n\n" + string.Join("\n- ", listString)
                    : listString.First() + " could not be added because it has no custom tag value");
            }

            var conflicts = repository.GetList<string>(SqlFactory.GetProductsWithDuplicateTagPairs(newBrandId, productIds)).ToList();
            if(conflicts.Count > 0)
            {
                throw new InvalidOperationException("These products have the same custom tag combination" + "\n\n- " + string.Join("\n- ", conflicts));
            }

            repository.Execute(SqlFactory.GetUpdateBrandScript(productIds, newBrandId));
            context.SetUniversalIds();
            foreach (var product in context.Products.Where(x => productIds.Contains(x.ProductId)))
            {
                Shared.SyncGenerator.Generate(
                context.Products.First(x => x.ProductId == product.ProductId)
                , SyncFunctions.Update);
            }
        }

        /// <summary>
        /// The removal script comes from SqlFactory; each affected product is then read back and
        /// synced as an update.
        /// </summary>
        public void RemoveProductsFromBrand(IEnumerable<int> productIds)
        {
            var context = Shared.DataContext;
            context.ExecuteCommand(SqlFactory.GetRemoveProductsFromBrandScript(productIds));
            context.SetUniversalIds();
            foreach (var product in context.Products.Where(x => productIds.Contains(x.ProductId)))
            {
                Shared.SyncGenerator.Generate(
                context.Products.First(x => x.ProductId == product.ProductId)
                , SyncFunctions.Update);
            }
        }

        /// <summary>
        /// For the SelectedProducts mode, the profile's Products come from vw_PriceProfileProducts,
        /// limited to products that have a row for this profile in PriceProfileProducts. Every
        /// other mode reads PriceProfileItems for the profile. First throws for an unknown profile.
        /// </summary>
        public PriceProfile GetPriceProfile(int profileId)
        {
            var context = Shared.DataContext;
            var profile = context.PriceProfiles.First(x => x.ProfileId == profileId);
            if (profile.ModeId == (int)ProductSelectMode.SelectedProducts)
            {
                profile.Products = context.ExecuteQuery<PriceProfileItem>(String.Format("SELECT * FROM vw_PriceProfileProducts WHERE (ProfileId = {0}) AND (ProductId IN (SELECT ProductId FROM PriceProfileProducts WHERE ProfileId = {1}))", profileId, profileId)).ToList();
            }
            else
            {
                profile.Products = context.PriceProfileItems.Where(x => x.ProfileId == profile.ProfileId).ToList();
            }
            return profile;
        }

        public IEnumerable<PriceProfileItem> GetPriceProfileProducts(int profileId)
        {
            // Unlike GetPriceProfile, this ignores the profile's mode and always reads
            // PriceProfileItems.
            return Shared.DataContext.PriceProfileItems.Where(x => x.ProfileId == profileId).ToList();
        }

        public IEnumerable<Product> GetNoneProfiledProducts(int profileId)
        {
            // A deferred query for products with no PriceProfileProducts row for this profile,
            // regardless of their Active flag.
            return Shared.DataContext.Products.Where(
                x => x.PriceProfileProducts.Select(o => o.ProfileId).Contains(profileId) == false)
                ;
        }

        public List<Location> GetLocations()
        {
            return Shared.DataContext.Locations.ToList();
        }

        public Location GetLocation(int id)
        {
            // The single-row getters below all use First, so an unknown id throws
            // InvalidOperationException instead of returning null.
            return Shared.DataContext.Locations.First(x => x.LocationId == id);
        }

        public Manufacturer GetManufacturer(int id)
        {
            return Shared.DataContext.Manufacturers.First(x => x.ManufacturerId == id);
        }

        public Department GetDepartment(int id)
        {
            return Shared.DataContext.Departments.First(x => x.DepartmentId == id);
        }

        public Category GetCategory(int id)
        {
            return Shared.DataContext.Categories.First(x => x.CategoryId == id);
        }

        /// <summary>
        /// Users with the BackOffice role see every store; others see only stores whose
        /// IsControlled flag is off. ToList runs inside the using block, so the list is loaded
        /// before the context is disposed.
        /// </summary>
        public List<Store> GetStores(User currentUser)
        {
            using (var context = Shared.DataContext)
            {
                return (currentUser.HasRole(Roles.BackOffice) ? context.Stores : context.Stores.Where(x => !x.IsControlled)).ToList();
            }
        }

        /// <summary>
        /// Locations are saved with no name check and no sync. An edit copies the description,
        /// store and location group.
        /// </summary>
        public void Save(Location model)
        {
            var context = Shared.DataContext;
            if (model.LocationId > 0)
            {
                var existing = context.Locations.First(x => x.LocationId == model.LocationId);
                existing.Description = model.Description;
                existing.StoreId = model.StoreId;
                existing.LocationGroupId = model.LocationGroupId;
            }
            else
            {
                context.Locations.InsertOnSubmit(model);
            }
            context.SubmitChanges();
        }

        /// <summary>
        /// Refused while any product is placed at the location.
        /// </summary>
        public void Delete(Location model)
        {
            var context = Shared.DataContext;
            if (context.ProductLocations.Count(x => x.LocationId == model.LocationId) > 0)
            {
                throw new InvalidOperationException("the selected location has some attached products, please move these products first");
            }
            context.ExecuteCommand("DELETE FROM Locations WHERE LocationId = " + model.LocationId);
        }

        /// <summary>
        /// Sets the markup and a new price, given as a SQL expression from model.GetPriceSql, on
        /// the products the selection mode picks. The same statement stamps the audit columns. A
        /// log row per affected product is inserted into the same batch, and one sync record
        /// describes the whole change.
        /// </summary>
        public void UpdateMarkup(GeneralMarkupModel model, int outletId, User user, PointOfSale pos)
        {
            var repository = Shared.GetGenericRepository();
            var builder = new StringBuilder("UPDATE Products SET UpdatedBy = '" + EscapeSql(user.Username) + "', UpdatedOn = GETDATE(), "
                + string.Format("Markup = {0}, Price = {1} ", model.Rate, model.GetPriceSql()));
            var condition = String.Empty;
            // Department mode reaches products through their categories; Category and Manufacturer
            // mode match directly. Any other mode leaves the condition empty, so the update and
            // the log cover every product. For example, Category mode with value 7 adds WHERE
            // (CategoryId = 7).
            switch (model.SelectionMode)
            {
                case ProductSelectMode.Department:
                    condition = string.Format("WHERE (CategoryId IN (SELECT CategoryId FROM Categories WHERE DepartmentId = {0})) ", model.SelectionModeValue);
                    break;
                case ProductSelectMode.Category:
                    condition = string.Format("WHERE (CategoryId = {0}) ", model.SelectionModeValue);
                    break;
                case ProductSelectMode.Manufacturer:
                    condition = string.Format("WHERE (ManufacturerId = {0}) ", model.SelectionModeValue);
                    break;
            }
            builder.Append(condition);
            builder.Append(";");

            builder.AppendLine();
            // The log runs before the price UPDATE, so CAST(Price) in the log text still holds
            // the old price.
            builder.Insert(0, "INSERT INTO Logs (TypeId, Description, ItemUId, StaffUId, OutletId, Date)" + Environment.NewLine
                + string.Format("SELECT 1, UPPER('GENERAL MOCKUP - THE RETAIL PRICE OF ' + Description + ' WAS CHANGED FROM ' + " +
                "CAST(Price AS varchar) + ' TO ' + CAST({0} AS varchar) + ' BY {1} ON {2}'), UniversalId, '{3}', {4}, GETDATE() FROM Products ",
                model.GetPriceSql(), user.Username.SQLSerialize(), pos.Description.SQLSerialize(), EscapeSql(user.GetUniversalId()), outletId)
                + condition + ";" + Environment.NewLine);

            repository.Execute(builder.ToString());
            Shared.SyncGenerator.Generate(model, user, pos);
        }

        /// <summary>
        /// The manufacturer with the lowest id survives. For example, ids 5, 2 and 9 keep 2, and 5
        /// and 9 are folded into it. An empty list makes First throw.
        /// </summary>
        public void Merge(List<Manufacturer> models)
        {
            Merge(models, models.OrderBy(x => x.ManufacturerId).First());
        }

        public void Merge(List<Manufacturer> models, Manufacturer model)
        {
            var context = Shared.DataContext;
            // The survivor is taken out of the list so the batch below never re-points or deletes
            // it.
            models = models.Where(x => x.ManufacturerId != model.ManufacturerId).ToList();
            // Products are re-pointed by universal id, with dbo.GetLocalManufacturerId mapping the
            // survivor's UniversalId to its local key. The merged manufacturers are then deleted
            // and the profile cleanup script is appended.
            var script = "UPDATE Products SET ManufacturerId = dbo.GetLocalManufacturerId('" + EscapeSql(model.UniversalId) + "') WHERE ManufacturerId IN " +
                "(SELECT ManufacturerId FROM Manufacturers WHERE UniversalId IN (" + string.Join(",", models.Select(x => "'" + EscapeSql(x.UniversalId) + "'")) + "))" + ";\n" +
                "DELETE FROM Manufacturers WHERE UniversalId IN (" + string.Join(",", models.Select(x => "'" + EscapeSql(x.UniversalId) + "'")) + ");\n" +
                     Shared.GetCleanUpProfilesScript();
            // The batch passes through WrapSqlTryBlock before it runs. The sync call gets the
            // unwrapped script together with the survivor and the merged manufacturers, and the
            // merged ids are passed on for stale profile clearing.
            context.ExecuteCommand(script.WrapSqlTryBlock());
            Shared.SyncGenerator.Generate(model, models, script);
            Shared.SyncGenerator.GenerateToClearStaleProfile(ProductSelectMode.Manufacturer, models.Select(x => x.ManufacturerId));
        }

        /// <summary>
        /// The department with the lowest id survives, as with manufacturers.
        /// </summary>
        public void Merge(List<Department> models)
        {
            Merge(models, models.OrderBy(x => x.DepartmentId).First());
        }

        public void Merge(List<Department> models, Department model)
        {
            var context = Shared.DataContext;
            models = models.Where(x => x.DepartmentId != model.DepartmentId).ToList();
            // Both services and categories are moved to the survivor before the merged departments
            // are deleted, so no service or category is left pointing at a removed department.
            var script = "UPDATE Services SET DepartmentId = dbo.GetLocalDepartmentId('" + EscapeSql(model.UniversalId) + "') WHERE DepartmentId IN " +
                "(SELECT DepartmentId FROM Departments WHERE UniversalId IN (" + string.Join(",", models.Select(x => "'" + EscapeSql(x.UniversalId) + "'")) + "))" + ";\n" +
                "UPDATE Categories SET DepartmentId = dbo.GetLocalDepartmentId('" + EscapeSql(model.UniversalId) + "') WHERE DepartmentId IN " +
                "(SELECT DepartmentId FROM Departments WHERE UniversalId IN (" + string.Join(",", models.Select(x => "'" + EscapeSql(x.UniversalId) + "'")) + "))" + ";\n" +
                "DELETE FROM Departments WHERE UniversalId IN (" + string.Join(",", models.Select(x => "'" + EscapeSql(x.UniversalId) + "'")) + ");\n" +
                     Shared.GetCleanUpProfilesScript();
            context.ExecuteCommand(script.WrapSqlTryBlock());
            Shared.SyncGenerator.Generate(model, models, script);
            Shared.SyncGenerator.GenerateToClearStaleProfile(ProductSelectMode.Department, models.Select(x => x.DepartmentId));

        }

        /// <summary>
        /// The category with the lowest id survives.
        /// </summary>
        public void Merge(List<Category> models)
        {
            Merge(models, models.OrderBy(x => x.CategoryId).First());
        }

        public void Merge(List<Category> models, Category model)
        {
            var context = Shared.DataContext;
            models = models.Where(x => x.CategoryId != model.CategoryId).ToList();
            // Products are moved to the surviving category, then the merged categories are deleted
            // and the profile cleanup script runs last in the same batch.
            var script = "UPDATE Products SET CategoryId = dbo.GetLocalCategoryId('" + EscapeSql(model.UniversalId) + "') WHERE CategoryId IN " +
                "(SELECT CategoryId FROM Categories WHERE UniversalId IN (" + string.Join(",", models.Select(x => "'" + EscapeSql(x.UniversalId) + "'")) + "))" + ";\n" +
                "DELETE FROM Categories WHERE UniversalId IN (" + string.Join(",", models.Where(x => x.CategoryId != model.CategoryId).Select(x => "'" + EscapeSql(x.UniversalId) + "'")) + ");\n" +
                     Shared.GetCleanUpProfilesScript();
            context.ExecuteCommand(script.WrapSqlTryBlock());
            Shared.SyncGenerator.Generate(model, models, script);
            Shared.SyncGenerator.GenerateToClearStaleProfile(ProductSelectMode.Category, models.Select(x => x.CategoryId));

        }

        /// <summary>
        /// Folds the listed products into model in one batch. Merge logs are written and history
        /// rows are re-pointed to the survivor. The merged products' dependent rows are deleted,
        /// then the products themselves. The survivor is dropped from the list first, so it is
        /// never touched.
        /// </summary>
        public void Merge(List<ProductView> models, ProductView model, User user, int outletId)
        {
            models = models.Where(x => x.ProductId != model.ProductId).ToList();
            // Quoted, comma-separated universal ids of the products being merged away; every
            // statement in the batch filters on this list.
            var productUIds = string.Join(",", models.Select(x => "'" + EscapeSql(x.UniversalId) + "'"));
            // The merge log is inserted first, while the old descriptions still exist. Those log
            // rows carry the old products' UniversalId, so the later Logs update moves them onto
            // the survivor too. Stock, balance, production and refund rows are re-pointed before
            // the dependent deletes run. StockItemCounts is cleared before StockCountItems because
            // its filter reads StockCountItems, and Products is deleted last.
            var script =
                "\tINSERT INTO Logs (Description, Date, StaffUId, ItemUId, OutletId, TypeId)\n\t" +
                "SELECT (Description + ' was merged into " + (model.Description ?? string.Empty).Replace("'", "''") +
                "') AS Description, GETDATE(), " +
                   string.Format("'{0}', UniversalId, {1}, {2} AS Type ", EscapeSql(user.GetUniversalId()), outletId, (int)LogTypes.ProductMerge) +
                        "FROM Products WHERE (UniversalId IN (" + productUIds + "));\n\n\t" +

            "UPDATE Stocks SET ProductId = dbo.GetLocalProductId('" + EscapeSql(model.UniversalId) + "') WHERE ProductId IN " +
                "(SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "UPDATE StockBalances SET ProductId = dbo.GetLocalProductId('" + EscapeSql(model.UniversalId) + "') WHERE ProductId IN " +
                "(SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "UPDATE ProductionStocks SET ProductId = dbo.GetLocalProductId('" + EscapeSql(model.UniversalId) + "') WHERE ProductId IN " +
                "(SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "UPDATE RefundItems SET ProductId = dbo.GetLocalProductId('" + EscapeSql(model.UniversalId) + "') WHERE ProductId IN " +
                "(SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "UPDATE Logs SET ItemUId = '" + EscapeSql(model.UniversalId) + "' WHERE ItemUId IN (" + productUIds + ");" +
            "\n\t" +
            "DELETE FROM OutletStocks WHERE ProductId IN (" + productUIds + ");" + "\n\t" +
            "DELETE FROM ProductFormulaMaterials WHERE MaterialId IN " +
                "(SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM ProductFormulaMaterials WHERE FormulaId IN " +
                "(SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM OrderItems WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM InvoiceItems WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM PriceGroupItems WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM PriceProfileProducts WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM Prices WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM WholeSales WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM ProductLocations WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM ServiceProducts WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM StoreProducts WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM SupplierProducts WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM StoreRequests WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM StockItemCounts WHERE (ItemId IN (SELECT Id FROM StockCountItems WHERE (ProductId IN " +
                "(SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + ")))));\n\t" +
            "DELETE FROM StockCountItems WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM ProductTags WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM ProductFormulas WHERE Id IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM RoomConsumables WHERE ProductId IN (SELECT ProductId FROM Products WHERE UniversalId IN (" + productUIds + "));\n\t" +
            "DELETE FROM Products WHERE UniversalId IN (" + productUIds + ");";
            // Runs through the generic repository inside WrapSqlTryBlock, and the unwrapped script
            // goes to the sync call with the survivor and the removed products.
            Shared.GetGenericRepository().Execute(script.WrapSqlTryBlock());
            Shared.SyncGenerator.Generate(model, models, script);
        }
        /// <summary>
        /// The service with the lowest id survives.
        /// </summary>
        public void Merge(List<Service> models)
        {
            Merge(models, models.OrderBy(x => x.ServiceId).First());
        }

        public void Merge(List<Service> models, Service model)
        {
            var context = Shared.DataContext;
            models = models.Where(x => x.ServiceId != model.ServiceId).ToList();
            var serviceUIds = string.Join(",", models.Select(x => "'" + EscapeSql(x.UniversalId) + "'"));
            // Journal entries move to the survivor, and lab tests keyed by the merged service ids
            // are deleted. Product links already on the survivor are deleted from the merged
            // services before the rest are re-pointed, so the survivor ends with one link per
            // product. The merged services are deleted last.
            var script = "UPDATE JournalServices SET ServiceId = dbo.GetLocalServiceId('" + EscapeSql(model.UniversalId) + "') WHERE ServiceId IN " +
                "(SELECT ServiceId FROM Services WHERE UniversalId IN (" + serviceUIds + ")); \n" +
                "DELETE FROM LabTests WHERE Id IN (SELECT ServiceId FROM Services WHERE UniversalId IN (" + serviceUIds + ")); \n" +
                "DELETE FROM ServiceProducts WHERE ServiceId IN (SELECT ServiceId FROM Services WHERE UniversalId IN " +
                    "(" + serviceUIds + ")) AND (ProductId IN " +
                    "(SELECT ProductId FROM ServiceProducts WHERE (ServiceId = dbo.GetLocalServiceId('" + EscapeSql(model.UniversalId) + "')))); \n" +
                "UPDATE ServiceProducts SET ServiceId = dbo.GetLocalServiceId('" + EscapeSql(model.UniversalId) + "') WHERE ServiceId IN " +
                "(SELECT ServiceId FROM Services WHERE UniversalId IN (" + serviceUIds + ")); \n" +
                "DELETE FROM Services WHERE UniversalId IN (" + serviceUIds + ");";
            context.ExecuteCommand(script.WrapSqlTryBlock());
            Shared.SyncGenerator.Generate(model, models, script);
        }

        public List<StoreProduct> GetStoreProducts(int productId)
        {
            // Every store setting for the product, one row per store the product is set up for.
            return Shared.DataContext.StoreProducts.Where(x => x.ProductId == productId).ToList();
        }

        /// <summary>
        /// Edit copies the transfer factor, reorder quantity and shelf capacity. Insert is refused
        /// when the product already has a setting for that store, so each product and store pair
        /// has at most one row.
        /// </summary>
        public void Save(StoreProduct model)
        {
            var context = Shared.DataContext;
            if (model.Id > 0)
            {
                var existing = context.StoreProducts.First(x => x.Id == model.Id);
                existing.TransferFactor = model.TransferFactor;
                existing.ReorderQuantity = model.ReorderQuantity;
                existing.ShelfCapacity = model.ShelfCapacity;
            }
            else
            {
                if (context.StoreProducts.Count(x => x.ProductId == model.ProductId && x.StoreId == model.StoreId) > 0)
                {
                    throw new InvalidOperationException("a similar store settings exists for the selected product");
                }
                context.StoreProducts.InsertOnSubmit(model);
            }
            context.SubmitChanges();
        }

        public void Delete(StoreProduct model)
        {
            Shared.DataContext.ExecuteCommand("DELETE FROM StoreProducts WHERE Id = " + model.Id);
        }

        public List<ProductFormulaView> GetProductFormulas()
        {
            return Shared.DataContext.ProductFormulaViews.ToList();
        }

        /// <summary>
        /// Inserts every formula in one submit with no existence check, so an id already in
        /// ProductFormulas makes SubmitChanges fail.
        /// </summary>
        public void Save(IEnumerable<ProductFormula> models)
        {
            var context = Shared.DataContext;
            context.ProductFormulas.InsertAllOnSubmit(models);
            context.SubmitChanges();
        }

        public ProductFormula GetProductFormula(int id)
        {
            return Shared.DataContext.ProductFormulas.First(x => x.Id == id);
        }

        /// <summary>
        /// Products flagged Produce that have no formula yet, found by comparing ProductId with
        /// formula ids.
        /// </summary>
        public IEnumerable<ProductView> GetNoneFormulas()
        {
            return Shared.GetGenericRepository().GetList<ProductView>(
                "SELECT * FROM vw_Products WHERE Produce = 1 AND ProductId NOT IN (SELECT Id FROM ProductFormulas) ");
        }

        public void DeleteFormula(int id)
        {
            // Same two deletes as ClearFormularItems, materials first, separated by a newline
            // instead of a semicolon.
            Shared.DataContext.ExecuteCommand(string.Format("DELETE FROM ProductFormulaMaterials WHERE (FormulaId = {0})\n", id) +
                 string.Format("DELETE FROM ProductFormulas WHERE (Id = {0}) ", id));
        }

        public List<ProductView> GetOutletProducts()
        {
            // OutletItems stores product ids in its Id column, marked by TypeId for products, so
            // the join picks the products listed for the outlet.
            return Shared.GetGenericRepository().GetList<ProductView>(
                string.Format("SELECT vw_Products.* FROM vw_Products INNER JOIN OutletItems ON vw_Products.ProductId = OutletItems.Id WHERE TypeId = {0}", (int)SalesItemType.Product));
        }

        public List<ProductView> GetNoneOutletProducts()
        {
            // The complement of GetOutletProducts: views of products with no OutletItems row of
            // the product type.
            return Shared.GetGenericRepository().GetList<ProductView>(
                 string.Format("SELECT * FROM vw_Products WHERE ProductId NOT IN (SELECT Id FROM OutletItems WHERE TypeId = {0})", (int)SalesItemType.Product));
        }

        public void AddOutletItems(SalesItemType type, params int[] ids)
        {
            // One INSERT per id, joined by newlines into a single command; for example, ids 4 and
            // 5 with the product type give two inserts.
            Shared.DataContext.ExecuteCommand(string.Join("\n", ids.Select(x => string.Format("INSERT INTO OutletItems (Id, TypeId) VALUES ({0}, {1});", x, (int)type))));
        }

        public void RemoveOutletItems(SalesItemType type, params int[] ids)
        {
            Shared.DataContext.ExecuteCommand(string.Format("DELETE FROM OutletItems WHERE TypeId = {0} AND Id IN ({1})", (int)SalesItemType.Product, string.Join(",", ids)));
        }

        public List<PriceLogView> GetPriceLogViews(int productId, int count)
        {
            // Newest entries first, at most count of them; a count of zero gives an empty list.
            return Shared.DataContext.PriceLogViews.Where(x => x.ProductId == productId).OrderByDescending(x => x.Date).Take(count).ToList();
        }

        public List<ProductLogView> GetProductLogs(int productId, int count)
        {
            // The count is handed to SqlFactory.GetSelectQuery for vw_ProductLogs, and the product
            // filter and the newest-first order are appended to the query it returns.
            return Shared.GetGenericRepository().GetList<ProductLogView>(string.Format("{0} WHERE ProductId = {1} ORDER BY Date DESC",
                SqlFactory.GetSelectQuery("vw_ProductLogs", count), productId));
        }

        public bool HasMultipleOutlets()
        {
            // True only when more than one outlet row exists.
            return Shared.DataContext.Outlets.Count() > 1;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal; for example,
        /// it's becomes it''s. Null gives an empty string, and any other object is converted with
        /// ToString first.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
    }
}
