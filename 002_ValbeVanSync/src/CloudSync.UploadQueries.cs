/*
 * Builds a full upload of the local database as SQL Server script text, split into batches and
 * returned as one dictionary entry per batch. Each section reads a whole local table into memory
 * and cuts it into slices of _batchSize rows. Each row becomes an IF NOT EXISTS check followed by
 * an INSERT, keyed on the row's id, so running a batch again adds only missing rows and leaves
 * existing remote rows unchanged. Stores also get one delete statement for remote stores of this
 * outlet that are missing locally. The method only builds text; apart from optionally emptying the
 * local BatchQueries table, it runs nothing itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Sync.Entities.Local;

namespace ValbeVan.Sync
{
    public partial class CloudSync
    {
        /// <summary>
        /// Returns a map from batch name to script. Names are the section prefix plus a zero-based
        /// batch index, such as Products-0 and Products-1, plus one fixed Clear-Stale-Stores entry.
        /// A table with no rows adds no key, so when every table is empty the result is an empty
        /// dictionary. When clearQue is true, every row of the local BatchQueries table is deleted
        /// first, and that delete stays in place if a later step throws.
        /// </summary>
        public Dictionary<string, string> GenerateAllObjectsUploadQuery(bool clearQue = false)
        {
            // A new dictionary is made on each call. Each section uses its own prefix with
            // distinct indices, so Dictionary.Add never meets a duplicate key here.
            var batchQueries = new Dictionary<string, string>();

            // This runs against the local database at once, before any table is read. The batches
            // built below are returned, not written into BatchQueries by this method.
            if (clearQue)
                _localdb.ExecuteCommand("DELETE FROM BatchQueries;");

            #region Outlets

            // ToList loads the whole table once, so the Skip and Take slices below work on the
            // in-memory list.
            var outlets = _localdb.Outlets.ToList();

            // The batch count is the row count divided by _batchSize, rounded up. For example, 250
            // rows with a batch size of 100 give 2.5, ceiling 3, so batches 0, 1 and 2 hold rows
            // 0-99, 100-199 and 200-249. The double cast stops integer division from dropping the
            // last partial batch, and zero rows give zero batches. Every section below repeats
            // this loop and relies on _batchSize being above zero.
            for (var i = 0; i < Math.Ceiling((double)outlets.Count / _batchSize); i++)
            {
                // OutletId is written bare as a number. Description, Active, CustomerId and
                // IsFranchise go through Common.Utils.SQLSerialize and are wrapped in quotes. Each
                // statement ends with a semicolon and a newline, so joining with an empty
                // separator gives one multi-statement script per batch.
                batchQueries.Add(String.Format("Outlets-{0}", i),
                    String.Join("", outlets
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => String.Format("IF NOT EXISTS(SELECT * FROM Outlets WHERE OutletId = {0}) BEGIN ", x.OutletId) +
                        "INSERT INTO Outlets (OutletId, Description, Active, CustomerId, IsFranchise) " +
                        String.Format("VALUES ({0}, '{1}', '{2}',", x.OutletId, Common.Utils.SQLSerialize(x.Description), Common.Utils.SQLSerialize(x.Active)) +
                        " '" + Common.Utils.SQLSerialize(x.CustomerId) + "', '" + Common.Utils.SQLSerialize(x.IsFranchise) + "') END;\n")
                    ));
            }

            #endregion

            #region Stores

            var stores = _localdb.Stores.ToList();

            // This is guarded because an empty IN list is invalid T-SQL, so with no local stores
            // no remote store is deleted. Example: outlet 12 with local store ids 1, 4 and 7 gives
            // DELETE FROM Stores WHERE OutletId = 12 AND Id NOT IN (1,4,7);. That removes every
            // other store of outlet 12 and leaves other outlets alone.
            if (stores.Count > 0)
                batchQueries.Add("Clear-Stale-Stores", String.Format("DELETE FROM Stores WHERE OutletId = {0} ", _localConfig.OutletId) +
                                                       "AND Id NOT IN (" + String.Join(",", stores.Select(x => x.StoreId)) + ");\n");

            // Unlike the other sections, existence is tested on the pair of StoreId and the
            // configured outlet, so the same store number can exist under several outlets.
            for (var i = 0; i < Math.Ceiling((double)stores.Count / _batchSize); i++)
            {
                // OutletId comes from _localConfig rather than from the row. AllowSales is written
                // unquoted, and UpdatedOn takes the server clock through GETDATE() instead of a
                // local value.
                batchQueries.Add(String.Format("Stores-{0}", i),
                    String.Join("", stores
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => String.Format("IF NOT EXISTS(SELECT * FROM Stores WHERE Id = {0} AND OutletId = {1}) BEGIN ", x.StoreId, _localConfig.OutletId) +
                        "INSERT INTO Stores (Id, OutletId, Description, AllowSales, UpdatedBy, UpdatedOn) " +
                        String.Format("VALUES ({0}, {1}, '{2}',", x.StoreId, _localConfig.OutletId, Common.Utils.SQLSerialize(x.Name)) +
                        " " + Common.Utils.SQLSerialize(x.AllowSales) +
                        ", '" + Common.Utils.SQLSerialize(x.UpdatedBy) + "', GETDATE()) END;\n")
                    ));
            }

            #endregion

            #region Departments

            var departments = _localdb.Departments.ToList();

            for (var i = 0; i < Math.Ceiling((double)departments.Count / _batchSize); i++)
            {
                // Departments are keyed on UniversalId, written quoted. Taxable goes through
                // SQLSerialize but stays unquoted, and Margin is written bare through
                // String.Format.
                batchQueries.Add(String.Format("Departments-{0}", i),
                    String.Join("", departments
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Departments WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO Departments (Id, Description, Taxable, Margin) " +
                        "VALUES ('" + x.UniversalId + "','" + Common.Utils.SQLSerialize(x.Description) + "', " +
                        String.Format("{0}, {1}) END;\n", Common.Utils.SQLSerialize(x.Taxable), x.Margin))
                    ));
            }

            #endregion

            #region Categories

            var categories = _localdb.Categories.ToList();

            for (var i = 0; i < Math.Ceiling((double)categories.Count / _batchSize); i++)
            {
                // x.Department must be loaded and non-null. A category without one throws
                // NullReferenceException while String.Join runs, which aborts the whole method and
                // returns nothing. The same holds for every navigation property read below, such
                // as Manufacturer, Category, Product, PriceProfile, Transactor and Staff.
                batchQueries.Add(String.Format("Categories-{0}", i),
                    String.Join("", categories
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Categories WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO Categories (Id, Description, DepartmentId, Margin) " +
                        "VALUES ('" + x.UniversalId + "', '" + Common.Utils.SQLSerialize(x.Description) + "', " + 
                        String.Format("'{0}', {1}) END;\n", x.Department.UniversalId, x.Margin))
                    ));
            }

            #endregion

            #region Manufacturers

            var manufacturers = _localdb.Manufacturers.ToList();

            for (var i = 0; i < Math.Ceiling((double)manufacturers.Count / _batchSize); i++)
            {
                // Manufacturers carry no parent reference, and their UpdatedOn is set on the
                // server by GETDATE().
                batchQueries.Add(String.Format("Manufacturers-{0}", i),
                    String.Join("", manufacturers
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Manufacturers WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO Manufacturers (Id, Name, UpdatedBy, UpdatedOn) " +
                        "VALUES ('" + x.UniversalId + "', '" + Common.Utils.SQLSerialize(x.Name) + "', " +
                        "'" + Common.Utils.SQLSerialize(x.UpdatedBy) + "', GETDATE()) END;\n")
                    ));
            }

            #endregion

            #region Brands

            var brands = _localdb.Brands.ToList();

            for (var i = 0; i < Math.Ceiling((double)brands.Count / _batchSize); i++)
            {
                // Unlike most sections, Brands send their own local UpdatedOn through SQLSerialize
                // in quotes instead of GETDATE(). Each brand reads both Manufacturer and Category
                // for its foreign ids.
                batchQueries.Add(String.Format("Brands-{0}", i),
                    String.Join("", brands
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Brands WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO Brands (Id, Code, Description, ManufacturerId, CategoryId, UpdatedBy, UpdatedOn) " +
                        "VALUES ('" + x.UniversalId + "', '" + Common.Utils.SQLSerialize(x.Code) + "', '" + Common.Utils.SQLSerialize(x.Description) +
                        "', '" + x.Manufacturer.UniversalId + "', '" + x.Category.UniversalId + "', '" + Common.Utils.SQLSerialize(x.UpdatedBy) +
                        "', '" + Common.Utils.SQLSerialize(x.UpdatedOn) + "') END;\n")
                    ));
            }

            #endregion

            #region Products

            var products = _localdb.Products.ToList();

            for (var i = 0; i < Math.Ceiling((double)products.Count / _batchSize); i++)
            {
                // The column list and the VALUES list must stay aligned at twenty-one entries
                // each, so adding a column means editing both in step. Price, Cost, RecurringQty,
                // Markup and ValbeVanId are written bare. Active, AllowFractions, Taxable,
                // Watched, Online, RawMaterial and Produce go through SQLSerialize without quotes,
                // and text fields are quoted.
                batchQueries.Add(String.Format("Products-{0}", i),
                    String.Join("", products
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Products WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO Products (Id, ManufacturerId, Code, Description, Price, CategoryId, Active, " +
                        "UpdatedBy, UpdatedOn, GenericName, Cost, Unit, AllowFractions, Taxable, Watched, Online, RawMaterial, " +
                        "Produce, RecurringQty, Markup, ValbeVanId) " +
                        "VALUES ('" + x.UniversalId + "', '" + x.Manufacturer.UniversalId + "', '" + Common.Utils.SQLSerialize(x.Code) + "'," +
                        String.Format(" '{0}', {1}, '{2}',", Common.Utils.SQLSerialize(x.Description), x.Price, x.Category.UniversalId) +
                        " " + Common.Utils.SQLSerialize(x.Active) + ", '" + Common.Utils.SQLSerialize(x.UpdatedBy) + "', GETDATE(), '" + Common.Utils.SQLSerialize(x.GenericName) + "'," +
                        String.Format(" {0}, '{1}', {2}, {3},", x.Cost, Common.Utils.SQLSerialize(x.Unit), Common.Utils.SQLSerialize(x.AllowFractions), Common.Utils.SQLSerialize(x.Taxable)) +
                        " " + Common.Utils.SQLSerialize(x.Watched) + ", " + Common.Utils.SQLSerialize(x.Online) + ", " + Common.Utils.SQLSerialize(x.RawMaterial) + "," +
                        String.Format(" {0}, {1}, {2}, {3}) END;\n", Common.Utils.SQLSerialize(x.Produce), x.RecurringQty, x.Markup, x.ValbeVanId))
                    ));
            }

            #endregion

            #region PriceLevels

            // This reads the local Prices table, but the batch keys use the PriceLevels prefix.
            var prices = _localdb.Prices.ToList();

            for (var i = 0; i < Math.Ceiling((double)prices.Count / _batchSize); i++)
            {
                // Each price points at its product through x.Product.UniversalId. Quantity and
                // Value are bare numbers, and UpdatedOn comes from GETDATE().
                batchQueries.Add(String.Format("PriceLevels-{0}", i),
                    String.Join("", prices
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Prices WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO Prices (Id, Description, ProductId, Quantity, Value, UpdatedOn) " +
                        "VALUES ('" + x.UniversalId + "', '" + Common.Utils.SQLSerialize(x.Description) + "'," +
                        String.Format(" '{0}', {1}, {2}, GETDATE()) END;\n", x.Product.UniversalId, x.Quantity, x.Value))
                    ));
            }

            #endregion

            #region PriceProfiles

            var priceProfiles = _localdb.PriceProfiles.ToList();

            for (var i = 0; i < Math.Ceiling((double)priceProfiles.Count / _batchSize); i++)
            {
                // ModeId is stored as a number and is also cast to Common.ProductSelectMode. That
                // cast value is passed with CorrespondingId to GetCorrespondingUId, and whatever
                // that call returns is written in quotes as CorrespondingId. Pricing and Rate are
                // bare, and IsManual goes through SQLSerialize unquoted.
                batchQueries.Add(String.Format("PriceProfiles-{0}", i),
                    String.Join("", priceProfiles
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM PriceProfiles WHERE (Id = '" + x.UniversalId + "')) BEGIN " +
                        "INSERT INTO PriceProfiles (Id, Description, ModeId, CorrespondingId, Pricing, Rate, IsManual, UpdatedBy, UpdatedOn)" +
                        String.Format(" VALUES ('{0}', '{1}', {2},", x.UniversalId, Common.Utils.SQLSerialize(x.Description), x.ModeId) +
                        String.Format(" '{0}', {1}, {2},", GetCorrespondingUId((Common.ProductSelectMode) x.ModeId, x.CorrespondingId), x.Pricing, x.Rate) +
                        " " + Common.Utils.SQLSerialize(x.IsManual) + ", '" + Common.Utils.SQLSerialize(x.UpdatedBy) + "', " +
                        "GETDATE()) END;\n")
                    ));
            }

            #endregion

            #region PriceProfileProducts

            var priceProfileProducts = _localdb.PriceProfileProducts.ToList();

            for (var i = 0; i < Math.Ceiling((double)priceProfileProducts.Count / _batchSize); i++)
            {
                // PriceProfileProducts have no id of their own. Existence is tested on the pair of
                // profile and product UniversalIds, so a product can appear in several profiles
                // but only once per profile. PreferredPrice is written bare.
                batchQueries.Add(String.Format("PriceProfileProducts-{0}", i),
                    String.Join("", priceProfileProducts
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM PriceProfileProducts WHERE (ProfileId = '" + x.PriceProfile.UniversalId + "') AND " +
                                     "(ProductId = '" + x.Product.UniversalId + "')) BEGIN " +
                        "INSERT INTO PriceProfileProducts (ProfileId, ProductId, PreferredPrice, UpdatedBy, UpdatedOn) " +
                        String.Format("VALUES ('{0}', '{1}', {2}, ", x.PriceProfile.UniversalId, x.Product.UniversalId, x.PreferredPrice) +
                        "'" + Common.Utils.SQLSerialize(x.UpdatedBy) + "', GETDATE()) END;\n")));
            }

            #endregion

            #region Services

            var services = _localdb.Services.ToList();

            for (var i = 0; i < Math.Ceiling((double)services.Count / _batchSize); i++)
            {
                // Services reference a department through x.Department.UniversalId. Cost, Price
                // and Active are unquoted, and UpdatedBy is quoted inside the same format string.
                batchQueries.Add(String.Format("Services-{0}", i),
                    String.Join("", services
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Services WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO Services (Id, Code, Description, DepartmentId, Cost, Price, Active, " +
                        "UpdatedBy, UpdatedOn) " +
                        "VALUES ('" + x.UniversalId + "', '" + Common.Utils.SQLSerialize(x.Code) + "', '" + Common.Utils.SQLSerialize(x.Description) +
                        "', " + String.Format("'{0}', {1}, {2}, {3}, '{4}', GETDATE()) END;\n", x.Department.UniversalId, 
                        x.Cost, x.Price, Common.Utils.SQLSerialize(x.Active), Common.Utils.SQLSerialize(x.UpdatedBy)))
                    ));
            }

            #endregion

            #region WholesaleItems

            // The local set is named WholeSales, while the remote table and the batch prefix are
            // WholesaleItems.
            var wholesaleItems = _localdb.WholeSales.ToList();

            for (var i = 0; i < Math.Ceiling((double)wholesaleItems.Count / _batchSize); i++)
            {
                // Each item is tied to a product through x.Product.UniversalId. Quantity and Price
                // are bare, Active goes through SQLSerialize unquoted, and UpdatedOn comes from
                // GETDATE().
                batchQueries.Add(String.Format("WholesaleItems-{0}", i),
                    String.Join("", wholesaleItems
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM WholesaleItems WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO WholesaleItems (Id, ProductId, Code, Description, Quantity, Price, Active, UpdatedBy, UpdatedOn)" +
                        String.Format(" VALUES ('{0}', '{1}', '{2}', '{3}', {4}, {5}, {6}, '{7}', GETDATE()) ",
                            x.UniversalId, x.Product.UniversalId, Common.Utils.SQLSerialize(x.Code), Common.Utils.SQLSerialize(x.Description), x.Quantity, x.Price, Common.Utils.SQLSerialize(x.Active), Common.Utils.SQLSerialize(x.UpdatedBy)) +
                        "END;\n")));
            }

            #endregion

            #region Transactors

            #region Accounts

            var accounts = _localdb.Accounts.ToList();

            for (var i = 0; i < Math.Ceiling((double)accounts.Count / _batchSize); i++)
            {
                // NominalId and TypeId are written as bare numbers; only Id and Description are
                // quoted.
                batchQueries.Add(String.Format("Accounts-{0}", i),
                    String.Join("", accounts
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Accounts WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO Accounts (Id, Description, NominalId, TypeId)" +
                        String.Format(" VALUES ('{0}', '{1}', {2}, {3}) ", x.UniversalId, Common.Utils.SQLSerialize(x.Description), x.NominalId, x.TypeId) +
                        "END;\n")));
            }

            #endregion

            #region AccountItems

            var accountItems = _localdb.AccountItems.ToList();

            for (var i = 0; i < Math.Ceiling((double)accountItems.Count / _batchSize); i++)
            {
                // This follows the Accounts pattern without a nominal id: Id and Description are
                // quoted, and TypeId is bare.
                batchQueries.Add(String.Format("AccountItems-{0}", i),
                    String.Join("", accountItems
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM AccountItems WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO AccountItems (Id, Description, TypeId) " +
                        String.Format("VALUES ('{0}', '{1}', {2}) END;\n", x.UniversalId, Common.Utils.SQLSerialize(x.Description), x.TypeId))
                    ));
            }

            #endregion

            #region Designations

            var designations = _localdb.Designations.ToList();

            for (var i = 0; i < Math.Ceiling((double)designations.Count / _batchSize); i++)
            {
                // Designations have only an id and a description. Staffs below refer to them
                // through x.Designation.UniversalId.
                batchQueries.Add(String.Format("Designations-{0}", i),
                    String.Join("", designations
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Designations WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO Designations (Id, Description) VALUES ('" + x.UniversalId + "', '" + Common.Utils.SQLSerialize(x.Description) + "') END;\n")
                    ));
            }

            #endregion

            #region Transactors

            var transactors = _localdb.Transactors.ToList();

            for (var i = 0; i < Math.Ceiling((double)transactors.Count / _batchSize); i++)
            {
                // Transactors hold the shared personal fields. Suppliers, Customers, Patients,
                // Staffs and Users below use the linked transactor's UniversalId as their own key
                // rather than a separate id.
                batchQueries.Add(String.Format("Transactors-{0}", i),
                    String.Join("", transactors
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Transactors WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO Transactors (Id, FirstName, LastName, Address, MobileNo, EmailAddress, UpdatedBy, UpdatedOn) " +
                        "VALUES ('" + x.UniversalId + "', '" + Common.Utils.SQLSerialize(x.FirstName) + "', '" + Common.Utils.SQLSerialize(x.LastName) + "', '" +
                        Common.Utils.SQLSerialize(x.Address) + "', '" + Common.Utils.SQLSerialize(x.MobileNo) + "', '" + Common.Utils.SQLSerialize(x.EmailAddress) + "', '" +
                        Common.Utils.SQLSerialize(x.UpdatedBy) + "', GETDATE()) END;\n")));
            }

            #endregion

            #region Suppliers

            var suppliers = _localdb.Suppliers.ToList();

            for (var i = 0; i < Math.Ceiling((double)suppliers.Count / _batchSize); i++)
            {
                // The key is SupplierId, which is the transactor's UniversalId; the only other
                // column is Rep.
                batchQueries.Add(String.Format("Suppliers-{0}", i),
                    String.Join("", suppliers
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Suppliers WHERE SupplierId = '" + x.Transactor.UniversalId + "') BEGIN " +
                        "INSERT INTO Suppliers (SupplierId, Rep) VALUES ('" + x.Transactor.UniversalId + "', '" + Common.Utils.SQLSerialize(x.Rep) + "') END;\n")
                    ));
            }

            #endregion

            #region Customers

            var customers = _localdb.Customers.ToList();

            for (var i = 0; i < Math.Ceiling((double)customers.Count / _batchSize); i++)
            {
                // CreatedOn comes from the local row and is quoted, not taken from GETDATE().
                // CreditLimit and DaysLimit are bare numbers, and Active is unquoted.
                batchQueries.Add(String.Format("Customers-{0}", i),
                    String.Join("", customers
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Customers WHERE CustomerId = '" + x.Transactor.UniversalId + "') BEGIN " +
                        "INSERT INTO Customers (CustomerId, CreditLimit, DaysLimit, CreatedOn, Active, Code) " +
                        String.Format("VALUES ('{0}', {1}, {2}, '{3}',", x.Transactor.UniversalId, x.CreditLimit, x.DaysLimit, Common.Utils.SQLSerialize(x.CreatedOn)) +
                        " " + Common.Utils.SQLSerialize(x.Active) + ", '" + Common.Utils.SQLSerialize(x.Code) + "') END;\n")));
            }

            #endregion

            #region Patients

            var patients = _localdb.Patients.ToList();

            for (var i = 0; i < Math.Ceiling((double)patients.Count / _batchSize); i++)
            {
                // The key goes through two steps, Customer then Transactor, so both must be
                // loaded. Both CreatedOn and UpdatedOn come from the local row. GenderId,
                // MaritalId, BloodGroupId, GenotypeId and the serialized Insurrance value are
                // unquoted.
                batchQueries.Add(String.Format("Patients-{0}", i),
                    String.Join("", patients
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Patients WHERE Id = '" + x.Customer.Transactor.UniversalId + "') BEGIN " +
                        "INSERT INTO Patients (Id, BirthDate, GenderId, MaritalId, BloodGroupId, GenotypeId, Insurrance, NOKName, NOKPhone, NOKRelationship, " +
                        "CreatedOn, UpdatedOn) " +
                        String.Format("VALUES ('{0}', '{1}', {2},", x.Customer.Transactor.UniversalId, Common.Utils.SQLSerialize(x.BirthDate), x.GenderId) +
                        String.Format(" {0}, {1}, {2}, {3},", x.MaritalId, x.BloodGroupId, x.GenotypeId, Common.Utils.SQLSerialize(x.Insurrance)) +
                        " '" + Common.Utils.SQLSerialize(x.NOKName) + "', '" + Common.Utils.SQLSerialize(x.NOKPhone) + "', '" + Common.Utils.SQLSerialize(x.NOKRelationship) + "', '" +
                        Common.Utils.SQLSerialize(x.CreatedOn) + "', '" + Common.Utils.SQLSerialize(x.UpdatedOn) + "') END;\n")));
            }

            #endregion

            #region Staffs

            var staffs = _localdb.Staffs.ToList();

            for (var i = 0; i < Math.Ceiling((double)staffs.Count / _batchSize); i++)
            {
                // OutletId here is the row's own value, not the _localConfig.OutletId used for
                // Stores. QualificationId is numeric, while DesignationId is the designation's
                // UniversalId in quotes.
                batchQueries.Add(String.Format("Staffs-{0}", i),
                    String.Join("", staffs
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Staffs WHERE StaffId = '" + x.Transactor.UniversalId + "') BEGIN " +
                        "INSERT INTO Staffs (StaffId, QualificationId, DesignationId, ResumedOn, Active, OutletId, Disengaged, DisengagementRemarks) " +
                        String.Format("VALUES ('{0}', {1}, '{2}',", x.Transactor.UniversalId, x.QualificationId, x.Designation.UniversalId) +
                        String.Format(" '{0}', {1}, {2}, {3},", Common.Utils.SQLSerialize(x.ResumedOn), Common.Utils.SQLSerialize(x.Active), x.OutletId, Common.Utils.SQLSerialize(x.Disengaged)) +
                        " '" + Common.Utils.SQLSerialize(x.DisengagementRemarks) + "') END;\n")));
            }

            #endregion

            #region UserGroups

            var userGroups = _localdb.UserGroups.ToList();

            for (var i = 0; i < Math.Ceiling((double)userGroups.Count / _batchSize); i++)
            {
                // UserGroups send Description and RoleString as quoted text next to their
                // UniversalId.
                batchQueries.Add(String.Format("UserGroups-{0}", i),
                    String.Join("", userGroups
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM UserGroups WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO UserGroups (Id, Description, RoleString) " +
                        "VALUES ('" + x.UniversalId + "', '" + Common.Utils.SQLSerialize(x.Description) + "', '" + Common.Utils.SQLSerialize(x.RoleString) + "') END;\n")
                    ));
            }

            #endregion

            #region Users

            var users = _localdb.Users.ToList();

            for (var i = 0; i < Math.Ceiling((double)users.Count / _batchSize); i++)
            {
                // UserId is reached through Staff and then Transactor. UserGroup is the one
                // navigation property checked for null: a user with no group gets the literal NULL
                // for GroupId instead of a quoted id. EnteredOn is set by GETDATE().
                batchQueries.Add(String.Format("Users-{0}", i),
                    String.Join("", users
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM Users WHERE UserId = '" + x.Staff.Transactor.UniversalId + "') BEGIN " +
                        "INSERT INTO Users (UserId, Username, Password, RoleString, GroupId, Active, EnteredOn) " +
                        "VALUES ('" + x.Staff.Transactor.UniversalId + "', '" + Common.Utils.SQLSerialize(x.Username) + "', '" + Common.Utils.SQLSerialize(x.Password) + "', '" +
                        Common.Utils.SQLSerialize(x.RoleString) + "', " + (x.UserGroup == null ? "NULL" : "'" + x.UserGroup.UniversalId + "'") + ", " + 
                        Common.Utils.SQLSerialize(x.Active) + ", GETDATE()) END;\n")));
            }

            #endregion

            #endregion

            #region CustomTags

            var customTags = _localdb.CustomTags.ToList();

            for (var i = 0; i < Math.Ceiling((double)customTags.Count / _batchSize); i++)
            {
                // TypeId is written bare, and Multi goes through SQLSerialize without quotes.
                batchQueries.Add(String.Format("CustomTags-{0}", i),
                    String.Join("", customTags
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM CustomTags WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO CustomTags (Id, TypeId, Description, Multi) " +
                        String.Format("VALUES ('{0}', {1}, '{2}', {3}) END;\n", x.UniversalId, x.TypeId, Common.Utils.SQLSerialize(x.Description), 
                        Common.Utils.SQLSerialize(x.Multi)))
                    ));
            }

            #endregion

            #region CustomTagItems

            var customTagItems = _localdb.CustomTagItems.ToList();

            for (var i = 0; i < Math.Ceiling((double)customTagItems.Count / _batchSize); i++)
            {
                // Each item points to its tag through x.CustomTag.UniversalId. Because CustomTags
                // are built just above, tags come before their items in the build order.
                batchQueries.Add(String.Format("CustomTagItems-{0}", i),
                    String.Join("", customTagItems
                        .Skip(i * _batchSize)
                        .Take(_batchSize)
                        .Select(x => "IF NOT EXISTS(SELECT * FROM CustomTagItems WHERE Id = '" + x.UniversalId + "') BEGIN " +
                        "INSERT INTO CustomTagItems (Id, TagId, Description) VALUES ('" + x.UniversalId + "', '" + x.CustomTag.UniversalId + "', '" +
                        Common.Utils.SQLSerialize(x.Description) + "') END;\n")
                    ));
            }

            #endregion

            // Sections are added with parent tables first, for example Departments before
            // Categories and Products before PriceLevels. Dictionary does not promise to enumerate
            // in insertion order, so that order holds only if the caller imposes it when running
            // the batches.
            return batchQueries;
        }
    }
}
