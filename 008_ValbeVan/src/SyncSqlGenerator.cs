/*
 * Turns local entity changes into T-SQL text and queues it as BatchQuery rows in the local data
 * context, for replay on other databases. A row with OutletId 0 carries a statement for the shared
 * cloud database, keyed by universal ids. A row with another OutletId carries a statement for that
 * outlet's database, which finds records through its own UniversalId column. Most Generate
 * overloads share one pattern: return when sync is off, make sure universal ids exist, drop older
 * pending rows for the same object through ClearSimilarQuery, build insert and update text
 * (usually joined by WrapCreateOrUpdateSql), then queue and submit. Deletes go through the
 * GenerateForDelete overloads into GenerateForStatements, which fans the local statement out to
 * each other outlet. The config and outlet lists are read once in the constructor, so one instance
 * reflects the state at the time it was built.
 */
using Dapper;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Management;
using System.Text;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Common.Extensions;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan
{
    /// <summary>
    /// SYNC TABLES:
    ///         ACCOUNTS = 21
    ///ACCOUNT ITEMS = 32
    ///      BRANDS = 1
    ///CATEGORIES = 3
    /// DEPARTMENTS = 2
    /// DESIGNATIONS = 6
    /// MANUFACTURERS = 0
    /// PRODUCTS = 4
    /// PRICES = 26
    /// QUALIFICATION = 5
    /// SERVICE = 24
    /// STORES = 33
    /// WHOLESALE = 31
    /// CUSTOMTAGS = 36
    /// CUSTOMTAGITEMS = 37
    /// TRANSACTORS = 7
    /// CUSTOMERS = 8
    /// INFRACTIONS = 40
    /// PATIENTS = 9
    /// SUPPLIERS = 11
    /// STAFFS = 12
    /// USERS = 14
    /// </summary>
    public class SyncSqlGenerator
    {
        /// <summary>
        /// Context that receives every queued BatchQuery row and whose SubmitChanges persists them;
        /// it is also read for lookups such as departments, products, staff and price profiles.
        /// </summary>
        readonly StoreDataContext _db;
        /// <summary>
        /// Only read in GetTransferSQL, to fetch the expiry date that is copied into a transfer
        /// script.
        /// </summary>
        readonly IGenericRepository _repo;
        /// <summary>
        /// First AppConfigs row, read once. Its OutletId is the prefix of every universal id built
        /// here and decides which outlet counts as this one; SyncMode and
        /// EnableWebRefundAuthorization gate what gets queued.
        /// </summary>
        readonly AppConfig _config;
        /// <summary>
        /// Always new up one instance of this class per sql batch to cloud web.
        /// This is because this class marks universalids for tables especific to it's execution. 
        /// For instance if you generate for stock and stock return. It only marks for stock return.
        /// </summary>
        public SyncSqlGenerator(StoreDataContext dbcontext, IGenericRepository genericRepository)
        {
            _db = dbcontext;
            _repo = genericRepository;
            // First() throws on an empty AppConfigs table, so the generator cannot be built before
            // configuration exists.
            _config = _db.AppConfigs.First();
            // Snapshot of all outlets; outlets added after construction receive no fan-out rows
            // from this instance.
            _allOutlets = _db.Outlets.ToList();
            // Every outlet except the configured one; this list is the target set for all
            // per-outlet rows queued by this class.
            _outlets = _allOutlets.Where(x => x.OutletId != _config.OutletId).ToList();
            // When SyncMode is None, most generators return before queuing anything and the string
            // builders return an empty string.
            this._sync = _config.SyncMode != (int)SyncModes.None;

            // Called once here and again by generators whose entity still has an empty
            // UniversalId, so the id is in place before it is embedded in SQL text.
            _db.SetUniversalIds();
        }

        #region Universal Ids
        /// <summary>
        /// All outlet table records must set universal ids
        /// </summary>
        public static string GetUniversalId(int id, int? outletId)
        {
            // Builds the id as "outlet-local", e.g. outlet 3 and local id 45 give "3-45". Insert
            // statements use this value, while existence checks and updates use the entity's
            // stored UniversalId, so the two are expected to agree. A null outlet throws instead
            // of producing an id without a prefix.
            if(outletId != null) 
                return string.Format("{0}-{1}", outletId, id);
            else
                throw new InvalidOperationException("Outlet not set, Please set outlet information.");
        }
        #endregion



        #region Obsolete System Export Switch
        /// <summary>
        /// Export of all tables is disabled; calling this always throws.
        /// </summary>
        public void Export(bool saveToFile = false, string filename = "")
        {
            throw new NotImplementedException("Export method is now disabled.");
        }
        #endregion
        #region PRICE PROFILES
        /// <summary>
        /// Gets the corresponding universal id of either department, category or manufacture.
        /// This is used in getting the Id from a price profile correspondingness.
        /// </summary>
        string GetCorrespondingUId(ProductSelectMode mode, int correspondingId)
        {
            // Any exception is swallowed, including First finding no row, so a missing department,
            // category or manufacturer yields an empty string that is then written into the
            // profile's CorrespondingId.
            try
            {
                // The mode comes from the profile's ModeId cast to ProductSelectMode; a mode not
                // listed below returns an empty string as well.
                switch (mode)
                {
                    case ProductSelectMode.Department:
                        return _db.Departments.First(x => x.DepartmentId == correspondingId).UniversalId;
                    case ProductSelectMode.Category:
                        return _db.Categories.First(x => x.CategoryId == correspondingId).UniversalId;
                    case ProductSelectMode.Manufacturer:
                        return _db.Manufacturers.First(x => x.ManufacturerId == correspondingId).UniversalId;
                    default:
                        return "";
                }
            }
            catch
            {
                return "";
            }
        }
        #endregion


        #region Sync Options
        /// <summary>
        /// Queues the cloud upsert or delete for one account. This method shows the pattern most
        /// single-entity overloads below follow.
        /// </summary>
        public void Generate(Account x, SyncFunctions fn)
        {
            // With sync off nothing is queued or submitted, and the pending-row cleanup below is
            // skipped too.
            if (!_sync) return;
            // Refreshes universal ids when this account has none yet; the value is read again
            // below after the refresh.
            if (string.IsNullOrEmpty(x.UniversalId)) _db.SetUniversalIds();
            var syncobject = SyncObject.Accounts;
            // Deletes exit before ClearSimilarQuery, so any pending insert or update rows for this
            // account stay queued ahead of the delete.
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(x.UniversalId, "Accounts", syncobject);
                return;
            }
            // Removes pending cloud rows with the same type, object id and function, so saving the
            // same account twice with Update leaves just the newest update queued; rows for other
            // functions are kept.
            ClearSimilarQuery(fn, syncobject, x.AccountId, 0);
            // INSERT
            var insert = $@"INSERT INTO Accounts (Description, NominalId, TypeId, Id) VALUES ('{Utils.SQLSerialize(x.Description)}', {x.NominalId}, {x.TypeId}, '{GetUniversalId(x.AccountId, _config.OutletId)}');";
            // UPDATE
            var update = $@"UPDATE Accounts SET Description = '{Utils.SQLSerialize(x.Description)}', NominalId = {x.NominalId}, TypeId = {x.TypeId} WHERE (Id = '{x.UniversalId}');";
            // The choice between insert and update is made when the script runs on the target, by
            // testing whether the Id exists, so the SQL is the same whether fn is Insert or
            // Update; fn only goes into FunctionId.
            var sql = WrapCreateOrUpdateSql(x.UniversalId, "Accounts", insert, update);
            // OutletId 0 marks this row for the cloud; ObjectId and FunctionId are the key
            // ClearSimilarQuery matches on later.
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = x.AccountId, FunctionId = (int)fn, Query = sql });
            // Each call submits right away, so every Generate call is persisted on its own rather
            // than held for a larger unit of work.
            _db.SubmitChanges();
        }
        /// <summary>
        /// The update only rewrites Description; a changed TypeId reaches the cloud only when the
        /// row is first inserted.
        /// </summary>
        public void Generate(AccountItem item, SyncFunctions fn)
        {
            if (!_sync) return;
            if (string.IsNullOrEmpty(item.UniversalId)) _db.SetUniversalIds();
            var syncobject = SyncObject.AccountItems;
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(item.UniversalId, "AccountItems", syncobject);
                return;
            }
            ClearSimilarQuery(fn, syncobject, item.ItemId, 0);
            // INSERT
            var insert = $@"INSERT INTO AccountItems (Description, TypeId, Id) VALUES ('{Utils.SQLSerialize(item.Description)}', {item.TypeId}, '{GetUniversalId(item.ItemId, _config.OutletId)}');";
            // UPDATE
            var update = $@"UPDATE AccountItems SET Description = '{Utils.SQLSerialize(item.Description)}' WHERE (Id = '{item.UniversalId}');";
            var sql = WrapCreateOrUpdateSql(item.UniversalId, "AccountItems", insert, update);
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = item.ItemId, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Same pattern as accounts, with an optimistic check on the update: it only applies when
        /// the cloud UpdatedOn is not later than the local one. For example, a cloud value of 10:05
        /// and a local value of 10:00 update no row.
        /// </summary>
        public void Generate(Manufacturer manufacturer, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Manufacturers;
            if (string.IsNullOrEmpty(manufacturer.UniversalId)) _db.SetUniversalIds();
            if(fn == SyncFunctions.Delete)
            {
                GenerateForDelete(manufacturer.UniversalId, "Manufacturers", syncobject);
                return;
            }
            ClearSimilarQuery(fn, syncobject, manufacturer.ManufacturerId, 0);
            var sql = WrapCreateOrUpdateSql(manufacturer.UniversalId, "Manufacturers", $@"INSERT INTO Manufacturers (Name, UpdatedBy, UpdatedOn, Id) VALUES ('{Utils.SQLSerialize(manufacturer.Name)}', '{Utils.SQLSerialize(manufacturer.UpdatedBy)}', GETDATE(), '{GetUniversalId(manufacturer.ManufacturerId, _config.OutletId)}');", $@"UPDATE Manufacturers SET Name = '{Utils.SQLSerialize(manufacturer.Name)}', UpdatedBy = '{Utils.SQLSerialize(manufacturer.UpdatedBy)}', UpdatedOn = GETDATE() WHERE (Id = '{manufacturer.UniversalId}') AND (UpdatedOn <= '{Utils.SQLSerialize(manufacturer.UpdatedOn)}');");
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = manufacturer.ManufacturerId, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Taxable goes through SQLSerialize without surrounding quotes, so that helper's output
        /// for a bool is placed in the statement as is; Margin is written with the number's default
        /// ToString.
        /// </summary>
        public void Generate(Department department, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Departments;
            if (string.IsNullOrEmpty(department.UniversalId)) _db.SetUniversalIds();
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(department.UniversalId, "Departments", syncobject);
                return;
            }
            ClearSimilarQuery(fn, syncobject, department.DepartmentId, 0);
            // INSERT
            var insert = $@"INSERT INTO Departments (Description, Taxable, Margin, Id) VALUES ('{Utils.SQLSerialize(department.Description)}', {Utils.SQLSerialize(department.Taxable)}, {department.Margin}, '{GetUniversalId(department.DepartmentId,_config.OutletId)}');";
            // UPDATE
            var update = $@"UPDATE Departments SET Description = '{Utils.SQLSerialize(department.Description)}', Taxable = {Utils.SQLSerialize(department.Taxable)}, Margin = {department.Margin} WHERE (Id = '{department.UniversalId}');";
            var sql = WrapCreateOrUpdateSql(department.UniversalId, "Departments", insert, update);
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = department.DepartmentId, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// The Department navigation must be loaded, because DepartmentId is written as the
        /// department's universal id rather than the local integer.
        /// </summary>
        public void Generate(Category category, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Categories;
            if (string.IsNullOrEmpty(category.UniversalId)) _db.SetUniversalIds();
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(category.UniversalId, "Categories", syncobject);
                return;
            }
            ClearSimilarQuery(fn, syncobject, category.CategoryId, 0);
            // INSERT
            var insert = $@"INSERT INTO Categories (Description, DepartmentId, Margin, Id) VALUES ('{Utils.SQLSerialize(category.Description)}', '{category.Department.UniversalId}', {category.Margin}, '{GetUniversalId(category.CategoryId,_config.OutletId)}');";
            // UPDATE
            var update = $@"UPDATE Categories SET Description = '{Utils.SQLSerialize(category.Description)}', DepartmentId = '{category.Department.UniversalId}', Margin = {category.Margin} WHERE (Id = '{category.UniversalId}');";
            var sql = WrapCreateOrUpdateSql(category.UniversalId, "Categories", insert, update);
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)SyncObject.Categories, ObjectId = category.CategoryId, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Builds a script rather than a plain upsert, because the brand's product links are
        /// rebuilt from the local Products collection.
        /// </summary>
        public void Generate(Brand brand, SyncFunctions fn)
        {
            if (!_sync) return;
            if (string.IsNullOrEmpty(brand.UniversalId)) _db.SetUniversalIds();
            var syncobject = SyncObject.Brands;
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(brand.UniversalId, "Brands", syncobject);
                return;
            }
            // Delete exits before this line, so only insert and update rows are de-duplicated.
            ClearSimilarQuery(fn, syncobject, brand.Id, 0);
            // Three parts are appended in order: clear BrandId on products now linked to this
            // brand, upsert the brand, then link the locally listed products again.
            var sb = new StringBuilder();

            //KNOWN LIMITATON: THIS WILL NOT HANDLE DELETE IF A DELETE COMES BEFORE AN INSERT. THEN IT WILL CHANGE PRODUCTS BRANDID TO NULL IF THE BRAND DOES NOT EXIST.
            sb.AppendLine($@"UPDATE Products SET BrandId = NULL WHERE BrandId = '{brand.UniversalId}' 
            IF NOT EXISTS(SELECT * FROM Brands WHERE Id = '{brand.UniversalId}') BEGIN
                INSERT INTO Brands (Id, Code, Description, ManufacturerId, CategoryId, UpdatedBy, UpdatedOn) 
                VALUES (
                    '{brand.UniversalId}', '{Utils.SQLSerialize(brand.Code)}', '{Utils.SQLSerialize(brand.Description)}', 
                    '{brand.Manufacturer.UniversalId}', '{brand.Category.UniversalId}', '{Utils.SQLSerialize(brand.UpdatedBy)}', '{Utils.SQLSerialize(brand.UpdatedOn)}'
                );
            END
            ELSE BEGIN
	            UPDATE Brands SET Code = '{Utils.SQLSerialize(brand.Code)}', Description = '{Utils.SQLSerialize(brand.Description)}', 
                ManufacturerId = '{brand.Manufacturer.UniversalId}', CategoryId = '{brand.Category.UniversalId}', 
                UpdatedBy = '{Utils.SQLSerialize(brand.UpdatedBy)}', UpdatedOn = GETDATE() 
                WHERE (Id = '{brand.UniversalId}') AND (UpdatedOn <= '{Utils.SQLSerialize(brand.UpdatedOn)}');
            END");
            // With no local products the first statement still clears BrandId, so every cloud
            // product that pointed at this brand ends up with NULL.
            if (brand.Products.Any())
            {
                // Builds a quoted id list, e.g. products with ids "3-7" and "3-9" give IN
                // ('3-7','3-9').
                sb.AppendLine($"UPDATE Products SET BrandId = '{brand.UniversalId}' WHERE Id IN ({string.Join(",", brand.Products.Select(x => "'" + x.UniversalId + "'"))})");
            }
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = brand.Id, FunctionId = (int)fn, Query = sb.ToString() });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Unlike most overloads there is no early return for Delete; the delete branch below
        /// builds its own text, and ClearSimilarQuery runs for every fn.
        /// </summary>
        public void Generate(Product product, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Products;
            if (string.IsNullOrEmpty(product.UniversalId)) _db.SetUniversalIds();
            // Runs for Delete too, so pending delete rows for the same product are replaced by
            // this one.
            ClearSimilarQuery(fn, syncobject, product.ProductId, 0);
            // Mirrors the local tag set by deleting every cloud tag of the product and inserting
            // one row per local tag; a product with no tags produces only the DELETE.
            var tagsSql = $"DELETE FROM ProductTags WHERE ProductId = '{product.UniversalId}';\n" + string.Join("\n", product.ProductTags.Select(x => $"INSERT INTO ProductTags (ProductId, TagItemId) VALUES ('{product.UniversalId}', '{x.CustomTagItem.UniversalId}')"));
            
            var sql = string.Empty;
            // The formula stays the SQL literal NULL unless a formula with at least one material
            // exists. The helper's output is inserted without quotes, so it has to be a complete
            // SQL expression on its own.
            string formularSql = "NULL";
            if(product.ProductFormula != null && product.ProductFormula.ProductFormulaMaterials.Any())
            {
                formularSql = Utils.SerializeProductFormular(new ProductFormularModel(product.ProductFormula.Quantity, product.ProductFormula.ProductFormulaMaterials.Select(x => new ProductFormularItem(x.Product.UniversalId, x.Quantity))));
            }
            // Tags are removed before the product row, and tagsSql is emptied so the text appended
            // at the end does not insert the tags again.
            if (fn == SyncFunctions.Delete)
            {
                sql = $"DELETE FROM ProductTags WHERE ProductId = '{product.UniversalId}';\n" +
                    "DELETE FROM Products WHERE (Id = '" + product.UniversalId + "');";
                tagsSql = string.Empty;
            }
            else
            {
                // The insert takes its Id from GetUniversalId, while the update uses the stored
                // UniversalId and only applies when the cloud UpdatedOn is not later than the
                // local one. BrandId becomes NULL when the product has no brand.
                sql = WrapCreateOrUpdateSql(product.UniversalId, "Products", $@"INSERT INTO Products (ManufacturerId, Code, Description, Price, CategoryId, Active, UpdatedBy, UpdatedOn, GenericName, Cost, Id, Unit, AllowFractions, Taxable, Watched, Online, RawMaterial, Produce, RecurringQty, Markup, ValbeVanId, ValbeVanNum, ValbeVanDen, BrandId, Formular) VALUES ('{product.Manufacturer.UniversalId}', '{Utils.SQLSerialize(product.Code)}', " +
                $"'{Utils.SQLSerialize(product.Description)}', {product.Price}, '{product.Category.UniversalId}', " + Utils.SQLSerialize(product.Active) + $", '{Utils.SQLSerialize(product.UpdatedBy)}', GETDATE(), " +
                $"'{Utils.SQLSerialize(product.GenericName)}', {product.Cost}, " + $"'{GetUniversalId(product.ProductId, _config.OutletId)}', '{Utils.SQLSerialize(product.Unit)}', " + Utils.SQLSerialize(product.AllowFractions) +
                $", " + Utils.SQLSerialize(product.Taxable) + $", " + Utils.SQLSerialize(product.Watched) + ", " + Utils.SQLSerialize(product.Online) +
                $", " + $"{Utils.SQLSerialize(product.RawMaterial)}, {Utils.SQLSerialize(product.Produce)}, {product.RecurringQty}, " + $"{product.Markup}, {product.ValbeVanId}, {product.ValbeVanNum}, {product.ValbeVanDen}, " + (product.Brand == null ? "NULL" : $"'{product.Brand.UniversalId}'") +
                $", {formularSql});",
                $@"UPDATE Products SET ManufacturerId = '{product.Manufacturer.UniversalId}', Code = '{Utils.SQLSerialize(product.Code)}'," +
                $" Description = '{Utils.SQLSerialize(product.Description)}', Price = {product.Price}, CategoryId = '{product.Category.UniversalId}'," +
                " Active = " + Utils.SQLSerialize(product.Active) + ", UpdatedBy = '" + Utils.SQLSerialize(product.UpdatedBy) + "', UpdatedOn = GETDATE()," +
                $" GenericName = '{Utils.SQLSerialize(product.GenericName)}', Cost = {product.Cost}, Unit = '{Utils.SQLSerialize(product.Unit)}'," +
                " AllowFractions = " + Utils.SQLSerialize(product.AllowFractions) + ", Taxable = " + Utils.SQLSerialize(product.Taxable) + ", Watched = " + Utils.SQLSerialize(product.Watched) + ", Online = " + Utils.SQLSerialize(product.Online) + ", RawMaterial = " + Utils.SQLSerialize(product.RawMaterial) + ", Produce = " + Utils.SQLSerialize(product.Produce) + "," +
                $" RecurringQty = {product.RecurringQty}, Markup = {product.Markup}, ValbeVanId = {product.ValbeVanId}," +
                $" ValbeVanNum = {product.ValbeVanNum}, ValbeVanDen = {product.ValbeVanDen}," +
                $" BrandId = " + (product.Brand == null ? "NULL" : $"'{product.Brand.UniversalId}'") +
                $", Formular = {formularSql} WHERE (Id = '{product.UniversalId}') AND (UpdatedOn <= '{Utils.SQLSerialize(product.UpdatedOn)}');");
            }
            // Tag statements follow the product upsert, so the tag rows are inserted after the
            // product row already exists on the target.
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = product.ProductId, FunctionId = (int)fn, Query = sql + '\n' + tagsSql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Only the OutletPrices plus Update combination does anything; for any other pair nothing
        /// is queued and nothing is submitted.
        /// </summary>
        public void Generate(Product product, SyncObject syncObject, SyncFunctions fn, bool createNotification, List<Log> logs)
        {
            if (!_sync) return;
            StringBuilder sql = new StringBuilder();
            if (syncObject == SyncObject.OutletPrices && fn == SyncFunctions.Update)
            {
                // Unlike Generate(Product, fn), this price update has no UpdatedOn condition, so
                // it overwrites Cost, Markup and Price on the cloud unconditionally.
                sql.Append($@"UPDATE Products SET Cost = {product.Cost}, Markup = {product.Markup}, Price = {product.Price}, " +
                    $@"UpdatedOn = GETDATE() WHERE Id = '{product.UniversalId}';" + "\n");
                if (createNotification)
                {
                    // The cloud statement is empty, so only other outlets get the LastPriceDates
                    // refresh. The helper submits at once, before the price row below is even
                    // queued.
                    GenerateForDelete(syncObject, "", $@"DELETE FROM LastPriceDates WHERE Id = '{product.UniversalId}';" + "\n" +
                        $@"INSERT INTO LastPriceDates (Id, Date) VALUES ('{product.UniversalId}', GETDATE())");
                }
                // Each price tier, wholesale item and price profile entry gets its own UPDATE in
                // the same batch text; null or empty collections add nothing.
                if (product.Prices != null && product.Prices.Any())
                {
                    sql.Append(string.Join("", product.Prices.Select(x => $"UPDATE Prices SET Value = {x.Value}, UpdatedOn = GETDATE() " + "WHERE Id = '" + x.UniversalId + "';\n").ToArray()));
                }
                if (product.WholeSales != null && product.WholeSales.Any())
                {
                    sql.Append(string.Join("", product.WholeSales.Select(x => $"UPDATE WholesaleItems SET Price = {x.Price}, UpdatedOn = GETDATE() " + "WHERE Id = '" + x.UniversalId + "';\n").ToArray()));
                }
                if (product.PriceProfileProducts != null && product.PriceProfileProducts.Any())
                {
                    // Price profile rows have no single id, so they are matched on the profile and
                    // product universal ids together.
                    sql.Append(string.Join("", product.PriceProfileProducts.Select(x => $"UPDATE PriceProfileProducts SET PreferredPrice = {x.PreferredPrice}, " + "UpdatedBy = '" + Utils.SQLSerialize(x.UpdatedBy) + "', UpdatedOn = GETDATE() WHERE (ProfileId = '" + x.PriceProfile.UniversalId + "') AND (ProductId = '" + x.Product.UniversalId + "');\n").ToArray()));
                }
                _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncObject, ObjectId = product.ProductId, FunctionId = (int)fn, Query = sql.ToString() });
                // The logs list is required: a null list would throw here, while an empty one
                // skips log propagation.
                if (logs.Count > 0)
                {
                    // One INSERT per log entry; the statements are joined with newlines into a
                    // single local statement for the other outlets.
                    var logsql = logs.Select(x => $"INSERT INTO Logs (Description, Date, StaffUId, ItemUId, OutletId, TypeId) \n" +
                        $"VALUES ('{Utils.SQLSerialize(x.Description)}', '{Utils.SQLSerialize(x.Date)}', '{x.StaffUId}', '{x.ItemUId}', {x.OutletId}, {x.TypeId})");
                    // The cloud part is empty, so log inserts go only to the other outlets; this
                    // call also submits, and the SubmitChanges below saves whatever is still
                    // pending.
                    GenerateForStatements(SyncObject.Log, string.Empty, string.Join("\n", logsql), false);
                }
                _db.SubmitChanges();
            }
        }
        /// <summary>
        /// Applies one markup rate to a group of products on the cloud, then queues price-date
        /// refreshes and change logs for the other outlets, all saved by a single submit at the
        /// end.
        /// </summary>
        public void Generate(GeneralMarkupModel model, User user, PointOfSale pos)
        {
            if (!_sync) return;
            var syncobject = SyncObject.OutletPrices;
            // model.GetPriceSql() supplies the new price as a SQL expression, so the price is
            // computed on the target from each row's own columns.
            var priceSql = new StringBuilder($"UPDATE Products SET UpdatedBy = '{Utils.SQLSerialize(user.Username)}', UpdatedOn = GETDATE(), Markup = {model.Rate}, Price = {model.GetPriceSql()} ");
            string tableWhere = string.Empty;
            string viewWhere = string.Empty;
            // tableWhere filters the Products table by its stored ids, and viewWhere filters
            // vw_Products by its ...UId columns. A mode not handled here leaves both empty, so the
            // change applies to every product.
            switch (model.SelectionMode)
            {
                case ProductSelectMode.Department:
                    // Department mode goes through a subquery, because products reference a
                    // category and the category references the department.
                    tableWhere = $@"WHERE (CategoryId IN (SELECT Id FROM Categories WHERE DepartmentId = '{model.SelectionModeUValue}')) ";
                    viewWhere = $@"WHERE (DepartmentUId = '{model.SelectionModeUValue}') ";
                    break;
                case ProductSelectMode.Category:
                    tableWhere = $@"WHERE (CategoryId = '{model.SelectionModeUValue}') ";
                    viewWhere = $@"WHERE (CategoryUId = '{model.SelectionModeUValue}') ";
                    break;
                case ProductSelectMode.Manufacturer:
                    tableWhere = $@"WHERE (ManufacturerId = '{model.SelectionModeUValue}') ";
                    viewWhere = $@"WHERE (ManufacturerUId = '{model.SelectionModeUValue}') ";
                    break;
            }
            priceSql.Append(tableWhere);
            // FunctionId is Upgrade and ObjectId is 0; no ClearSimilarQuery call is made here, so
            // repeated markups each stay queued.
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = 0, FunctionId = (int)SyncFunctions.Upgrade, Query = priceSql.ToString() });
            // Refreshes LastPriceDates on the other outlets for the same product set; saveChanges
            // false leaves the submit to the end of this method.
            GenerateForStatements(syncobject, "", $"DELETE FROM LastPriceDates WHERE Id IN (SELECT UniversalId FROM vw_Products {viewWhere});" +
                    $"INSERT INTO LastPriceDates (Id, Date) SELECT UniversalId, GETDATE() FROM vw_Products {viewWhere}", false, false);


            // One log script per other outlet, with that outlet's id embedded both as the row's
            // OutletId and in the inserted Logs rows.
            foreach (var outletId in _outlets.Select(x => x.OutletId).Where(x => x != _config.OutletId))
            {
                var logSql = new StringBuilder();
                logSql.AppendLine($"INSERT INTO Logs (TypeId, Description, ItemUId, StaffUId, OutletId, Date)");
                // The view names the cost column CostPrice, so the expression is rewritten by
                // plain text replacement, e.g. "Cost * 1.2" becomes "CostPrice * 1.2". The old
                // price and the computed new price are cast into an upper-cased message.
                logSql.AppendLine($"SELECT 1, UPPER('GENERAL MOCKUP - THE RETAIL PRICE OF ' + Description + ' WAS CHANGED FROM ' + CAST(Price AS varchar) + ' TO ' + CAST({model.GetPriceSql().Replace("Cost","CostPrice")} AS varchar) + ' BY {Utils.SQLSerialize(user.Username)} ON {Utils.SQLSerialize(pos.Description)}'), UniversalId, '{user.GetUniversalId()}', {outletId}, GETDATE() FROM vw_Products ");
                logSql.Append(viewWhere);

                _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = outletId, TypeId = (int)SyncObject.Log, FunctionId = (int)SyncFunctions.Upgrade, ObjectId = 0, Query = logSql.ToString() });
            }
            _db.SubmitChanges();
        }

        /// <summary>
        /// Flips one flag column, named by item.GetName(), on many products at once. Each id is
        /// serialized and quoted, e.g. ids a and b give IN ('a','b').
        /// </summary>
        internal void Generate(ProductSwitchItem item, string username, bool status, string[] ids)
        {
            if (!_sync) return;
            this._db.BatchQueries.InsertOnSubmit(new BatchQuery
            {
                Date = Shared.Now,
                OutletId = 0,
                TypeId = (int)SyncObject.Products,
                ObjectId = 0,
                FunctionId = (int)SyncFunctions.Switch,
                Query = $"UPDATE Products SET {item.GetName()} = {Utils.SQLSerialize(status)}, UpdatedOn = GETDATE(), UpdatedBy = '{Utils.SQLSerialize(username)}' WHERE Id IN ('{string.Join("','", ids.Select(x => Utils.SQLSerialize(x)))}')"
            });
            this._db.SubmitChanges();
        }

        /// <summary>
        /// Same as the product switch but fixed to the Online column of WholesaleItems; an empty
        /// ids array produces IN ('').
        /// </summary>
        public void GenerateForWSStatus(string username, bool status, string[] ids)
        {
            if (!_sync) return;
            this._db.BatchQueries.InsertOnSubmit(new BatchQuery
            {
                Date = Shared.Now,
                OutletId = 0,
                TypeId = (int)SyncObject.WholeSale,
                ObjectId = 0,
                FunctionId = (int)SyncFunctions.Switch,
                Query = $"UPDATE WholesaleItems SET Online = {Utils.SQLSerialize(status)}, UpdatedOn = GETDATE(), UpdatedBy = '{Utils.SQLSerialize(username)}' WHERE Id IN ('{string.Join("','", ids.Select(x => Utils.SQLSerialize(x)))}')"
            });
            this._db.SubmitChanges();
        }

        /// <summary>
        /// Same pattern as accounts; the Product navigation supplies the ProductId universal id,
        /// and the update only applies when the cloud UpdatedOn is not later than the local one.
        /// </summary>
        public void Generate(Price price, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Prices;
            if (string.IsNullOrEmpty(price.UniversalId)) _db.SetUniversalIds();
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(price.UniversalId, "Prices", syncobject);
                return;
            }
            ClearSimilarQuery(fn, syncobject, price.PriceId, 0);
            // INSERT
            var insert = $@"INSERT INTO Prices (Description, ProductId, Quantity, Value, UpdatedOn, Id) VALUES ('{Utils.SQLSerialize(price.Description)}', '{price.Product.UniversalId}', {price.Quantity}, {price.Value}, GETDATE(), '{GetUniversalId(price.PriceId, _config.OutletId)}');";
            // UPDATE
            var update = $@"UPDATE Prices SET Description = '{Utils.SQLSerialize(price.Description)}', ProductId = '{price.Product.UniversalId}', Quantity = {price.Quantity}, Value = {price.Value}, UpdatedOn = GETDATE() WHERE (Id = '{price.UniversalId}') AND (UpdatedOn <= '{Utils.SQLSerialize(price.UpdatedOn)}');";
            var sql = WrapCreateOrUpdateSql(price.UniversalId, "Prices", insert, update);
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = price.PriceId, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Upserts a price profile on the cloud, or on delete removes it everywhere with its
        /// dependent rows.
        /// </summary>
        public void Generate(PriceProfile profile, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.PriceProfiles;
            if (string.IsNullOrEmpty(profile.UniversalId)) _db.SetUniversalIds();
            if (fn == SyncFunctions.Delete)
            {
                // The cloud deletes the profile's products before the profile. Outlets resolve
                // their local ProfileId from the universal id through TOP(1) subqueries, clearing
                // three dependent tables before PriceProfiles. A non-empty local statement means
                // only the other outlets get it.
                GenerateForDelete(syncobject, $"DELETE FROM PriceProfileProducts WHERE (ProfileId = '{profile.UniversalId}');" + 
                    $" DELETE FROM PriceProfiles WHERE (Id = '{profile.UniversalId}')", 
                    $@"DELETE FROM AllPriceProfileProducts WHERE (ProfileId IN (SELECT TOP(1) ProfileId FROM PriceProfiles WHERE (UniversalId = '{profile.UniversalId}'))); DELETE FROM PriceProfileProducts WHERE (ProfileId IN (SELECT TOP(1) ProfileId FROM PriceProfiles WHERE (UniversalId = '{profile.UniversalId}'))); DELETE FROM RoomTypeProfilePrices WHERE (ProfileId IN (SELECT TOP(1) ProfileId FROM PriceProfiles WHERE (UniversalId = '{profile.UniversalId}'))); DELETE FROM PriceProfiles WHERE (UniversalId = '{profile.UniversalId}')");
                return;
            }
            ClearSimilarQuery(fn, syncobject, profile.ProfileId, 0);
            // INSERT
            var insert = $@"INSERT INTO PriceProfiles (Description, ModeId, CorrespondingId, Pricing, Rate, IsManual, UpdatedBy, UpdatedOn, Id) " +
                $@"VALUES ('{Utils.SQLSerialize(profile.Description)}', {profile.ModeId}, " +
                $@"  '{GetCorrespondingUId((ProductSelectMode)profile.ModeId,profile.CorrespondingId)}', {profile.Pricing}, " +
                $@"  {profile.Rate}, {Utils.SQLSerialize(profile.IsManual)}, '{Utils.SQLSerialize(profile.UpdatedBy)}', GETDATE(), '{GetUniversalId(profile.ProfileId, _config.OutletId)}');";
            // UPDATE
            var update = $@"UPDATE PriceProfiles SET Description = '{Utils.SQLSerialize(profile.Description)}', ModeId = {profile.ModeId}, " +
                $@"  CorrespondingId = '{GetCorrespondingUId((ProductSelectMode)profile.ModeId, profile.CorrespondingId)}', Pricing = {profile.Pricing}, " +
                $@"  Rate = {profile.Rate}, IsManual = {Utils.SQLSerialize(profile.IsManual)}, UpdatedBy = '{Utils.SQLSerialize(profile.UpdatedBy)}', UpdatedOn = GETDATE() " +
                $@"WHERE (Id = '{profile.UniversalId}') AND (UpdatedOn <= '{Utils.SQLSerialize(profile.UpdatedOn)}');";
            var sql = WrapCreateOrUpdateSql(profile.UniversalId, "PriceProfiles", insert, update);
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = profile.ProfileId, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Empties a profile's product list on the cloud and on each other outlet, leaving the
        /// profile row in place. These rows bypass ClearSimilarQuery and GenerateForStatements.
        /// </summary>
        public void GenerateForReset(PriceProfile profile)
        {
            if (!_sync) return;
            var syncobject = SyncObject.PriceProfiles;
            int localId = profile.ProfileId;
            // Cloud list
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, FunctionId = (int)SyncFunctions.Delete, ObjectId = localId, Query = $@"DELETE FROM PriceProfileProducts WHERE ProfileId = '{profile.UniversalId}'" });
            // Outlet list
            _db.BatchQueries.InsertAllOnSubmit(_outlets.Where(x => x.OutletId != _config.OutletId).Select(outlet =>
                new BatchQuery() { Date = Shared.Now, OutletId = outlet.OutletId, TypeId = (int)syncobject, FunctionId = (int)SyncFunctions.Delete, ObjectId = localId, Query = $@"DELETE FROM PriceProfileProducts WHERE (ProfileId IN (SELECT TOP(1) ProfileId FROM PriceProfiles WHERE (UniversalId = '{profile.UniversalId}')))" }));
            _db.SubmitChanges();
        }
        /// <summary>
        /// Finds local profiles whose mode and corresponding id match the given ids, and queues a
        /// full delete for each one.
        /// </summary>
        public void GenerateToClearStaleProfile(ProductSelectMode mode, IEnumerable<int> models)
        {
            if (!_sync) return;
            // clear out products out of this profile consideration
            var query = $"SELECT * FROM PriceProfiles WHERE (ModeId = {(int)mode}) " +
                        $"AND (CorrespondingId IN ({string.Join(",", models)}))";
            // The query runs against the local database, and each returned profile is deleted
            // through Generate(profile, Delete), which submits once per profile.
            var products = _db.ExecuteQuery<PriceProfile>(query).ToList();
            if (products.Count > 0)
            {
                foreach (var profile in products)
                {
                    Generate(profile, SyncFunctions.Delete);
                }
            }
        }
        /// <summary>
        /// Profile product rows are keyed by the pair of profile and product universal ids rather
        /// than a single id.
        /// </summary>
        public void Generate(PriceProfileProduct item, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.PriceProfilesProduct;
            if (fn == SyncFunctions.Delete)
            {
                // The cloud matches the pair directly; outlets translate both universal ids to
                // local ids with TOP(1) subqueries before deleting.
                GenerateForDelete(syncobject, $"DELETE FROM PriceProfileProducts WHERE (ProfileId = '{item.PriceProfile.UniversalId}') AND (ProductId = '{item.Product.UniversalId}'); ",
                    $"DELETE FROM PriceProfileProducts WHERE (ProfileId IN (SELECT TOP(1) ProfileId FROM PriceProfiles WHERE (UniversalId = '{item.PriceProfile.UniversalId}'))) AND (ProductId IN (SELECT TOP(1) ProductId FROM Products WHERE (UniversalId = '{item.Product.UniversalId}'))); ");
                return;
            }
            ClearSimilarQuery(fn, syncobject, item.Id, 0);
            // INSERT
            var insert = $"INSERT INTO PriceProfileProducts (ProfileId, ProductId, PreferredPrice, UpdatedBy, UpdatedOn) " +
                $@"VALUES ('{item.PriceProfile.UniversalId}', '{item.Product.UniversalId}', {item.PreferredPrice}, " +
                $@"  '{Utils.SQLSerialize(item.UpdatedBy)}', GETDATE());" + "\n";
            // UPDATE
            var update = $@"UPDATE PriceProfileProducts SET PreferredPrice = {item.PreferredPrice}, " +
                $@"  UpdatedBy = '{Utils.SQLSerialize(item.UpdatedBy)}', UpdatedOn = GETDATE() " +
                $@"WHERE (ProfileId = '{item.PriceProfile.UniversalId}') AND (ProductId = '{item.Product.UniversalId}');" + "\n";
            // No existence test wraps these statements; fn alone picks the insert or the update,
            // so the caller must pass the one that matches the cloud's state.
            var sql = fn == SyncFunctions.Insert ? insert : update;

            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = item.Id, FunctionId = (int)fn, Query = sql });

            _db.SubmitChanges();
        }
        /// <summary>
        /// Queues one Upgrade row holding an INSERT per entry; an empty sequence still queues a row
        /// whose Query is an empty string.
        /// </summary>
        public void Generate(IEnumerable<PriceProfileProduct> profile)
        {
            if (!_sync) return;
            var syncobject = SyncObject.PriceProfilesProduct;
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = 0, FunctionId = (int)SyncFunctions.Upgrade, Query = string.Join("", profile.Select(x => "INSERT INTO PriceProfileProducts (ProfileId, ProductId, PreferredPrice, UpdatedBy, UpdatedOn) " +
                $@"VALUES ('{x.PriceProfile.UniversalId}', '{x.Product.UniversalId}', {x.PreferredPrice}, " +
                $@"'{Utils.SQLSerialize(x.UpdatedBy)}', GETDATE());" + "\n")) });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Same pattern as products without tags; the Department navigation supplies DepartmentId,
        /// and the update only applies when the cloud UpdatedOn is not later than the local one.
        /// </summary>
        public void Generate(Service service, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Services;
            if (string.IsNullOrEmpty(service.UniversalId)) _db.SetUniversalIds();
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(service.UniversalId, "Services", syncobject);
                return;
            }
            ClearSimilarQuery(fn, syncobject, service.ServiceId, 0);
            // INSERT
            var insert = $@"INSERT INTO Services           (Code, Description, DepartmentId, Cost, Price, Active, UpdatedBy, UpdatedOn, Id) VALUES    ('{Utils.SQLSerialize(service.Code)}', '{Utils.SQLSerialize(service.Description)}', '{service.Department.UniversalId}', " +
                $@"            {service.Cost}, {service.Price}, {Utils.SQLSerialize(service.Active)}, '{Utils.SQLSerialize(service.UpdatedBy)}', GETDATE(), " +
                $@"           '{GetUniversalId(service.ServiceId,_config.OutletId)}');";
            // UPDATE
            var update = $@"UPDATE Services SET Code = '{Utils.SQLSerialize(service.Code)}', Description = '{Utils.SQLSerialize(service.Description)}', " +
                $@"          DepartmentId = '{service.Department.UniversalId}', Cost = {service.Cost}, Price = {service.Price}, " +
                $@"          Active = " + Utils.SQLSerialize(service.Active) + ", UpdatedBy = '" + Utils.SQLSerialize(service.UpdatedBy) + $"', UpdatedOn = GETDATE() WHERE (Id = '{service.UniversalId}') AND (UpdatedOn <= '{Utils.SQLSerialize(service.UpdatedOn)}');";
            var sql = WrapCreateOrUpdateSql(service.UniversalId, "Services", insert, update);
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = service.ServiceId, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Upserts go to the cloud WholesaleItems table, and the update only applies when the cloud
        /// UpdatedOn is not later than the local one.
        /// </summary>
        public void Generate(WholeSale wholesale, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.WholeSale;
            if (string.IsNullOrEmpty(wholesale.UniversalId)) _db.SetUniversalIds();
            if (fn == SyncFunctions.Delete)
            {
                // The delete names two tables: the cloud row is removed from WholesaleItems by Id,
                // while outlets remove it from WholeSales by UniversalId.
                GenerateForDelete(wholesale.UniversalId, "WholesaleItems", "WholeSales", syncobject, "Id");
                return;
            }
            ClearSimilarQuery(fn, syncobject, wholesale.WholeSaleId, 0);
            var sql = WrapCreateOrUpdateSql(wholesale.UniversalId, "WholesaleItems", $@"INSERT INTO WholesaleItems           (Id, ProductId, Code, Description, Quantity, Price, Active, UpdatedBy, UpdatedOn) VALUES " +
                $@"   ('{GetUniversalId(wholesale.WholeSaleId,_config.OutletId)}', '{wholesale.Product.UniversalId}', " +
                $@"           '{Utils.SQLSerialize(wholesale.Code)}', '{Utils.SQLSerialize(wholesale.Description)}', {wholesale.Quantity}, {wholesale.Price}, " +
                $@"            {Utils.SQLSerialize(wholesale.Active)}, '{Utils.SQLSerialize(wholesale.UpdatedBy)}', GETDATE());",
                $@"UPDATE WholesaleItems SET ProductId = '{wholesale.Product.UniversalId}', Code = '{Utils.SQLSerialize(wholesale.Code)}', " +
                $@"          Description = '{Utils.SQLSerialize(wholesale.Description)}', Quantity = {wholesale.Quantity}, Price = {wholesale.Price}, " +
                $@"          Active = " + Utils.SQLSerialize(wholesale.Active) + ", UpdatedBy = '" + Utils.SQLSerialize(wholesale.UpdatedBy) + $"', " +
                $@"          UpdatedOn = GETDATE() WHERE (Id = '{wholesale.UniversalId}') AND (UpdatedOn <= '{Utils.SQLSerialize(wholesale.UpdatedOn)}');");
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = wholesale.WholeSaleId, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Stores are keyed on the cloud by the pair of local StoreId and this outlet's id, not by
        /// a universal id, so no universal id refresh happens here.
        /// </summary>
        public void Generate(Store store, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Shops;
            if (fn == SyncFunctions.Delete)
            {
                // The local statement is empty, so this delete reaches only the cloud.
                GenerateForDelete(syncobject, $@"DELETE FROM Stores WHERE Id = {store.StoreId} AND OutletId = {_config.OutletId};", string.Empty);
                return;
            }
            ClearSimilarQuery(fn, syncobject, store.StoreId, 0);
            // INSERT
            var insert = $@"INSERT INTO Stores (Id, OutletId, Description, AllowSales, UpdatedBy, UpdatedOn) " + $@"VALUES ({store.StoreId}, {_config.OutletId}, '{Utils.SQLSerialize(store.Name)}', " +
                $@"{Utils.SQLSerialize(store.AllowSales)}, '{Utils.SQLSerialize(store.UpdatedBy)}', GETDATE());" + "\n";
            // UPDATE
            var update = $@"UPDATE Stores SET Description = '{Utils.SQLSerialize(store.Name)}', AllowSales = {Utils.SQLSerialize(store.AllowSales)}, " +
                $@"UpdatedBy = '{Utils.SQLSerialize(store.UpdatedBy)}', UpdatedOn = GETDATE() WHERE (Id = {store.StoreId}) AND (OutletId = {_config.OutletId});" + "\n";
            // As with price profile products, fn alone picks the insert or the update, with no
            // existence test.
            var sql = fn == SyncFunctions.Insert ? insert : update;
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = store.StoreId, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Same pattern as accounts, with a single Description column.
        /// </summary>
        public void Generate(Designation designation, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Designations;
            if (string.IsNullOrEmpty(designation.UniversalId)) _db.SetUniversalIds();
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(designation.UniversalId, "Designations", syncobject);
                return;
            }
            ClearSimilarQuery(fn, syncobject, designation.DesignationId, 0);
            var sql = WrapCreateOrUpdateSql(designation.UniversalId, "Designations",
                $@"INSERT INTO Designations (Description, Id) VALUES ('{Utils.SQLSerialize(designation.Description)}', '{GetUniversalId(designation.DesignationId,_config.OutletId)}');",
                $@"UPDATE Designations SET Description = '{Utils.SQLSerialize(designation.Description)}' WHERE (Id = '{designation.UniversalId}');");
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = designation.DesignationId, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Same pattern as accounts; the insert places the generated universal id first in its
        /// column list.
        /// </summary>
        public void Generate(CustomTag tag, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.CustomTags;
            if (string.IsNullOrEmpty(tag.UniversalId)) _db.SetUniversalIds();
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(tag.UniversalId, "CustomTags", syncobject);
                return;
            }
            ClearSimilarQuery(fn, syncobject, tag.Id, 0);
            // INSERT
            var insert = $@"INSERT INTO CustomTags (Id, TypeId, Description, Multi) VALUES ('{GetUniversalId(tag.Id, _config.OutletId)}', {tag.TypeId}, '{Utils.SQLSerialize(tag.Description)}', {Utils.SQLSerialize(tag.Multi)});";
            // UPDATE
            var update = $@"UPDATE CustomTags SET TypeId = {tag.TypeId}, Description = '{Utils.SQLSerialize(tag.Description)}', Multi = {Utils.SQLSerialize(tag.Multi)} WHERE (Id = '{tag.UniversalId}');";
            var sql = WrapCreateOrUpdateSql(tag.UniversalId, "CustomTags", insert, update);
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = tag.Id, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Tag items carry their parent tag's universal id as TagId, so the CustomTag navigation
        /// must be loaded.
        /// </summary>
        public void Generate(CustomTagItem tag, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.CustomTagItems;
            if (string.IsNullOrEmpty(tag.UniversalId)) _db.SetUniversalIds();
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(tag.UniversalId, "CustomTagItems", syncobject);
                return;
            }
            ClearSimilarQuery(fn, syncobject, tag.Id, 0);

            // INSERT
            var insert = $@"INSERT INTO CustomTagItems (Id, TagId, Description) VALUES ('{GetUniversalId(tag.Id, _config.OutletId)}', '{tag.CustomTag.UniversalId}', '{Utils.SQLSerialize(tag.Description)}');";
            // UPDATE
            var update = $@"UPDATE CustomTagItems SET TagId = '{tag.CustomTag.UniversalId}', Description = '{Utils.SQLSerialize(tag.Description)}' WHERE (Id = '{tag.UniversalId}');";
            var sql = WrapCreateOrUpdateSql(tag.UniversalId, "CustomTagItems", insert, update);
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = tag.Id, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Infractions are sent only to other outlets, not to the cloud, and are matched through
        /// their UniversalId column.
        /// </summary>
        public void Generate(InfractionView infraction, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Infractions;
            if (string.IsNullOrEmpty(infraction.UniversalId)) _db.SetUniversalIds();
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(infraction.UniversalId, "Infractions", syncobject);
                return;
            }

            // Falls back to computing the id in memory when the refresh left it empty. The delete
            // branch above runs before this fallback, so a delete uses whatever id was stored.
            if (string.IsNullOrWhiteSpace(infraction.UniversalId))
                infraction.UniversalId = GetUniversalId(infraction.Id, _config.OutletId);

            ClearSimilarQuery(fn, syncobject, infraction.Id, 0);


            // INSERT
            var insert = $@"INSERT INTO Infractions (UniversalId, Description, TypeId, Value, StaffId, StatusId, Date, UserId, EnteredOn, Notified, ReviewedId, ReviewedBy, ReviewedOn, Remarks, ResolveId, ResolvedBy, ResolvedOn) " +
                $@"VALUES ('{infraction.UniversalId}', '{Utils.SQLSerialize(infraction.Description)}', {infraction.TypeId}, {infraction.Value}, " +
                $@"dbo.GetLocalTransactorId('{infraction.StaffUId}'), {infraction.StatusId}, '{Utils.SQLSerialize(infraction.Date)}', dbo.GetLocalTransactorId('{infraction.UserUId}'), " +
                $@"'{Utils.SQLSerialize(infraction.EnteredOn)}', {Utils.SQLSerialize(infraction.Notified)}, " +
                $@"{infraction.ReviewedId?.ToString() ?? "NULL"}, '{Utils.SQLSerialize(infraction.ReviewedBy)}', " +
                $@"{(infraction.ReviewedOn == null ? "NULL" : $"'{Utils.SQLSerialize(infraction.ReviewedOn.Value)}'")}, " +
                $@"'{Utils.SQLSerialize(infraction.Remarks)}', {infraction.ResolveId?.ToString() ?? "NULL" }, " +
                $@"'{Utils.SQLSerialize(infraction.ResolvedBy)}', {(infraction.ResolvedOn == null ? "NULL" : $"'{Utils.SQLSerialize(infraction.ResolvedOn.Value)}'")});";
            // UPDATE
            var update = $@"UPDATE Infractions SET Description = '{Utils.SQLSerialize(infraction.Description)}', TypeId = {infraction.TypeId}, Value = {infraction.Value}, " +
                $@"StatusId = {infraction.StatusId}, Date = '{Utils.SQLSerialize(infraction.Date)}', Notified = {Utils.SQLSerialize(infraction.Notified)}, " +
                $@"ReviewedId = {infraction.ReviewedId?.ToString() ?? "NULL"}, ReviewedBy = '{Utils.SQLSerialize(infraction.ReviewedBy)}', ReviewedOn = {(infraction.ReviewedOn == null ? "NULL" : $"'{Utils.SQLSerialize(infraction.ReviewedOn.Value)}'")}, Remarks = '{Utils.SQLSerialize(infraction.Remarks)}', " +
                $@"ResolveId = {infraction.ResolveId?.ToString() ?? "NULL"}, ResolvedBy = '{Utils.SQLSerialize(infraction.ResolvedBy)}', ResolvedOn = {(infraction.ResolvedOn == null ? "NULL" : $"'{Utils.SQLSerialize(infraction.ResolvedOn.Value)}'")} WHERE (UniversalId = '{infraction.UniversalId}');";

            // Wrapped with idName UniversalId, because the target is an outlet table whose key
            // lookup goes through that column.
            var sql = WrapCreateOrUpdateSql(infraction.UniversalId, "Infractions", insert, update, "UniversalId");
            // One row per other outlet carries the same script; ClearSimilarQuery above only
            // removes cloud rows, so earlier outlet rows for this infraction stay queued.
            _db.BatchQueries.InsertAllOnSubmit(_outlets.Where(x => x.OutletId != _config.OutletId)
                .Select(outlet =>
                    new BatchQuery() { Date = Shared.Now, OutletId = outlet.OutletId, TypeId = (int)syncobject, ObjectId = infraction.Id, FunctionId = (int)fn, Query = sql })
            );
            _db.SubmitChanges();
        }
        /// <summary>
        /// Transactor tags are mirrored the same way as product tags: delete all, then insert one
        /// row per local tag after the upsert.
        /// </summary>
        public void Generate(Transactor transactor, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Transactors;
            if (string.IsNullOrEmpty(transactor.UniversalId)) _db.SetUniversalIds();
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(transactor.UniversalId, "Transactors", syncobject);
                return;
            }
            ClearSimilarQuery(fn, syncobject, transactor.TransactorId, 0);
            var tagsSql = $"DELETE FROM TransactorTags WHERE TransactorId = '{transactor.UniversalId}';\n" + string.Join("\n", transactor.TransactorTags.Select(x => $"INSERT INTO TransactorTags (TransactorId, TagItemId) VALUES ('{transactor.UniversalId}', '{x.CustomTagItem.UniversalId}')"));
            // INSERT
            var insert = $@"INSERT INTO Transactors (FirstName, LastName, Address, MobileNo, EmailAddress, UpdatedBy, UpdatedOn, Id) VALUES ('{Utils.SQLSerialize(transactor.FirstName)}', '{Utils.SQLSerialize(transactor.LastName)}', " +
                $@"'{Utils.SQLSerialize(transactor.Address)}', '{Utils.SQLSerialize(transactor.MobileNo)}', '{Utils.SQLSerialize(transactor.EmailAddress)}', '{Utils.SQLSerialize(transactor.UpdatedBy)}', GETDATE(), " +
                $@"'{GetUniversalId(transactor.TransactorId,_config.OutletId)}');";
            // UPDATE
            var update = $@"UPDATE Transactors SET FirstName = '{Utils.SQLSerialize(transactor.FirstName)}', LastName = '{Utils.SQLSerialize(transactor.LastName)}', " +
                $@"Address = '{Utils.SQLSerialize(transactor.Address)}', MobileNo = '{Utils.SQLSerialize(transactor.MobileNo)}', EmailAddress = '{Utils.SQLSerialize(transactor.EmailAddress)}', " +
                $@"UpdatedBy = '{Utils.SQLSerialize(transactor.UpdatedBy)}', UpdatedOn = GETDATE() WHERE (Id = '{transactor.UniversalId}') AND (UpdatedOn <= '{Utils.SQLSerialize(transactor.UpdatedOn)}');";
            var sql = WrapCreateOrUpdateSql(transactor.UniversalId, "Transactors", insert, update);
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = transactor.TransactorId, FunctionId = (int)fn, Query = sql + "\n" + tagsSql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// A customer is written as a Transactors row plus a Customers row, both keyed by the
        /// transactor's universal id, with its tags appended.
        /// </summary>
        public void Generate(Customer customer, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Customers;
            // The universal id checked here lives on the linked Transactor, which must be loaded.
            if (string.IsNullOrEmpty(customer.Transactor.UniversalId)) _db.SetUniversalIds();
            if (fn == SyncFunctions.Delete)
            {
                // The cloud removes tags, customer and transactor in that order. Outlets resolve
                // the local TransactorId with TOP(1) subqueries for the first two deletes.
                GenerateForDelete(syncobject, $"DELETE FROM TransactorTags WHERE (TransactorId = '{customer.Transactor.UniversalId}');\n" +
                    $"DELETE FROM Customers WHERE (CustomerId = '{customer.Transactor.UniversalId}');\n" +
                    $"DELETE FROM Transactors WHERE (Id = '{customer.Transactor.UniversalId}');\n",
                    $"DELETE FROM TransactorTags WHERE (TransactorId = (SELECT TOP(1) TransactorId FROM Transactors WHERE (UniversalId = '{customer.Transactor.UniversalId}'))); DELETE FROM Customers WHERE (CustomerId = (SELECT TOP(1) TransactorId FROM Transactors WHERE (UniversalId = '{customer.Transactor.UniversalId}'))); DELETE FROM Transactors WHERE (UniversalId = '{customer.Transactor.UniversalId}');\n");
                return;
            }
            ClearSimilarQuery(fn, syncobject, customer.CustomerId, 0);
            var tagsSql = $"DELETE FROM TransactorTags WHERE TransactorId = '{customer.Transactor.UniversalId}';\n" + string.Join("\n", customer.Transactor.TransactorTags.Select(x => $"INSERT INTO TransactorTags (TransactorId, TagItemId) VALUES ('{customer.Transactor.UniversalId}', '{x.CustomTagItem.UniversalId}')"));
            // INSERT/UPDATE
            var sql = fn == SyncFunctions.Insert ? $"IF NOT EXISTS(SELECT * FROM Transactors WHERE Id = '{Utils.SQLSerialize(customer.Transactor.UniversalId)}') BEGIN INSERT INTO Transactors (FirstName, LastName, Address, MobileNo, EmailAddress, UpdatedBy, UpdatedOn, Id) VALUES ('{Utils.SQLSerialize(customer.Transactor.FirstName)}', '{Utils.SQLSerialize(customer.Transactor.LastName)}', " +
                $@"'{Utils.SQLSerialize(customer.Transactor.Address)}', '{Utils.SQLSerialize(customer.Transactor.MobileNo)}', '{Utils.SQLSerialize(customer.Transactor.EmailAddress)}', '{Utils.SQLSerialize(customer.Transactor.UpdatedBy)}', GETDATE(), " +
                $@"'{GetUniversalId(customer.Transactor.TransactorId,_config.OutletId)}') END;" + "\n" +
                $@"INSERT INTO Customers (CustomerId, Active, CreditLimit, DaysLimit, CreatedOn, Code{(!customer.Birthday.HasValue ? "" : ", Birthday")}{(!customer.PriceProfileId.HasValue ? "" : ", PriceProfileId")}) VALUES ('{GetUniversalId(customer.Transactor.TransactorId,_config.OutletId)}', {Utils.SQLSerialize(customer.Active)}, " +
                $@"{customer.CreditLimit}, {customer.DaysLimit}, '{Utils.SQLSerialize(customer.CreatedOn)}', '{Utils.SQLSerialize(customer.Code)}'{(!customer.Birthday.HasValue ? "" : ", '" + Utils.SQLSerialize(customer.Birthday) + "'")}{(!customer.PriceProfileId.HasValue ? "" : ", '" + customer.PriceProfile.UniversalId + "'")});" + "\n" :
                @"UPDATE Transactors SET FirstName = '" + Utils.SQLSerialize(customer.Transactor.FirstName) + "', LastName = '" + Utils.SQLSerialize(customer.Transactor.LastName) + "', Address = '" + Utils.SQLSerialize(customer.Transactor.Address) + "', MobileNo = '" + Utils.SQLSerialize(customer.Transactor.MobileNo) + "', EmailAddress = '" + Utils.SQLSerialize(customer.Transactor.EmailAddress) + "', UpdatedBy = '" + Utils.SQLSerialize(customer.Transactor.UpdatedBy) + "', UpdatedOn = GETDATE() WHERE (Id = '" + customer.Transactor.UniversalId + $@"') AND (UpdatedOn <= '{Utils.SQLSerialize(customer.Transactor.UpdatedOn)}');" + "\n" + $@"UPDATE Customers SET Active = {Utils.SQLSerialize(customer.Active)}, CreditLimit = {customer.CreditLimit}, DaysLimit = {customer.DaysLimit}, " +
                $@"CreatedOn = '{Utils.SQLSerialize(customer.CreatedOn)}', Code = '{Utils.SQLSerialize(customer.Code)}', Birthday = {(!customer.Birthday.HasValue ? "NULL" : "'" + Utils.SQLSerialize(customer.Birthday) + "'")}, PriceProfileId = {(!customer.PriceProfileId.HasValue ? "NULL" : "'" + customer.PriceProfile.UniversalId + "'")} WHERE (CustomerId = '{customer.Transactor.UniversalId}');" + "\n";
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = customer.CustomerId, FunctionId = (int)fn, Query = sql + tagsSql });
            _db.SubmitChanges();
        }
        public void Generate(Patient patient, SyncFunctions fn)
        {
            // The sync check and all SQL come from the customer overload, so patients sync as
            // plain customers.
            Generate(patient.Customer, fn);
        }
        public void Generate(Guest guest, SyncFunctions fn)
        {
            Generate(guest.Customer, fn);
        }
        /// <summary>
        /// Suppliers are written as a Transactors upsert plus a Suppliers upsert, each wrapped in
        /// its own existence test.
        /// </summary>
        public void Generate(Supplier supplier, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Suppliers;
            if (string.IsNullOrEmpty(supplier.Transactor.UniversalId)) _db.SetUniversalIds();
            // Uses the stored id when present and otherwise computes one, so all statements below
            // share one non-empty id whenever the outlet is set.
            var universalId = string.IsNullOrWhiteSpace(supplier.Transactor.UniversalId) ? GetUniversalId(supplier.Transactor.TransactorId, _config.OutletId) : supplier.Transactor.UniversalId;
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(syncobject, $"DELETE FROM Suppliers WHERE (SupplierId = '{universalId}');\n" +
                    $"DELETE FROM Transactors WHERE (Id = '{universalId}');\n",
                    $"DELETE FROM Suppliers WHERE (SupplierId = (SELECT TOP(1) TransactorId FROM Transactors WHERE (UniversalId = '{universalId}'))); DELETE FROM Transactors WHERE (UniversalId = '{universalId}');\n");
                return;
            }
            ClearSimilarQuery(fn, syncobject, supplier.SupplierId, 0);
            // INSERT
            var insert = $@"INSERT INTO Transactors (FirstName, LastName, Address, MobileNo, EmailAddress, UpdatedBy, UpdatedOn, Id) VALUES ('{Utils.SQLSerialize(supplier.Transactor.FirstName)}', '{Utils.SQLSerialize(supplier.Transactor.LastName)}', " +
                $@"'{Utils.SQLSerialize(supplier.Transactor.Address)}', '{Utils.SQLSerialize(supplier.Transactor.MobileNo)}', '{Utils.SQLSerialize(supplier.Transactor.EmailAddress)}', '{Utils.SQLSerialize(supplier.Transactor.UpdatedBy)}', GETDATE(), " +
                $@"'{universalId}');";
            // UPDATE
            var update = $@"UPDATE Transactors SET FirstName = '{Utils.SQLSerialize(supplier.Transactor.FirstName)}', LastName = '{Utils.SQLSerialize(supplier.Transactor.LastName)}', " +
                $@"Address = '{Utils.SQLSerialize(supplier.Transactor.Address)}', MobileNo = '{Utils.SQLSerialize(supplier.Transactor.MobileNo)}', EmailAddress = '{Utils.SQLSerialize(supplier.Transactor.EmailAddress)}', " +
                $@"UpdatedBy = '{Utils.SQLSerialize(supplier.Transactor.UpdatedBy)}', UpdatedOn = GETDATE() WHERE (Id = '{universalId}') AND (UpdatedOn <= '{Utils.SQLSerialize(supplier.Transactor.UpdatedOn)}');";
            var transactorSql = WrapCreateOrUpdateSql(universalId, "Transactors", insert, update);

            var supplierInsert = $@"INSERT INTO Suppliers (SupplierId, Rep) VALUES ('{universalId}', '{Utils.SQLSerialize(supplier.Rep)}');";
            var supplierUpdate = $@"UPDATE Suppliers SET Rep = '{Utils.SQLSerialize(supplier.Rep)}' WHERE (SupplierId = '{universalId ?? ""}');";
            // Wrapped with idName SupplierId, because the Suppliers table is keyed on that column
            // rather than Id.
            var supplierSql = WrapCreateOrUpdateSql(universalId, "Suppliers", supplierInsert, supplierUpdate, "SupplierId");

            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = supplier.SupplierId, FunctionId = (int)fn, Query = transactorSql + "\n" + supplierSql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Staff are written as a Transactors row plus a Staffs row keyed by the transactor's
        /// universal id.
        /// </summary>
        public void Generate(Staff s, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Staffs;
            if (string.IsNullOrEmpty(s.Transactor.UniversalId)) _db.SetUniversalIds();
            if (fn == SyncFunctions.Delete)
            {
                // Outlets also clear Guarantors before Staffs and Transactors, resolving the local
                // TransactorId through TOP(1) subqueries.
                GenerateForDelete(syncobject, $"DELETE FROM Staffs WHERE (StaffId = '{s.Transactor.UniversalId}');\n" +
                    $"DELETE FROM Transactors WHERE (Id = '{s.Transactor.UniversalId}');\n", $"DELETE FROM Guarantors WHERE (StaffId = (SELECT TOP(1) TransactorId FROM Transactors WHERE (UniversalId = '{s.Transactor.UniversalId}'))); DELETE FROM Staffs WHERE (StaffId = (SELECT TOP(1) TransactorId FROM Transactors WHERE (UniversalId = '{s.Transactor.UniversalId}'))); DELETE FROM Transactors WHERE (UniversalId = '{s.Transactor.UniversalId}');\n");
                return;
            }
            // A disengaged staff member's login rows are removed on the cloud and on other
            // outlets, but the method goes on to queue the staff upsert as well.
            if (s.Disengaged)
            {
                GenerateForDelete(syncobject, $"DELETE FROM UserRoles WHERE (UserId = '{s.Transactor.UniversalId}');\n" +
                    $"DELETE FROM Users WHERE (UserId = '{s.Transactor.UniversalId}');", $"DELETE FROM UserRoles WHERE (UserId = (SELECT TOP(1) TransactorId FROM Transactors WHERE (UniversalId = '{s.Transactor.UniversalId}')));\n DELETE FROM Users WHERE (UserId = (SELECT TOP(1) TransactorId FROM Transactors WHERE (UniversalId = '{s.Transactor.UniversalId}'))); ");
            }
            ClearSimilarQuery(fn, syncobject, s.StaffId, 0);
            // INSERT
            var insert = $@"INSERT INTO Transactors (FirstName, LastName, Address, MobileNo, EmailAddress, UpdatedBy, UpdatedOn, Id) VALUES ('{Utils.SQLSerialize(s.Transactor.FirstName)}', '{Utils.SQLSerialize(s.Transactor.LastName)}', " +
                $@"'{Utils.SQLSerialize(s.Transactor.Address)}', '{Utils.SQLSerialize(s.Transactor.MobileNo)}', '{Utils.SQLSerialize(s.Transactor.EmailAddress)}', '{Utils.SQLSerialize(s.Transactor.UpdatedBy)}', GETDATE(), " +
                $@"'{GetUniversalId(s.Transactor.TransactorId,_config.OutletId)}');" + "\n" +
                $@"INSERT INTO Staffs (StaffId{(!s.DateOfBirth.HasValue ? "" : ", DateOfBirth")}, QualificationId, DesignationId, ResumedOn, Active, OutletId, Disengaged{(String.IsNullOrEmpty(s.DisengagementRemarks) ? "" : ", DisengagementRemarks")}) " +
                $@"VALUES ('{GetUniversalId(s.Transactor.TransactorId, _config.OutletId)}'{(!s.DateOfBirth.HasValue ? "" : $", '{Utils.SQLSerialize(s.DateOfBirth.Value)}'")}, {s.QualificationId}, '{s.Designation.UniversalId}', '{Utils.SQLSerialize(s.ResumedOn)}', {Utils.SQLSerialize(s.Active)}, {s.OutletId}, {Utils.SQLSerialize(s.Disengaged)}{(String.IsNullOrEmpty(s.DisengagementRemarks) ? "" : $", '{Utils.SQLSerialize(s.DisengagementRemarks)}'")});" + "\n";
            // UPDATE
            var update = $@"UPDATE Transactors SET FirstName = '{Utils.SQLSerialize(s.Transactor.FirstName)}', LastName = '{Utils.SQLSerialize(s.Transactor.LastName)}', " +
                $@"Address = '{Utils.SQLSerialize(s.Transactor.Address)}', MobileNo = '{Utils.SQLSerialize(s.Transactor.MobileNo)}', EmailAddress = '{Utils.SQLSerialize(s.Transactor.EmailAddress)}', " +
                $@"UpdatedBy = '{Utils.SQLSerialize(s.Transactor.UpdatedBy)}', UpdatedOn = GETDATE() WHERE (Id = '{s.Transactor.UniversalId}') AND (UpdatedOn <= '{Utils.SQLSerialize(s.Transactor.UpdatedOn)}');" + "\n" +
                $@"UPDATE Staffs SET {(!s.DateOfBirth.HasValue ? "" : $"DateOfBirth = '{Utils.SQLSerialize(s.DateOfBirth.Value)}',")} QualificationId = {s.QualificationId}, DesignationId = '{s.Designation.UniversalId}', ResumedOn = '{Utils.SQLSerialize(s.ResumedOn)}', Active = {Utils.SQLSerialize(s.Active)}, OutletId = {s.OutletId}, Disengaged = {Utils.SQLSerialize(s.Disengaged)}{(String.IsNullOrEmpty(s.DisengagementRemarks) ? "" : $", DisengagementRemarks = '{Utils.SQLSerialize(s.DisengagementRemarks)}'")} WHERE (StaffId = '{s.Transactor.UniversalId}');" + "\n";
            // fn picks the insert or the update with no existence test around them.
            var sql = fn == SyncFunctions.Insert ? insert : update;
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = s.StaffId, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Users are keyed by UserId holding the user's universal id as it is, with no refresh or
        /// computed fallback.
        /// </summary>
        public void Generate(UserView user, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Users;
            if (fn == SyncFunctions.Delete)
            {
                GenerateForDelete(syncobject, $"DELETE FROM UserRoles WHERE (UserId = '{user.UniversalId}');\n" +
                    $"DELETE FROM Users WHERE (UserId = '{user.UniversalId}');", $"DELETE FROM UserRoles WHERE (UserId = (SELECT TOP(1) TransactorId FROM Transactors WHERE (UniversalId = '{user.UniversalId}')));\n DELETE FROM Users WHERE (UserId = (SELECT TOP(1) TransactorId FROM Transactors WHERE (UniversalId = '{user.UniversalId}'))); ");
                return;
            }
            ClearSimilarQuery(fn, syncobject, user.UserId, 0);
            // INSERT
            var insert = $@"INSERT INTO Users (UserId, Username, Password, Active, EnteredOn, RoleString, GroupId) VALUES ('{user.UniversalId}', '{Utils.SQLSerialize(user.Username)}', '{Utils.SQLSerialize(user.Password)}', {Utils.SQLSerialize(user.Active)}, '{Utils.SQLSerialize(user.EnteredOn)}', '{Utils.SQLSerialize(user.RoleString)}', {(!user.GroupId.HasValue ? "NULL" : "'" + user.GroupUId + "'")})";
            // UPDATE
            var update = $@"UPDATE Users SET Username = '{Utils.SQLSerialize(user.Username)}', Password = '{Utils.SQLSerialize(user.Password)}', Active = {Utils.SQLSerialize(user.Active)}, RoleString = '{Utils.SQLSerialize(user.RoleString)}', GroupId = {(!user.GroupId.HasValue ? "NULL" : "'" + user.GroupUId + "'")} WHERE (UserId = '{user.UniversalId}')";
            var sql = WrapCreateOrUpdateSql(user.UniversalId, "Users", insert, update, "UserId");
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = user.UserId, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }

        /// <summary>
        /// User groups are queued under the Users sync type, with the group's own Id as ObjectId.
        /// </summary>
        public void Generate(UserGroup user, SyncFunctions fn)
        {
            if (!_sync) return;
            var syncobject = SyncObject.Users;
            if(fn == SyncFunctions.Delete)
            {
                // Users are detached from the group before it is deleted, on the cloud by
                // universal id and on outlets through the local Id found by TOP(1).
                GenerateForDelete(syncobject, $"UPDATE Users SET GroupId = NULL WHERE (GroupId = '{user.UniversalId}');\n" +
                    $"DELETE FROM UserGroups WHERE (Id = '{user.UniversalId}');", $"UPDATE Users SET GroupId = NULL WHERE (GroupId = (SELECT TOP(1) Id FROM UserGroups WHERE (UniversalId = '{user.UniversalId}')));\n DELETE FROM UserGroups WHERE (UniversalId = '{user.UniversalId}'); ");
                return;
            }

            ClearSimilarQuery(fn, syncobject, user.Id, 0);
            // INSERT
            var insert = $@"INSERT INTO UserGroups (Id, Description, RoleString) VALUES ('{GetUniversalId(user.Id, _config.OutletId)}', '{Utils.SQLSerialize(user.Description)}', '{Utils.SQLSerialize(user.RoleString)}')";
            // UPDATE
            var update = $@"UPDATE UserGroups SET Description = '{Utils.SQLSerialize(user.Description)}', RoleString = '{Utils.SQLSerialize(user.RoleString)}' WHERE (Id = '{user.UniversalId}')";
            var sql = WrapCreateOrUpdateSql(user.UniversalId, "UserGroups", insert, update);
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncobject, ObjectId = user.Id, FunctionId = (int)fn, Query = sql });
            _db.SubmitChanges();
        }
        

        /// <summary>
        /// Cloud only: removes every invoice and invoice item that this outlet uploaded.
        /// </summary>
        public void GenerateToClearInvoices()
        {
            if (!_sync) return;
            GenerateForDelete(SyncObject.Invoice, $@"DELETE FROM InvoiceItems WHERE (OutletId = {_config.OutletId}); " + "\n" +
                $@"DELETE FROM Invoices WHERE (OutletId = {_config.OutletId}); ", "");
        }
        /// <summary>
        /// Only sales invoices sync. A status other than Served or Proforma turns the call into a
        /// delete, removing the invoice from the cloud.
        /// </summary>
        public void Generate(InvoiceView invoice, List<InvoiceItemView> invoiceItems, SyncFunctions fn)
        {
            if (!_sync) return;
            if (invoice.Type != InvoiceTypes.Sales) return;
            var syncobject = SyncObject.Invoice;
            if (invoice.Status != SalesStatus.Served && invoice.Status != SalesStatus.Proforma)
                fn = SyncFunctions.Delete;
            if (fn == SyncFunctions.Delete)
            {
                // Invoices are keyed on the cloud by this outlet's id plus the local invoice Id,
                // and the empty local statement keeps the delete on the cloud.
                GenerateForDelete(syncobject, $@"DELETE FROM InvoiceItems WHERE (OutletId = {_config.OutletId}) AND (InvoiceId = {invoice.Id}); " + "\n" +
                    $@"DELETE FROM Invoices WHERE (OutletId = {_config.OutletId}) AND (Id = {invoice.Id}); ", "");
                return;
            }
            // Forcing Update means ClearSimilarQuery collapses every pending upload for this
            // invoice into one row, whatever fn the caller passed.
            fn = SyncFunctions.Update;
            ClearSimilarQuery(fn, syncobject, invoice.Id, 0);
            _db.BatchQueries.InsertOnSubmit(new BatchQuery()
            {
                Date = Shared.Now,
                OutletId = 0,
                TypeId = (int)syncobject,
                ObjectId = invoice.Id,
                FunctionId = (int)fn,
                Query = SqlFactory.GetInvoiceUpload(invoice, invoiceItems, _config.OutletId)
            });
            _db.SubmitChanges();
        }
        /// <summary>
        /// Queued for the originating outlet, so the sender's copy of the transfer, found by
        /// TransferNo, is marked Received.
        /// </summary>
        public void GenerateForStatusUpdate(OutletTransfer transfer)
        {
            if (!_sync) return;
            this._db.BatchQueries.InsertOnSubmit(new BatchQuery()
            {
                Date = Shared.Now,
                OutletId = transfer.OriginatingId,
                ObjectId = transfer.TransferId,
                TypeId = (int)SyncObject.TransferStatus,
                FunctionId = (int)SyncFunctions.Update,
                Query = $"UPDATE OutletTransfers SET StatusId = {(int)TransferStatus.Received} WHERE TransferNo = '{Utils.SQLSerialize(transfer.TransferNo)}'",
                Ref = transfer.TransferNo
            });
            this._db.SubmitChanges();
        }

        /// <summary>
        /// Shorthand for the common case: cloud and local tables share one name and the cloud key
        /// column is Id.
        /// </summary>
        private void GenerateForDelete(string universalId, string tableName, SyncObject syncObject)
        {
            GenerateForDelete(universalId, tableName, tableName, syncObject, "Id");
        }
        private void GenerateForDelete(string universalId, string tableName, SyncObject syncObject, string cloudIdName)
        {
            GenerateForDelete(universalId, tableName, tableName, syncObject, cloudIdName);
        }
        /// <summary>
        /// Builds the cloud delete by the chosen key column, and the outlet delete by UniversalId,
        /// e.g. Designations with id "3-5" gives DELETE FROM Designations WHERE Id = '3-5'.
        /// </summary>
        private void GenerateForDelete(string universalId, string cloudTableName, string localTableName, SyncObject syncObject, string cloudIdName)
        {
            GenerateForDelete(syncObject, $"DELETE FROM {cloudTableName} WHERE {cloudIdName} = '{universalId}'", $"DELETE FROM {localTableName} WHERE (UniversalId = '{universalId}')");
        }
        private void GenerateForDelete(SyncObject syncObject, string cloudStatement, string localStatement)
        {
            // includeThisOutlet becomes true only when there is no local statement, in which case
            // no per-outlet rows are built anyway.
            GenerateForStatements(syncObject, cloudStatement, localStatement, string.IsNullOrEmpty(localStatement));
        }

        /// <summary>
        /// Token a local statement may contain; GenerateForStatements replaces it for each outlet,
        /// e.g. OutletId = [_replace_outlet_id_] becomes OutletId = 5 for outlet 5.
        /// </summary>
        public const string OutletIdPlaceholder = "[_replace_outlet_id_]";
        /// <summary>
        /// Every outlet as loaded by the constructor; in the code here it is only used to derive
        /// _outlets.
        /// </summary>
        private readonly List<Outlet> _allOutlets;
        private readonly List<Outlet> _outlets;
        readonly bool _sync;

        /// <summary>
        /// Statements executed on the Db which needs to propagate to other outlets
        /// </summary>
        /// <param name="cloudStatement">Doesn't execute to local computer.</param>
        private void GenerateForStatements(SyncObject syncObject, string cloudStatement, string localStatement, bool includeThisOutlet, bool saveChanges = true)
        {
            // Every row queued here gets FunctionId Delete and ObjectId 0, even when the statement
            // is an insert such as a log or price-date refresh, so ClearSimilarQuery never matches
            // them.
            if(!string.IsNullOrEmpty(cloudStatement))
                _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)syncObject, FunctionId = (int)SyncFunctions.Delete, ObjectId = 0, Query = cloudStatement });
            // Chooses the outlets that receive the local statement; both choices start from
            // _outlets, which the constructor built without this outlet.
            var outletsList = !includeThisOutlet ? _outlets.Where(x => x.OutletId != _config.OutletId) : _outlets;
            if(!string.IsNullOrEmpty(localStatement))
                _db.BatchQueries.InsertAllOnSubmit(outletsList.Select(outlet =>
                    new BatchQuery() { Date = Shared.Now, OutletId = outlet.OutletId, TypeId = (int)syncObject, FunctionId = (int)SyncFunctions.Delete, ObjectId = 0, Query = localStatement.Replace(OutletIdPlaceholder, outlet.OutletId.ToString()) }));
            // Passing saveChanges false lets a caller queue further rows and persist them together
            // with one submit.
            if(saveChanges)
                _db.SubmitChanges();
        }
        /// <summary>
        /// Queues three rows: cloud scripts that add any missing products and staff referenced by
        /// the transfer, then the receiving script for the destination outlet.
        /// </summary>
        public void Generate(OutletTransferViewModel transfer)
        {
            if (!_sync) return;
            // These rows get no FunctionId or ObjectId, so they keep their default values.
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)SyncObject.RefreshProduct, Query = GenerateForProductsUpdate(transfer.Items.Select(x => x.ProductId).ToList()) });
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)SyncObject.RefreshStaff, Query = GenerateForStaffUpdate(transfer.Items.Select(x => x.StaffId).ToList()) });
            // Ref carries the TransferNo so the row can be traced back to its transfer.
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = transfer.Transfer.DestinationId, TypeId = (int)SyncObject.OutletTransfer, ObjectId = transfer.Transfer.TransferId, Query = GetTransferSQL(transfer), Ref = transfer.Transfer.TransferNo });
            _db.SubmitChanges();
        }
        public void GenerateTransferCommand(IEnumerable<OutletTransferViewModel> transfers)
        {
            Generate(transfers);
        }
        /// <summary>
        /// Each transfer is queued and submitted on its own, so a failure part way through leaves
        /// the earlier transfers queued.
        /// </summary>
        public void Generate(IEnumerable<OutletTransferViewModel> transfers)
        {
            if (!_sync) return;
            foreach (var transfer in transfers)
            {
                Generate(transfer);
            }
        }
        /// <summary>
        /// Builds the script the destination outlet runs to book the received stock.
        /// </summary>
        string GetTransferSQL(OutletTransferViewModel transfer)
        {
            string name = "";
            try
            {
                // Any failure leaves the name empty; it is only used in the JSON comment appended
                // at the end.
                name = Shared.GetOutlet(_config.OutletId).Description;
            }
            catch { }
            StringBuilder sql = new StringBuilder();
            // The TransferNo test makes the script a no-op when it runs again on an outlet that
            // already recorded the transfer.
            sql.Append($"IF NOT EXISTS(SELECT * FROM OutletTransfers WHERE TransferNo = '{Utils.SQLSerialize(transfer.Transfer.TransferNo)}')\nBEGIN\n\n");
            // The inserts run in one transaction; the CATCH block below rolls it back and
            // rethrows, so a failure leaves none of this transfer behind.
            sql.Append("BEGIN TRANSACTION\n");
            sql.Append("BEGIN TRY\n\n");
            sql.Append("DECLARE @transferid int;\n");
            // Received stock goes into the store returned by dbo.GetFirstShop on the destination.
            sql.Append("DECLARE @storeid int = dbo.GetFirstShop();\n\n");
            sql.Append($"INSERT INTO OutletTransfers (DestinationId, OriginatingId, StatusId, TransferNo, Date, Username) " +
                $@"VALUES ({transfer.Transfer.DestinationId}, {transfer.Transfer.OriginatingId}, {(int)TransferStatus.Received}," +
                $" '{Utils.SQLSerialize(transfer.Transfer.TransferNo)}', GETDATE(), '{Utils.SQLSerialize(transfer.Transfer.Username)}');" + "\n\n");
            sql.Append($"SET @transferid = dbo.GetTransferId('{Utils.SQLSerialize(transfer.Transfer.TransferNo)}');" + "\n\n");
            foreach (var item in transfer.Items)
            {
                // The item's StockOut is written into the destination's StockIn column and its
                // StockIn into StockOut, e.g. 12 sent out at the origin is booked as 12 in.
                // Product and staff are resolved to local ids from universal ids.
                sql.Append($"INSERT INTO Stocks (StoreId, TypeId, ProductId, StockIn, StockOut, Price, PercentDiscount, " +
                    $@"StaffId, EnteredBy, EnteredOn) VALUES (@storeid, {(int)StockTypes.OutletTransferIn}, " +
                    $@"dbo.GetLocalProductId('{item.ProductUId}'), {item.StockOut}, " +
                    $@"{item.StockIn}, {item.Price}, {item.PercentDiscount}, " +
                    $@"dbo.GetLocalTransactorId('{item.StaffUId}'), '{Utils.SQLSerialize(item.EnteredBy)}', GETDATE());" + "\n");
                // IDENT_CURRENT('Stocks') links the transfer item to the stock row inserted just
                // above.
                sql.Append($"INSERT INTO OutletTransferItems (TransferId, StockId) VALUES (@transferid, IDENT_CURRENT('Stocks'));" + "\n");
                try
                {
                    // Reads, on this outlet's database, the earliest expiry date among the
                    // stock-in records that Margins ties to this item's stock.
                    var ExpiryDate = _repo.Get<DateTime>("SELECT TOP (1) Date FROM ExpiryDates WHERE (StockId " +
                   $"IN (SELECT StockInId FROM Margins WHERE (StockId = {item.StockId}))) " +
                   "ORDER BY Date");
                    // Only dates after 2000-01-01 are copied; others add just a blank line.
                    if (ExpiryDate > new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc))
                    {
                        sql.Append($"INSERT INTO ExpiryDates (Date, StockId) VALUES ('{Utils.SQLSerialize(ExpiryDate)}', IDENT_CURRENT('Stocks'));" + "\n\n");
                    }
                    else
                    {
                        sql.Append("\n");
                    }

                }
                catch { }
            }
            sql.Append($"COMMIT TRANSACTION;" + "\n\n");
            sql.Append($"END TRY" + "\n");
            sql.Append($"BEGIN CATCH" + "\n\n");
            sql.Append($"ROLLBACK TRANSACTION;" + "\n");
            sql.Append($"THROW;" + "\n\n");
            sql.Append($"END CATCH" + "\n\n");
            sql.Append($"END" + "\n\n");

            // The transfer is appended as JSON after a -- prefix, so the target treats it as a
            // comment and does not run it.
            sql.Append("--" + transfer.ToJson(name));
            return sql.ToString();
        }

        /// <summary>
        /// Refunds sync only when web refund authorization is turned on in the config, in addition
        /// to the sync mode.
        /// </summary>
        public void Generate(Refund refund, SyncFunctions fn)
        {
            if (!_sync) return;
            if (!_config.EnableWebRefundAuthorization) return;
            _db.BatchQueries.InsertOnSubmit(new BatchQuery()
            {
                Date = Shared.Now,
                OutletId = 0,
                TypeId = (int)SyncObject.Refund,
                ObjectId = refund.RefundId,
                FunctionId = (int)fn,
                Query = fn == SyncFunctions.Delete ? $"DELETE FROM Refunds WHERE Id = {refund.RefundId} AND OutletId = {_config.OutletId}" :
                "INSERT INTO Refunds (Id, OutletId, ReceiptNo, Amount, ProcessedBy, ProcessedOn, StatusId, JsonItems, EnteredOn) " +
                $@"VALUES ({refund.RefundId}, {_config.OutletId}, '{refund.RefundItems.First().Stock.Journal.ReceiptNo}', {refund.Net}, " +
                $@"'{Utils.SQLSerialize(refund.EnteredBy)}', '{Utils.SQLSerialize(refund.EnteredOn)}', {refund.StatusId}, " +
                $@"'{Tools.RefundsToString(refund.RefundItems.Select(x => new SimpleRefundItem()
                {
                    Code = Utils.SQLSerialize(x.Stock.Product.Code),
                    Description = Utils.SQLSerialize(x.Stock.Product.Description),
                    Price = x.Price,
                    Quantity = x.Quantity,
                }).ToList())}', GETDATE());" + "\n"
            });
            _db.SubmitChanges();
        }
        /// <summary>
        /// The cloud gets SqlFactory's clean-up for the given validity period, and the caller's
        /// local SQL goes to the other outlets.
        /// </summary>
        public void GenerateForInactiveCustomers(string localSql, int validityDays)
        {
            if (!_sync) return;
            GenerateForStatements(SyncObject.Customers, SqlFactory.GetClearCustomersInTheCloudSql(validityDays), localSql, false);
        }
        public string GenerateForProductsUpdate(List<int> productIds)
        {
            // Loads the products from the local database and passes them to the list overload,
            // which also performs the sync check.
            return GenerateForProductsUpdate(_db.Products.Where(x => productIds.Contains(x.ProductId)).ToList());
        }
        /// <summary>
        /// Returns a script that adds any cloud departments, categories, manufacturers, products
        /// and prices that are missing, in that order. A parent row is therefore inserted before
        /// any row that points to it. Rows that already exist are left untouched.
        /// </summary>
        public string GenerateForProductsUpdate(List<Product> products)
        {
            if (!_sync) return string.Empty;
            StringBuilder sqlBuilder = new StringBuilder();
            // Distinct removes repeated entries before each guarded insert is generated, so shared
            // departments appear once.
            sqlBuilder.Append(string.Join("", products.Select(x => x.Category.Department).Distinct().Select(x => "IF NOT EXISTS(SELECT * FROM Departments WHERE Id = '" + x.UniversalId + "') BEGIN INSERT INTO Departments (Id, Description, Taxable, Margin) VALUES ('" + x.UniversalId + "','" + Utils.SQLSerialize(x.Description) + "'," +
                                            $" {Utils.SQLSerialize(x.Taxable)}, {x.Margin}) END;\n").ToArray()));
            sqlBuilder.Append("\n");
            sqlBuilder.Append(string.Join("", products.Select(x => x.Category).Distinct().Select(x => "IF NOT EXISTS(SELECT * FROM Categories WHERE Id = '" + x.UniversalId + "') BEGIN INSERT INTO Categories (Id, Description, DepartmentId, Margin) VALUES ('" + x.UniversalId + "', '" + Utils.SQLSerialize(x.Description) + "'," +
                                            $" '{x.Department.UniversalId}', {x.Margin}) END;\n").ToArray()));
            sqlBuilder.Append("\n");
            sqlBuilder.Append(string.Join("", products.Select(x => x.Manufacturer).Distinct().Select(x => "IF NOT EXISTS(SELECT * FROM Manufacturers WHERE Id = '" + x.UniversalId + "') BEGIN INSERT INTO Manufacturers (Id, Name, UpdatedBy, UpdatedOn) VALUES ('" + x.UniversalId + "', '" + Utils.SQLSerialize(x.Name) + $"', '{Utils.SQLSerialize(x.UpdatedBy)}', GETDATE()) END;\n").ToArray()));
            sqlBuilder.Append("\n");
            // Unlike the regular product upsert, this insert omits BrandId and the formula.
            sqlBuilder.Append(string.Join("", products.ToList().Select(x => "IF NOT EXISTS(SELECT * FROM Products WHERE Id = '" + x.UniversalId + "') BEGIN INSERT INTO Products (Id, ManufacturerId, Code, Description, Price, CategoryId, Active, UpdatedBy, UpdatedOn, GenericName, Cost, Unit, AllowFractions, Taxable, Watched, Online, RawMaterial, Produce, RecurringQty, Markup, ValbeVanId, ValbeVanNum, ValbeVanDen) VALUES ('" + x.UniversalId + $"', '{x.Manufacturer.UniversalId}', '{Utils.SQLSerialize(x.Code)}'," +
                                            $" '{Utils.SQLSerialize(x.Description)}', {x.Price}, '{x.Category.UniversalId}', {Utils.SQLSerialize(x.Active)}," +
                                            $" '{Utils.SQLSerialize(x.UpdatedBy)}', GETDATE(), '{Utils.SQLSerialize(x.GenericName)}', {x.Cost}, '{Utils.SQLSerialize(x.Unit)}'," +
                                            $" {Utils.SQLSerialize(x.AllowFractions)}, {Utils.SQLSerialize(x.Taxable)}, {Utils.SQLSerialize(x.Watched)}, {Utils.SQLSerialize(x.Online)}, {Utils.SQLSerialize(x.RawMaterial)}, {Utils.SQLSerialize(x.Produce)}," +
                                            $" {x.RecurringQty}, {x.Markup}, {x.ValbeVanId}, {x.ValbeVanNum}, {x.ValbeVanDen}) END;\n").ToArray()));
            sqlBuilder.Append("\n");
            // All price tiers of all listed products are gathered and guarded by their own Id.
            sqlBuilder.Append(string.Join("", products.SelectMany(x => x.Prices).ToList().Select(x => "IF NOT EXISTS(SELECT * FROM Prices WHERE Id = '" + x.UniversalId + "') BEGIN INSERT INTO Prices (Id, Description, ProductId, Quantity, Value, UpdatedOn) VALUES ('" + x.UniversalId + "', '" + Utils.SQLSerialize(x.Description) + "'," +
                                            $" '{x.Product.UniversalId}', {x.Quantity}, {x.Value}, GETDATE()) END;\n").ToArray()));
            sqlBuilder.Append("\n");
            return sqlBuilder.ToString();
        }
        public string GenerateForStaffUpdate(List<int> staffIds)
        {
            return GenerateForStaffUpdate(_db.Staffs.Where(x => staffIds.Contains(x.StaffId)).ToList());
        }
        /// <summary>
        /// Builds the same kind of insert-if-missing script for staff: transactor rows first, then
        /// Staffs rows keyed by the transactor's universal id.
        /// </summary>
        public string GenerateForStaffUpdate(List<Staff> staffs)
        {
            if (!_sync) return string.Empty;
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(string.Join("", staffs.Select(x => x.Transactor).Distinct().Select(x => "IF NOT EXISTS(SELECT * FROM Transactors WHERE Id = '" + x.UniversalId + "') BEGIN INSERT INTO Transactors (FirstName, LastName, Address, MobileNo, EmailAddress, UpdatedBy, UpdatedOn, Id) VALUES ('" + Utils.SQLSerialize(x.FirstName) + "', '" + Utils.SQLSerialize(x.LastName) + "', '" + Utils.SQLSerialize(x.Address) + "', '" + Utils.SQLSerialize(x.MobileNo) + "', '" + Utils.SQLSerialize(x.EmailAddress) + $"', '{Utils.SQLSerialize(x.UpdatedBy)}', GETDATE(), '{x.UniversalId}') END;\n").ToArray()));
            sqlBuilder.Append("\n");
            // DateOfBirth and DisengagementRemarks columns are added only when they have values,
            // as in the staff insert above.
            sqlBuilder.Append(string.Join("", staffs.ToList().Select(x => "IF NOT EXISTS(SELECT * FROM Staffs WHERE StaffId = '" + x.Transactor.UniversalId + $"') BEGIN INSERT INTO Staffs (StaffId{(!x.DateOfBirth.HasValue ? "" : ", DateOfBirth")}, QualificationId, DesignationId, ResumedOn, Active, OutletId, Disengaged{(String.IsNullOrEmpty(x.DisengagementRemarks) ? "" : ", DisengagementRemarks")}) VALUES ('" + x.Transactor.UniversalId + "'" + $"{(!x.DateOfBirth.HasValue ? "" : ", '" + Utils.SQLSerialize(x.DateOfBirth.Value) + "'")}," +
                                            $" {x.QualificationId}, '{x.Designation.UniversalId}', '{Utils.SQLSerialize(x.ResumedOn)}', {Utils.SQLSerialize(x.Active)}," +
                                            $@" {x.OutletId}, {Utils.SQLSerialize(x.Disengaged)}{(String.IsNullOrEmpty(x.DisengagementRemarks) ? "" : $", '{Utils.SQLSerialize(x.DisengagementRemarks)}'")}) END;" + "\n").ToArray()));
            sqlBuilder.Append("\n");
            return sqlBuilder.ToString();
        }

        /// <summary>
        /// Sets each product's cloud cost to the posted stock price; when two stocks name the same
        /// product, the later statement wins when the script runs.
        /// </summary>
        public void GenerateForPriceUpdateAfterPosting(List<Stock> stocks,string productLogSql, string username)
        {
            if (!_sync) return;
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)SyncObject.OutletPrices, ObjectId = 0, FunctionId = (int)SyncFunctions.Update, Query = string.Join("", stocks.Select(x => $@"UPDATE Products Set Cost = {x.Price}, UpdatedBy = '{Utils.SQLSerialize(username)}', UpdatedOn = GETDATE() " + $@"WHERE Id = '{x.Product.UniversalId}';" + "\n").ToArray()) });

            // The log SQL goes to the other outlets without a submit, so one SubmitChanges below
            // saves both parts.
            GenerateForStatements(SyncObject.Log, "", productLogSql, false, false);

            _db.SubmitChanges();
        }
        /// <summary>
        /// Runs immediately as a DELETE on the local queue, so it only removes rows that were
        /// already submitted. The generators here always pass outlet 0, so only cloud rows are
        /// cleared.
        /// </summary>
        public void ClearSimilarQuery(SyncFunctions fn, SyncObject type, int objectId, int outletId)
        {
            if (!_sync) return;
            _db.ExecuteCommand($"DELETE FROM BatchQueries WHERE (OutletId = { outletId }) " +
            	$"AND (TypeId = { (int)type }) AND (ObjectId = { objectId }) AND (FunctionId = { (int)fn });" + "\n");
        }
        /// <summary>
        /// For id "3-45" and table Accounts the result reads IF NOT EXISTS(SELECT * FROM Accounts
        /// WHERE Id = '3-45') BEGIN insert END ELSE BEGIN update END; idName changes the key column
        /// for tables keyed differently.
        /// </summary>
        public string WrapCreateOrUpdateSql(string id, string tableName, string insertStatement, string updateStatement, string idName = "Id") => $"IF NOT EXISTS(SELECT * FROM {tableName} WHERE {idName} = '{id}') BEGIN\n{insertStatement}\nEND\nELSE BEGIN\n{updateStatement}\nEND";
        #endregion
        /// <summary>
        /// Merges categories into model: the cloud repoints products to the surviving category,
        /// then deletes the others. The caller's localSql goes to the other outlets. This overload
        /// and the other merge overloads below do not check the sync mode.
        /// </summary>
        public void Generate(Category model, List<Category> models, string localSql)
        {
            // Removes the survivor from the list, so it is neither repointed to itself nor
            // deleted.
            models = models.Where(x => x.CategoryId != model.CategoryId).ToList();
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)SyncObject.Categories, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.CategoryId, Query = "UPDATE Products SET CategoryId = '" + model.UniversalId + "' WHERE CategoryId IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");" + "\n" + "DELETE FROM Categories WHERE Id IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");" });
            _db.BatchQueries.InsertAllOnSubmit(_outlets.Where(x => x.OutletId != _config.OutletId).Select(outlet =>
                new BatchQuery() { Date = Shared.Now, OutletId = outlet.OutletId, TypeId = (int)SyncObject.Categories, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.CategoryId, Query = localSql }));
            _db.SubmitChanges();
        }
        /// <summary>
        /// Services and categories are repointed to the surviving department before the merged
        /// departments are deleted.
        /// </summary>
        public void Generate(Department model, List<Department> models, string localSql)
        {
            models = models.Where(x => x.DepartmentId != model.DepartmentId).ToList();
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)SyncObject.Departments, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.DepartmentId, Query = "UPDATE Services SET DepartmentId = '" + model.UniversalId + "' WHERE DepartmentId IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");" + "\n" + "UPDATE Categories SET DepartmentId = '" + model.UniversalId + "' WHERE DepartmentId IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");" + "\n" + "DELETE FROM Departments WHERE Id IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");" });
            _db.BatchQueries.InsertAllOnSubmit(_outlets.Where(x => x.OutletId != _config.OutletId).Select(outlet =>
                new BatchQuery() { Date = Shared.Now, OutletId = outlet.OutletId, TypeId = (int)SyncObject.Departments, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.DepartmentId, Query = localSql }));
            _db.SubmitChanges();
        }
        /// <summary>
        /// Products are repointed to the surviving manufacturer before the merged manufacturers are
        /// deleted.
        /// </summary>
        public void Generate(Manufacturer model, List<Manufacturer> models, string localSql)
        {
            models = models.Where(x => x.ManufacturerId != model.ManufacturerId).ToList();
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)SyncObject.Manufacturers, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.ManufacturerId, Query = "UPDATE Products SET ManufacturerId = '" + model.UniversalId + "' WHERE ManufacturerId IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");" + "\n" + "DELETE FROM Manufacturers WHERE Id IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");" });
            _db.BatchQueries.InsertAllOnSubmit(_outlets.Where(x => x.OutletId != _config.OutletId).Select(outlet =>
                new BatchQuery() { Date = Shared.Now, OutletId = outlet.OutletId, TypeId = (int)SyncObject.Manufacturers, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.ManufacturerId, Query = localSql }));
            _db.SubmitChanges();
        }
        /// <summary>
        /// Stock rows are repointed to the surviving product. Then the merged products' outlet
        /// prices, profile entries, price tiers, wholesale items and tags are removed before the
        /// products themselves.
        /// </summary>
        public void Generate(ProductView model, List<ProductView> models, string localSql)
        {
            models = models.Where(x => x.ProductId != model.ProductId).ToList();
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)SyncObject.Products, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.ProductId, Query = "UPDATE Stocks SET ProductId = '" + model.UniversalId + "' WHERE ProductId IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");" + "\n" + "DELETE FROM OutletPrices WHERE ProductId IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");\nDELETE FROM PriceProfileProducts WHERE ProductId IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");\nDELETE FROM Prices WHERE ProductId IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");\nDELETE FROM WholesaleItems WHERE ProductId IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");\nDELETE FROM ProductTags WHERE ProductId IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");\nDELETE FROM Products WHERE Id IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");" });
            _db.BatchQueries.InsertAllOnSubmit(_outlets.Where(x => x.OutletId != _config.OutletId).Select(outlet =>
                new BatchQuery() { Date = Shared.Now, OutletId = outlet.OutletId, TypeId = (int)SyncObject.Products, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.ProductId, Query = localSql }));
            _db.SubmitChanges();
        }
        /// <summary>
        /// Journal service lines are repointed to the surviving service before the merged services
        /// are deleted.
        /// </summary>
        public void Generate(Service model, List<Service> models, string localSql)
        {
            models = models.Where(x => x.ServiceId != model.ServiceId).ToList();
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)SyncObject.Services, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.ServiceId, Query = "UPDATE JournalServices SET ServiceId = '" + model.UniversalId + "' WHERE ServiceId IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");" + "\n" + "DELETE FROM Services WHERE Id IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");" });
            _db.BatchQueries.InsertAllOnSubmit(_outlets.Where(x => x.OutletId != _config.OutletId).Select(outlet =>
                new BatchQuery() { Date = Shared.Now, OutletId = outlet.OutletId, TypeId = (int)SyncObject.Services, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.ServiceId, Query = localSql }));
            _db.SubmitChanges();
        }
        /// <summary>
        /// Ledger rows are repointed to the surviving account before the merged accounts are
        /// deleted.
        /// </summary>
        public void Generate(AccountView model, List<AccountView> models, string localSql)
        {
            models = models.Where(x => x.AccountId != model.AccountId).ToList();
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)SyncObject.Accounts, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.AccountId, Query = "UPDATE Ledgers SET AccountId = '" + model.UniversalId + "' WHERE AccountId IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");" + "\n" + "DELETE FROM Accounts WHERE Id IN (" + string.Join(",", models.Select(x => "'" + x.UniversalId + "'")) + ");" });
            _db.BatchQueries.InsertAllOnSubmit(_outlets.Where(x => x.OutletId != _config.OutletId).Select(outlet =>
                new BatchQuery() { Date = Shared.Now, OutletId = outlet.OutletId, TypeId = (int)SyncObject.Accounts, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.AccountId, Query = localSql }));
            _db.SubmitChanges();
        }
        public void Generate(TransactorView model, List<TransactorView> models, string localSql)
        {
            models = models.Where(x => x.TransactorId != model.TransactorId).ToList();
            // The quoted id list is built once and reused by every statement below, e.g. ids "3-1"
            // and "3-2" give '3-1','3-2'.
            string ids = string.Join(",", models.Select(x => "'" + x.UniversalId + "'"));
            // Journals are repointed to the surviving transactor. Then the merged transactors'
            // guest, patient, customer, supplier and tag rows are removed before the Transactors
            // rows.
            _db.BatchQueries.InsertOnSubmit(new BatchQuery() { Date = Shared.Now, OutletId = 0, TypeId = (int)SyncObject.Transactors, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.TransactorId, Query = $"UPDATE Journals SET TransactorId = '{model.UniversalId}' WHERE TransactorId IN ({ids});"
                + "\n" + $"DELETE FROM Guests WHERE Id IN ({ids});"
                + "\n" + $"DELETE FROM Patients WHERE Id IN ({ids});"
                + "\n" + $"DELETE FROM Customers WHERE CustomerId IN ({ids});"
                + "\n" + $"DELETE FROM Suppliers WHERE SupplierId IN ({ids});"
                + "\n" + $"DELETE FROM TransactorTags WHERE TransactorId IN ({ids});"
                + "\n" + $"DELETE FROM Transactors WHERE Id IN ({ids});"
            });
            _db.BatchQueries.InsertAllOnSubmit(_outlets.Where(x => x.OutletId != _config.OutletId).Select(outlet =>
                new BatchQuery() { Date = Shared.Now, OutletId = outlet.OutletId, TypeId = (int)SyncObject.Transactors, FunctionId = (int)SyncFunctions.Merge, ObjectId = model.TransactorId, Query = localSql }));
            _db.SubmitChanges();
        }
    }
}
