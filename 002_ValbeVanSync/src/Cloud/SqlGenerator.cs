/*
 * Builds T-SQL text that copies master data and transactions between a local database and a cloud
 * database, in both directions. The private Add...ToBatch helpers run on the local server, which
 * renders one guarded INSERT statement per row for the cloud tables. GenerateAllObjectsUploadQuery
 * calls those helpers in a fixed order and collects their output into one dictionary of batches,
 * keyed by entity name and batch number. The public Query...SyncStatementsAsync methods run on the
 * cloud server, which renders per-row insert-or-update statements written against the local
 * tables, some narrowed to recent changes by lastRunIsToday and lastDate. The GenerateQuery
 * overloads build scripts in C# from in-memory models, escaping text through SqlText.
 */
using System.Text;
using Microsoft.EntityFrameworkCore;
using ValbeVan.Common.Desktop;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Models;
using ValbeVan.Common.Utilities;
using ValbeVan.Sync.Data.Cloud;
using ValbeVan.Sync.Data.Cloud.Entities;
using ValbeVan.Sync.Data.Local;
using ValbeVan.Sync.Data.Local.Entities;
using ValbeVan.Sync.Web.SqlGenerators;

// ReSharper disable StringLiteralTypo

namespace ValbeVan.Sync.Cloud;

/// <summary>
/// The class has no fields, so each method works only from its arguments and the data services it
/// is given, and nothing carries over from one call to the next.
/// </summary>
public static class SqlGenerator
{
    /// <summary>
    /// Turns every local Outlets row into a cloud insert guarded by IF NOT EXISTS on OutletId, and
    /// stores the results in sqls in batches keyed Outlets-0, Outlets-1 and so on. An outlet that
    /// already exists in the cloud is never modified by these statements; only missing ones are
    /// added.
    /// </summary>
    private static async Task AddOutletsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        // The string concatenation is evaluated by the local server, so each result row is already
        // one complete statement. REPLACE(x, '''', '''''') doubles embedded single quotes, so
        // O'Brien is written as O''Brien and stays inside its literal. A NULL CustomerId is
        // emitted as the bare keyword NULL rather than a quoted string. Columns not wrapped in
        // ISNULL, such as Description here, are concatenated directly. Under T-SQL's default
        // CONCAT_NULL_YIELDS_NULL setting, a NULL in such a column makes that row's whole
        // statement NULL.
        var outlets = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Outlets WHERE OutletId = ' + CAST(OutletId AS varchar) + ') BEGIN ' +\n" +
             "    'INSERT INTO Outlets (OutletId, Description, Active, CustomerId, IsFranchise) ' +\n" +
             "    'VALUES (' + CAST(OutletId AS varchar) + ', ''' + REPLACE(Description, '''', '''''') + ''', ''' + CAST(Active AS varchar) + ''', ' + (CASE WHEN CustomerId IS NULL THEN 'NULL' ELSE '''' + REPLACE(CustomerId, '''', '''''') + '''' END) + ', ''' + CAST(IsFranchise AS varchar) + ''') END;'\n" +
             "FROM Outlets"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        // The statements are paired with their position and grouped by index / batchSize. With
        // batchSize 3 and 7 statements, the indexes 0 to 6 give group numbers 0,0,0,1,1,1,2, so
        // three batches of 3, 3 and 1 statements result, each joined by newlines. batchSize must
        // be positive, because 0 makes the integer division throw DivideByZeroException once the
        // groups are enumerated. The counter i numbers batches, not rows.
        var i = 0;
        // Enumerating the grouped sequence is what actually runs the LINQ pipeline. If the query
        // returned no rows, there are no groups and no key is added for this entity.
        foreach (var item in outlets)
        {
            // The post-increment gives the first batch the suffix 0. Keys are unique only within
            // one call, so adding the same prefix twice to one dictionary would make
            // Dictionary.Add throw ArgumentException.
            sqls.Add($"Outlets-{i++}", item);
        }
    }

    /// <summary>
    /// Sends only transactors that also appear in vw_ValidTransactorIds, enforced by the inner join
    /// on TransactorId = ValidId. The cloud row is keyed by the text UniversalId, so the existence
    /// check compares Id with a quoted string. The localConfig parameter is not read in this body.
    /// </summary>
    private static async Task AddTransactorsToBatch(IDataService<LocalDbContext> localdb, int batchSize, AppConfig localConfig, Dictionary<string, string> sqls)
    {
        // Address, MobileNo and EmailAddress fall back to empty strings through ISNULL. TaxNumber
        // keeps a real NULL through the CASE, which emits the keyword NULL or a quoted,
        // quote-doubled value. The local UpdatedOn is not sent; the statement stamps UpdatedOn
        // with GETDATE(), evaluated when the generated insert itself runs on the cloud server.
        var transactors = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Transactors WHERE Id = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Transactors (Id, FirstName, LastName, Address, MobileNo, EmailAddress, UpdatedBy, UpdatedOn, TaxNumber) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ''' + REPLACE(FirstName, '''', '''''') + ''', ''' + REPLACE(LastName, '''', '''''') + ''', ''' + \n" +
             "    REPLACE(ISNULL(Address, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(MobileNo, ''), '''', '''''') + ''', ''' + \n" +
             "    REPLACE(ISNULL(EmailAddress, ''), '''', '''''') + ''', ''' + REPLACE(UpdatedBy, '''', '''''') + ''', GETDATE(), ' + \n" +
             "    CASE WHEN TaxNumber IS NULL THEN 'NULL' ELSE '''' + REPLACE(TaxNumber, '''', '''''') + '''' END + ') END;'\n" +
             "FROM vw_Transactors INNER JOIN vw_ValidTransactorIds ON vw_Transactors.TransactorId = vw_ValidTransactorIds.ValidId "))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        // One key is added per batch, named Transactors-0 upward, in the order the local query
        // returned the rows.
        var i = 0;
        foreach (var item in transactors)
        {
            sqls.Add($"Transactors-{i++}", item);
        }
    }

    /// <summary>
    /// Uses the same valid-id filter as transactors, joined on SupplierId. Besides the id, only Rep
    /// is sent, with its quotes doubled. The cloud SupplierId receives the view's UniversalId as a
    /// quoted string, and the existence check compares against the same value.
    /// </summary>
    private static async Task AddSuppliersToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var suppliers = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Suppliers WHERE SupplierId = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Suppliers (SupplierId, Rep) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ''' + REPLACE(Rep, '''', '''''') + ''') END;'\n" +
             "FROM vw_Suppliers INNER JOIN vw_ValidTransactorIds ON vw_Suppliers.SupplierId = vw_ValidTransactorIds.ValidId "))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        // Batch keys here are Suppliers-0, Suppliers-1 and so on, independent of the counters used
        // for other entities.
        var i = 0;
        foreach (var item in suppliers)
        {
            sqls.Add($"Suppliers-{i++}", item);
        }
    }

    /// <summary>
    /// Only customers listed in vw_ValidTransactorIds are sent. CreditLimit and DaysLimit go in as
    /// unquoted numbers, and CreatedOn is written as quoted text in CONVERT style 120, yyyy-mm-dd
    /// hh:mi:ss. Code is concatenated with its quotes doubled but without an ISNULL fallback.
    /// </summary>
    private static async Task AddCustomersToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        // Active is not copied from the view. It is recomputed as 1 when the row's Id appears
        // among local Customers rows with Active = 1, and 0 otherwise. So a customer that is
        // missing from the local Customers table, or inactive there, arrives in the cloud as
        // inactive.
        var customers = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Customers WHERE CustomerId = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Customers (CustomerId, CreditLimit, DaysLimit, CreatedOn, Active, Code) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ' + CAST(CreditLimit AS varchar) + ', ' + CAST(DaysLimit AS varchar) + ', ''' + \n" +
             "    CONVERT(varchar, CreatedOn, 120) + ''', ' + CAST(CASE WHEN Id IN (SELECT CustomerId FROM Customers WHERE Active = 1) THEN 1 ELSE 0 END AS varchar) + ', ''' + \n" +
             "    REPLACE(Code, '''', '''''') + ''') END;'\n" +
             "FROM vw_Customers INNER JOIN vw_ValidTransactorIds ON vw_Customers.Id = vw_ValidTransactorIds.ValidId "))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        // Each batch becomes one dictionary entry named Customers-n.
        var i = 0;
        foreach (var item in customers)
        {
            sqls.Add($"Customers-{i++}", item);
        }
    }

    /// <summary>
    /// Unlike most helpers, this one also emits a clean-up statement before the store inserts, and
    /// scopes every statement to the outlet configured in localConfig, because store ids are only
    /// unique within an outlet.
    /// </summary>
    private static async Task AddStoresToBatch(IDataService<LocalDbContext> localdb, int batchSize, AppConfig localConfig, Dictionary<string, string> sqls)
    {
        // Local store ids, for example 1, 2 and 5, become DELETE FROM Stores WHERE OutletId =
        // <configured outlet> AND Id NOT IN (1,2,5); that deletes cloud stores of this outlet that
        // no longer exist locally. With no local stores the delete is skipped entirely. So an
        // empty local table never removes the outlet's cloud stores, and an empty NOT IN () list
        // is never produced.
        var idList = await localdb.QueryAsync<int>("SELECT StoreId FROM Stores");
        if (idList.Count > 0)
            sqls.Add("Clear-Stale-Stores", $"DELETE FROM Stores WHERE OutletId = {localConfig.OutletId} " +
                                           $"AND Id NOT IN ({string.Join(",", idList)});\n");
        // The outlet id is inlined by C# interpolation into both the existence check and the
        // VALUES list, so the guard matches on Id and OutletId together. UpdatedOn is stamped with
        // GETDATE() on the cloud side, while AllowSales goes in as an unquoted number.
        var stores = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             $"    'IF NOT EXISTS(SELECT * FROM Stores WHERE Id = ' + CAST(StoreId AS varchar) + ' AND OutletId = {localConfig.OutletId}) BEGIN ' +\n" +
             "    'INSERT INTO Stores (Id, OutletId, Description, AllowSales, UpdatedBy, UpdatedOn) ' +\n" +
             $"    'VALUES (' + CAST(StoreId AS varchar) + ', {localConfig.OutletId}, ''' + REPLACE(Name, '''', '''''') + ''', ' + \n" +
             "    CAST(AllowSales AS varchar) + ', ''' + REPLACE(UpdatedBy, '''', '''''') + ''', GETDATE()) END;'\n" +
             "FROM Stores"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        // These batches are added after Clear-Stale-Stores, under keys Stores-0 upward.
        var i = 0;
        foreach (var item in stores)
        {
            sqls.Add($"Stores-{i++}", item);
        }
    }

    /// <summary>
    /// Departments are keyed in the cloud by their UniversalId. Taxable and Margin are written as
    /// unquoted CAST text, so they land as numeric literals rather than strings.
    /// </summary>
    private static async Task AddDepartmentsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var departments = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Departments WHERE Id = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Departments (Id, Description, Taxable, Margin) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ''' + REPLACE(Description, '''', '''''') + ''', ' + \n" +
             "    CAST(Taxable AS varchar) + ', ' + CAST(Margin AS varchar) + ') END;'\n" +
             "FROM Departments"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        // Batch keys follow the Departments-n pattern.
        var i = 0;
        foreach (var item in departments)
        {
            sqls.Add($"Departments-{i++}", item);
        }
    }

    /// <summary>
    /// The inner join on the local DepartmentId lets the statement send the department's
    /// UniversalId instead of the local number. The cloud category therefore refers to its
    /// department by the same key that AddDepartmentsToBatch writes. A category whose department
    /// row is missing locally produces no statement at all.
    /// </summary>
    private static async Task AddCategoriesToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var categories = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Categories WHERE Id = ''' + Categories.UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Categories (Id, Description, DepartmentId, Margin) ' +\n" +
             "    'VALUES (''' + Categories.UniversalId + ''', ''' + REPLACE(Categories.Description, '''', '''''') + ''', ''' + \n" +
             "    Departments.UniversalId + ''', ' + CAST(Categories.Margin AS varchar) + ') END;'\n" +
             "FROM Categories \n" +
             "INNER JOIN Departments ON Categories.DepartmentId = Departments.DepartmentId"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        // Batch keys follow the Categories-n pattern.
        var i = 0;
        foreach (var item in categories)
        {
            sqls.Add($"Categories-{i++}", item);
        }
    }

    /// <summary>
    /// Name and UpdatedBy are quote-escaped without an ISNULL fallback. UpdatedOn is not copied but
    /// set to the cloud server's GETDATE() when each insert runs.
    /// </summary>
    private static async Task AddManufacturersToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var manufacturers = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Manufacturers WHERE Id = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Manufacturers (Id, Name, UpdatedBy, UpdatedOn) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ''' + REPLACE(Name, '''', '''''') + ''', ''' + \n" +
             "    REPLACE(UpdatedBy, '''', '''''') + ''', GETDATE()) END;'\n" +
             "FROM Manufacturers"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in manufacturers)
        {
            sqls.Add($"Manufacturers-{i++}", item);
        }
    }

    /// <summary>
    /// vw_Brands already supplies ManufacturerUId and CategoryUId, so no joins are needed here.
    /// Unlike the manufacturer upload, the local UpdatedOn is kept and sent as style-120 text.
    /// </summary>
    private static async Task AddBrandsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var brands = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Brands WHERE Id = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Brands (Id, Code, Description, ManufacturerId, CategoryId, UpdatedBy, UpdatedOn) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ''' + REPLACE(Code, '''', '''''') + ''', ''' + \n" +
             "    REPLACE(Description, '''', '''''') + ''', ''' + ManufacturerUId + ''', ''' + \n" +
             "    CategoryUId + ''', ''' + REPLACE(UpdatedBy, '''', '''''') + ''', ''' + CONVERT(varchar, UpdatedOn, 120) + ''') END;'\n" +
             "FROM vw_Brands"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in brands)
        {
            sqls.Add($"Brands-{i++}", item);
        }
    }

    /// <summary>
    /// Each vw_Products row becomes a guarded insert with ManufacturerUId and CategoryUId as the
    /// cloud foreign keys. The local CostPrice is written into the cloud Cost column, and UpdatedOn
    /// is replaced by GETDATE() on the cloud side. All the flag and numeric columns go in as
    /// unquoted CAST text, and an existing cloud product is never updated by these statements.
    /// </summary>
    private static async Task AddProductsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var products = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Products WHERE Id = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Products (Id, ManufacturerId, Code, Description, Price, CategoryId, Active, ' +\n" +
             "    'UpdatedBy, UpdatedOn, GenericName, Cost, Unit, AllowFractions, Taxable, Watched, ' +\n" +
             "    'Online, RawMaterial, Produce, RecurringQty, Markup, ValbeVanId) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ''' + ManufacturerUId + ''', ''' + REPLACE(Code, '''', '''''') + ''', ''' + \n" +
             "    REPLACE(Description, '''', '''''') + ''', ' + CAST(Price AS varchar) + ', ''' + CategoryUId + ''', ' + \n" +
             "    CAST(Active AS varchar) + ', ''' + REPLACE(UpdatedBy, '''', '''''') + ''', GETDATE(), ''' + REPLACE(GenericName, '''', '''''') + ''', ' + \n" +
             "    CAST(CostPrice AS varchar) + ', ''' + REPLACE(Unit, '''', '''''') + ''', ' + CAST(AllowFractions AS varchar) + ', ' + \n" +
             "    CAST(Taxable AS varchar) + ', ' + CAST(Watched AS varchar) + ', ' + CAST(Online AS varchar) + ', ' + \n" +
             "    CAST(RawMaterial AS varchar) + ', ' + CAST(Produce AS varchar) + ', ' + CAST(RecurringQty AS varchar) + ', ' + \n" +
             "    CAST(Markup AS varchar) + ', ' + CAST(ValbeVanId AS varchar) + ') END;'\n" +
             "FROM vw_Products"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        // Batch keys follow the Products-n pattern.
        var i = 0;
        foreach (var item in products)
        {
            sqls.Add($"Products-{i++}", item);
        }
    }

    /// <summary>
    /// Local Prices rows are joined to Products, so ProductId is sent as the product's UniversalId
    /// rather than the local number. A NULL description becomes an empty string. The batches are
    /// keyed PriceLevels-n even though the target table is Prices.
    /// </summary>
    private static async Task AddPriceLevelsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var prices = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Prices WHERE Id = ''' + Prices.UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Prices (Id, Description, ProductId, Quantity, Value, UpdatedOn) ' +\n" +
             "    'VALUES (''' + Prices.UniversalId + ''', ''' + REPLACE(ISNULL(Prices.Description, ''), '''', '''''') + ''', ''' + \n" +
             "    Products.UniversalId + ''', ' + CAST(Prices.Quantity AS varchar) + ', ' + CAST(Prices.Value AS varchar) + ', GETDATE()) END;'\n" +
             "FROM Prices \n" +
             "INNER JOIN Products ON Prices.ProductId = Products.ProductId"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in prices)
        {
            sqls.Add($"PriceLevels-{i++}", item);
        }
    }

    /// <summary>
    /// CorrespondingId is sent exactly as stored locally, or as an empty string when NULL, with no
    /// key translation. ModeId, Pricing, Rate and IsManual go in as unquoted numbers.
    /// </summary>
    private static async Task AddPriceProfilesToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var priceProfiles = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM PriceProfiles WHERE Id = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO PriceProfiles (Id, Description, ModeId, CorrespondingId, Pricing, Rate, IsManual, UpdatedBy, UpdatedOn) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ''' + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', ' + \n" +
             "    CAST(ModeId AS varchar) + ', ''' + REPLACE(ISNULL(CorrespondingId, ''), '''', '''''') + ''', ' + CAST(Pricing AS varchar) + ', ' + \n" +
             "    CAST(Rate AS varchar) + ', ' + CAST(IsManual AS varchar) + ', ''' + REPLACE(ISNULL(UpdatedBy, ''), '''', '''''') + ''', GETDATE()) END;'\n" +
             "FROM PriceProfiles"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in priceProfiles)
        {
            sqls.Add($"PriceProfiles-{i++}", item);
        }
    }

    /// <summary>
    /// A profile-product row is identified by the pair of ProfileId and ProductId, so the existence
    /// check tests both. Both values are universal ids obtained by joining the local PriceProfiles
    /// and Products tables, and a row whose profile or product is missing locally is dropped by
    /// those inner joins.
    /// </summary>
    private static async Task AddPriceProfileProductsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var profileProducts = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM PriceProfileProducts WHERE (ProfileId = ''' + PriceProfiles.UniversalId + ''') AND (ProductId = ''' + Products.UniversalId + ''')) BEGIN ' +\n" +
             "    'INSERT INTO PriceProfileProducts (ProfileId, ProductId, PreferredPrice, UpdatedBy, UpdatedOn) ' +\n" +
             "    'VALUES (''' + PriceProfiles.UniversalId + ''', ''' + Products.UniversalId + ''', ' + \n" +
             "    CAST(PriceProfileProducts.PreferredPrice AS varchar) + ', ''' + REPLACE(ISNULL(PriceProfileProducts.UpdatedBy, ''), '''', '''''') + ''', GETDATE()) END;'\n" +
             "FROM PriceProfileProducts \n" +
             "INNER JOIN PriceProfiles ON PriceProfileProducts.ProfileId = PriceProfiles.ProfileId \n" +
             "INNER JOIN Products ON PriceProfileProducts.ProductId = Products.ProductId"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        // Batch keys follow the PriceProfileProducts-n pattern.
        var i = 0;
        foreach (var item in profileProducts)
        {
            sqls.Add($"PriceProfileProducts-{i++}", item);
        }
    }

    /// <summary>
    /// NominalId and TypeId are copied as plain numbers with no translation, and Description falls
    /// back to an empty string.
    /// </summary>
    private static async Task AddAccountsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var accounts = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Accounts WHERE Id = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Accounts (Id, Description, NominalId, TypeId) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ''' + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', ' + \n" +
             "    CAST(NominalId AS varchar) + ', ' + CAST(TypeId AS varchar) + ') END;'\n" +
             "FROM Accounts"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        // Batch keys follow the Accounts-n pattern.
        var i = 0;
        foreach (var item in accounts)
        {
            sqls.Add($"Accounts-{i++}", item);
        }
    }

    /// <summary>
    /// Same guarded-insert shape as accounts, with only Description and TypeId besides the id.
    /// </summary>
    private static async Task AddAccountItemsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var accountItems = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM AccountItems WHERE Id = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO AccountItems (Id, Description, TypeId) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ''' + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', ' + \n" +
             "    CAST(TypeId AS varchar) + ') END;'\n" +
             "FROM AccountItems"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in accountItems)
        {
            sqls.Add($"AccountItems-{i++}", item);
        }
    }

    /// <summary>
    /// Only the universal id and Description are sent, with a NULL description becoming an empty
    /// string.
    /// </summary>
    private static async Task AddDesignationsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var designations = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Designations WHERE Id = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Designations (Id, Description) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ''' + REPLACE(ISNULL(Description, ''), '''', '''''') + ''') END;'\n" +
             "FROM Designations"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in designations)
        {
            sqls.Add($"Designations-{i++}", item);
        }
    }

    /// <summary>
    /// The join on the local DepartmentId swaps it for the department's UniversalId. Code,
    /// Description and UpdatedBy are all ISNULL-wrapped, so none of them can turn the statement
    /// into NULL. Cost, Price and Active are written as unquoted numbers.
    /// </summary>
    private static async Task AddServicesToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var services = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Services WHERE Id = ''' + Services.UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Services (Id, Code, Description, DepartmentId, Cost, Price, Active, UpdatedBy, UpdatedOn) ' +\n" +
             "    'VALUES (''' + Services.UniversalId + ''', ''' + REPLACE(ISNULL(Services.Code, ''), '''', '''''') + ''', ''' + \n" +
             "    REPLACE(ISNULL(Services.Description, ''), '''', '''''') + ''', ''' + Departments.UniversalId + ''', ' + \n" +
             "    CAST(Services.Cost AS varchar) + ', ' + CAST(Services.Price AS varchar) + ', ' + \n" +
             "    CAST(Services.Active AS varchar) + ', ''' + REPLACE(ISNULL(Services.UpdatedBy, ''), '''', '''''') + ''', GETDATE()) END;'\n" +
             "FROM Services \n" +
             "INNER JOIN Departments ON Services.DepartmentId = Departments.DepartmentId"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in services)
        {
            sqls.Add($"Services-{i++}", item);
        }
    }

    /// <summary>
    /// Reads the local WholeSales table but writes the cloud WholesaleItems table. ProductId is
    /// translated to Products.UniversalId through the join, so items whose product is missing
    /// locally are skipped.
    /// </summary>
    private static async Task AddWholesaleItemsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var wholeSales = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM WholesaleItems WHERE Id = ''' + WholeSales.UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO WholesaleItems (Id, ProductId, Code, Description, Quantity, Price, Active, UpdatedBy, UpdatedOn) ' +\n" +
             "    'VALUES (''' + WholeSales.UniversalId + ''', ''' + Products.UniversalId + ''', ''' + \n" +
             "    REPLACE(ISNULL(WholeSales.Code, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(WholeSales.Description, ''), '''', '''''') + ''', ' + \n" +
             "    CAST(WholeSales.Quantity AS varchar) + ', ' + CAST(WholeSales.Price AS varchar) + ', ' + \n" +
             "    CAST(WholeSales.Active AS varchar) + ', ''' + REPLACE(ISNULL(WholeSales.UpdatedBy, ''), '''', '''''') + ''', GETDATE()) END;'\n" +
             "FROM WholeSales \n" +
             "INNER JOIN Products ON WholeSales.ProductId = Products.ProductId"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in wholeSales)
        {
            sqls.Add($"WholesaleItems-{i++}", item);
        }
    }

    /// <summary>
    /// Only patients listed in vw_ValidTransactorIds are sent. Missing GenderId, MaritalId,
    /// BloodGroupId and GenotypeId values fall back to 0, and the local ExemptTax value fills the
    /// cloud Insurrance column. BirthDate and CreatedOn are cast to varchar with the server's
    /// default style, not style 120, then quoted; a NULL date becomes an empty string.
    /// </summary>
    private static async Task AddPatientsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var patients = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Patients WHERE Id = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Patients (Id, BirthDate, GenderId, MaritalId, BloodGroupId, GenotypeId, Insurrance, NOKName, NOKPhone, NOKRelationship, CreatedOn, UpdatedOn) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ''' + REPLACE(ISNULL(CAST(BirthDate AS varchar), ''), '''', '''''') + ''', ' + \n" +
             "    CAST(ISNULL(GenderId, 0) AS varchar) + ', ' + CAST(ISNULL(MaritalId, 0) AS varchar) + ', ' + \n" +
             "    CAST(ISNULL(BloodGroupId, 0) AS varchar) + ', ' + CAST(ISNULL(GenotypeId, 0) AS varchar) + ', ' + \n" +
             "    CAST(ISNULL(ExemptTax, 0) AS varchar) + ', ''' + REPLACE(ISNULL(NOKName, ''), '''', '''''') + ''', ''' + \n" +
             "    REPLACE(ISNULL(NOKPhone, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(NOKRelationship, ''), '''', '''''') + ''', ''' + \n" +
             "    REPLACE(ISNULL(CAST(CreatedOn AS varchar), ''), '''', '''''') + ''', GETDATE()) END;'\n" +
             "FROM vw_Patients INNER JOIN vw_ValidTransactorIds ON vw_Patients.Id = vw_ValidTransactorIds.ValidId "))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        // Batch keys follow the Patients-n pattern.
        var i = 0;
        foreach (var item in patients)
        {
            sqls.Add($"Patients-{i++}", item);
        }
    }

    /// <summary>
    /// QualificationId and OutletId fall back to 0 when NULL. DesignationUId is concatenated
    /// without a fallback, and ResumedOn is cast to text in the default style before being quoted.
    /// </summary>
    private static async Task AddStaffsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var staffs = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Staffs WHERE StaffId = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Staffs (StaffId, QualificationId, DesignationId, ResumedOn, Active, OutletId, Disengaged, DisengagementRemarks) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ' + CAST(ISNULL(QualificationId, 0) AS varchar) + ', ''' + \n" +
             "    DesignationUId + ''', ''' + REPLACE(ISNULL(CAST(ResumedOn AS varchar), ''), '''', '''''') + ''', ' + \n" +
             "    CAST(Active AS varchar) + ', ' + CAST(ISNULL(OutletId, 0) AS varchar) + ', ' + \n" +
             "    CAST(Disengaged AS varchar) + ', ''' + REPLACE(ISNULL(DisengagementRemarks, ''), '''', '''''') + ''') END;'\n" +
             "FROM vw_Staffs"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in staffs)
        {
            sqls.Add($"Staffs-{i++}", item);
        }
    }

    /// <summary>
    /// Description and RoleString both fall back to empty strings before their quotes are doubled.
    /// </summary>
    private static async Task AddUserGroupsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var userGroups = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM UserGroups WHERE Id = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO UserGroups (Id, Description, RoleString) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ''' + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', ''' + \n" +
             "    REPLACE(ISNULL(RoleString, ''), '''', '''''') + ''') END;'\n" +
             "FROM vw_UserGroups"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in userGroups)
        {
            sqls.Add($"UserGroups-{i++}", item);
        }
    }

    /// <summary>
    /// GroupUId becomes either a quoted id or the keyword NULL. Password and RoleString are copied
    /// as stored, with their quotes doubled, and EnteredOn is set to the cloud server's GETDATE()
    /// rather than the local value.
    /// </summary>
    private static async Task AddUsersToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var users = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM Users WHERE UserId = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO Users (UserId, Username, Password, RoleString, GroupId, Active, EnteredOn) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ''' + REPLACE(ISNULL(Username, ''), '''', '''''') + ''', ''' + \n" +
             "    REPLACE(ISNULL(Password, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(RoleString, ''), '''', '''''') + ''', ' + \n" +
             "    CASE WHEN GroupUId IS NULL THEN 'NULL' ELSE '''' + GroupUId + '''' END + ', ' + \n" +
             "    CAST(Active AS varchar) + ', GETDATE()) END;'\n" +
             "FROM vw_Users"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in users)
        {
            sqls.Add($"Users-{i++}", item);
        }
    }

    /// <summary>
    /// Joins the statements with newlines in the order given; an empty sequence yields an empty
    /// string. The TransactionUploadBatchModel overload uses this to merge pre-built upload
    /// scripts.
    /// </summary>
    public static string GenerateQuery(IEnumerable<string> queries)
    {
        return string.Join("\n", queries);
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud products to local database
    /// </summary>
    public static async Task<List<string>> QueryProductSyncStatementsAsync(IDataService<CloudDbContext> cloudService, bool lastRunIsToday,
        DateTime lastDate, int outletId)
    {
        // The cloud server renders one upsert per product. If no local row has this UniversalId,
        // the statement inserts one. Otherwise it updates the row, but only where the local
        // UpdatedOn is older than the cloud's, so a local row with an equal or newer time is left
        // alone. Because the update also writes the cloud UpdatedOn, running the same statement
        // again matches nothing. ReorderLevel and OrderQuantity are set to 0 on insert and never
        // touched by the update. p.Id <> '' also excludes NULL ids, since a comparison with NULL
        // is not true.
        var query = new StringBuilder("SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT * FROM Products WHERE UniversalId = ''' + p.Id + ''') ' +\n" +
                                      "    'BEGIN INSERT INTO Products (ManufacturerId, Code, Description, Price, Unit, CategoryId, ' +\n" +
                                      "    'ReorderLevel, OrderQuantity, Active, UpdatedBy, UpdatedOn, GenericName, Cost, UniversalId, ' +\n" +
                                      "    'AllowFractions, Taxable, Watched, Online, RawMaterial, RecurringQty, Markup, ' +\n" +
                                      "    'ValbeVanId, ValbeVanNum, ValbeVanDen, Produce) ' +\n" +
                                      "    'VALUES (dbo.GetLocalManufacturerId(''' + ISNULL(p.ManufacturerId,'') + '''), ''' + REPLACE(ISNULL(p.Code,''), '''', '''''') + ''', ''' + REPLACE(ISNULL(p.Description,''), '''', '''''') + ''', ' +\n" +
                                      "    CAST(p.Price AS varchar) + ', ''' + REPLACE(ISNULL(p.Unit,''), '''', '''''') + ''', dbo.GetLocalCategoryId(''' + ISNULL(p.CategoryId,'') + '''), ' +\n" +
                                      "    '0, 0, ' + CAST(p.Active AS varchar) + ', ''' + REPLACE(ISNULL(p.UpdatedBy,''), '''', '''''') + ''', ''' + CONVERT(varchar, p.UpdatedOn, 120) + ''', ''' + REPLACE(ISNULL(p.GenericName,''), '''', '''''') + ''', ' +\n" +
                                      "    CAST(p.Cost AS varchar) + ', ''' + p.Id + ''', ' +\n" +
                                      "    CAST(p.AllowFractions AS varchar) + ', ' + CAST(p.Taxable AS varchar) + ', ' +\n" +
                                      "    CAST(p.Watched AS varchar) + ', ' + CAST(p.Online AS varchar) + ', ' +\n" +
                                      "    CAST(p.RawMaterial AS varchar) + ', ' + CAST(p.RecurringQty AS varchar) + ', ' +\n" +
                                      "    CAST(p.Markup AS varchar) + ', ' + CAST(p.ValbeVanId AS varchar) + ', ' +\n" +
                                      "    CAST(p.ValbeVanNum AS varchar) + ', ' + CAST(p.ValbeVanDen AS varchar) + ', ' +\n" +
                                      "    CAST(p.Produce AS varchar) + ') END ' +\n" +
                                      "    'ELSE BEGIN UPDATE Products SET ' +\n" +
                                      "    'ManufacturerId = dbo.GetLocalManufacturerId(''' + ISNULL(p.ManufacturerId,'') + '''), ' +\n" +
                                      "    'Code = ''' + REPLACE(ISNULL(p.Code,''), '''', '''''') + ''', ' +\n" +
                                      "    'Description = ''' + REPLACE(ISNULL(p.Description,''), '''', '''''') + ''', ' +\n" +
                                      "    'Unit = ''' + REPLACE(ISNULL(p.Unit,''), '''', '''''') + ''', ' +\n" +
                                      "    'CategoryId = dbo.GetLocalCategoryId(''' + ISNULL(p.CategoryId,'') + '''), ' +\n" +
                                      "    'Active = ' + CAST(p.Active AS varchar) + ', ' +\n" +
                                      "    'UpdatedBy = ''' + REPLACE(ISNULL(p.UpdatedBy,''), '''', '''''') + ''', ' +\n" +
                                      "    'UpdatedOn = ''' + CONVERT(varchar, p.UpdatedOn, 120) + ''', ' +\n" +
                                      "    'GenericName = ''' + REPLACE(ISNULL(p.GenericName,''), '''', '''''') + ''', ' +\n" +
                                      "    'Cost = ' + CAST(p.Cost AS varchar) + ', ' +\n" +
                                      "    'Price = ' + CAST(p.Price AS varchar) + ', ' +\n" +
                                      "    'AllowFractions = ' + CAST(p.AllowFractions AS varchar) + ', ' +\n" +
                                      "    'Taxable = ' + CAST(p.Taxable AS varchar) + ', ' +\n" +
                                      "    'Watched = ' + CAST(p.Watched AS varchar) + ', ' +\n" +
                                      "    'Online = ' + CAST(p.Online AS varchar) + ', ' +\n" +
                                      "    'RawMaterial = ' + CAST(p.RawMaterial AS varchar) + ', ' +\n" +
                                      "    'RecurringQty = ' + CAST(p.RecurringQty AS varchar) + ', ' +\n" +
                                      "    'Markup = ' + CAST(p.Markup AS varchar) + ', ' +\n" +
                                      "    'ValbeVanId = ' + CAST(p.ValbeVanId AS varchar) + ', ' +\n" +
                                      "    'ValbeVanNum = ' + CAST(p.ValbeVanNum AS varchar) + ', ' +\n" +
                                      "    'ValbeVanDen = ' + CAST(p.ValbeVanDen AS varchar) + ', ' +\n" +
                                      "    'Produce = ' + CAST(p.Produce AS varchar) + ' ' +\n" +
                                      "    'WHERE (UniversalId = ''' + p.Id + ''') AND (UpdatedOn < ''' + CONVERT(varchar, p.UpdatedOn, 120) + ''') END;'\n" +
                                      "FROM vw_Products p\n" +
                                      "WHERE (p.Id <> '')");
        // When lastRunIsToday is false, every product with a non-empty Id is returned. When it is
        // true, the result is limited to products changed since lastDate, plus products that have
        // OutletStocks rows at some outlet but none for outletId.
        if (lastRunIsToday)
        {
            // The base text ends with the closing parenthesis of (p.Id <> ''), so the appended AND
            // follows with no space; T-SQL accepts )AND because the parenthesis ends the token.
            // The outer parentheses keep the OR from escaping the earlier Id test. NOLOCK reads
            // OutletStocks without waiting on other sessions' locks.
            query.AppendLine($"AND (p.UpdatedOn >= '{lastDate.SQLSerialize()}' OR (" +
                 $"EXISTS (SELECT 1 FROM OutletStocks os WITH (NOLOCK) WHERE os.ProductId = p.Id) " +
                 $"AND NOT EXISTS (SELECT 1 FROM OutletStocks os WITH (NOLOCK) WHERE os.ProductId = p.Id AND os.OutletId = {outletId})))");
        }

        // Returns the rendered statements as a list, one per qualifying product. An empty list
        // means nothing matched.
        return await cloudService.QueryAsync<string>(query.ToString());
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud manufacturers to local database
    /// </summary>
    public static async Task<List<string>> QueryManufacturerSyncStatementsAsync(IDataService<CloudDbContext> cloudService,
        bool lastRunIsToday, DateTime lastDate)
    {
        // Uses the same insert-or-newer-update pattern as products, keyed on UniversalId, and the
        // update is skipped when the local UpdatedOn is not older. A NULL name or UpdatedBy is
        // written as an empty string.
        var query = new StringBuilder("SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT * FROM Manufacturers WHERE UniversalId = ''' + m.Id + ''') ' +\n" +
                                      "    'BEGIN INSERT INTO Manufacturers (Name, UpdatedBy, UpdatedOn, UniversalId) ' +\n" +
                                      "    'VALUES (''' + REPLACE(ISNULL(m.Name, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(m.UpdatedBy, ''), '''', '''''') + ''', ''' + CONVERT(varchar, m.UpdatedOn, 120) + ''', ''' + m.Id + ''') END ' +\n" +
                                      "    'ELSE ' +\n" +
                                      "    'BEGIN UPDATE Manufacturers SET Name = ''' + REPLACE(ISNULL(m.Name, ''), '''', '''''') + ''', UpdatedBy = ''' + REPLACE(ISNULL(m.UpdatedBy, ''), '''', '''''') + ''', UpdatedOn = ''' + CONVERT(varchar, m.UpdatedOn, 120) + ''' WHERE (UniversalId = ''' + m.Id + ''') AND (UpdatedOn < ''' + CONVERT(varchar, m.UpdatedOn, 120) + ''') END;'\n" +
                                      "FROM vw_Manufacturers m\n" +
                                      "WHERE (m.Id <> '')");
        if (lastRunIsToday)
        {
            // The leading space keeps the appended condition from running into the closing
            // parenthesis. Unlike products, the only incremental rule is UpdatedOn >= lastDate.
            query.Append($" AND m.UpdatedOn >= '{lastDate.SQLSerialize()}'");
        }
        return await cloudService.QueryAsync<string>(query.ToString());
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud departments to local database
    /// </summary>
    public static async Task<List<string>> QueryDepartmentSyncStatementsAsync(IDataService<CloudDbContext> cloudService)
    {
        // Always returns every department with a non-empty id, because there is no date filter.
        // The update has no UpdatedOn guard, so the local Description, Taxable and Margin are
        // overwritten on every run.
        return await cloudService.QueryAsync<string>("SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT * FROM Departments WHERE UniversalId = ''' + d.Id + ''') ' +\n" +
                                      "    'BEGIN INSERT INTO Departments (Description, Taxable, Margin, UniversalId) ' +\n" +
                                      "    'VALUES (''' + REPLACE(ISNULL(d.Description, ''), '''', '''''') + ''', ' + CAST(d.Taxable AS varchar) + ', ' + CAST(d.Margin AS varchar) + ', ''' + d.Id + ''') END ' +\n" +
                                      "    'ELSE ' +\n" +
                                      "    'BEGIN UPDATE Departments SET Description = ''' + REPLACE(ISNULL(d.Description, ''), '''', '''''') + ''', Taxable = ' + CAST(d.Taxable AS varchar) + ', Margin = ' + CAST(d.Margin AS varchar) + ' WHERE (UniversalId = ''' + d.Id + ''') END;'\n" +
                                      "FROM vw_Departments d\n" +
                                      "WHERE (d.Id <> '')");
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud categories to local database
    /// </summary>
    public static async Task<List<string>> QueryCategorySyncStatementsAsync(IDataService<CloudDbContext> cloudService)
    {
        // The local DepartmentId is computed by dbo.GetLocalDepartmentId, which is evaluated when
        // the generated statement executes, from the cloud department id. A NULL cloud
        // DepartmentId is passed as an empty string. Like departments, there is no date filter,
        // and the update always overwrites.
        return await cloudService.QueryAsync<string>("SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT * FROM Categories WHERE UniversalId = ''' + c.Id + ''') ' +\n" +
                                      "    'BEGIN INSERT INTO Categories (Description, DepartmentId, Margin, UniversalId) ' +\n" +
                                      "    'VALUES (''' + REPLACE(ISNULL(c.Description, ''), '''', '''''') + ''', dbo.GetLocalDepartmentId(''' + ISNULL(c.DepartmentId, '') + '''), ' + CAST(c.Margin AS varchar) + ', ''' + c.Id + ''') END ' +\n" +
                                      "    'ELSE ' +\n" +
                                      "    'BEGIN UPDATE Categories SET Description = ''' + REPLACE(ISNULL(c.Description, ''), '''', '''''') + ''', DepartmentId = dbo.GetLocalDepartmentId(''' + ISNULL(c.DepartmentId, '') + '''), Margin = ' + CAST(c.Margin AS varchar) + ' WHERE (UniversalId = ''' + c.Id + ''') END;'\n" +
                                      "FROM vw_Categories c\n" +
                                      "WHERE (c.Id <> '')");
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud product formulas to local database
    /// </summary>
    public static async Task<IEnumerable<string>> QueryProductFormularSyncStatementsAsync(IDataService<CloudDbContext> cloudService,
        bool lastRunIsToday, DateTime lastDate, int outletId)
    {
        // Selects only products that have a non-empty formula string. This base text ends with a
        // space, so the appended AND needs none.
        var formulaQuery = new StringBuilder(
            "SELECT p.Id, p.Formular FROM vw_Products p " +
            "WHERE (p.Id <> '') AND (p.Formular IS NOT NULL AND p.Formular <> '') ");
        // Uses the same incremental rule as QueryProductSyncStatementsAsync: changed since
        // lastDate, or stocked elsewhere but not at outletId. The two result sets therefore cover
        // the same products.
        if (lastRunIsToday)
        {
            formulaQuery.AppendLine($"AND (p.UpdatedOn >= '{lastDate.SQLSerialize()}' OR (" +
                 $"EXISTS (SELECT 1 FROM OutletStocks os WITH (NOLOCK) WHERE os.ProductId = p.Id) " +
                 $"AND NOT EXISTS (SELECT 1 FROM OutletStocks os WITH (NOLOCK) WHERE os.ProductId = p.Id AND os.OutletId = {outletId})))");
        }

        var rows = await cloudService.QueryAsync<ProductFormularRow>(formulaQuery.ToString());
        // The Select is lazy, so no formula is deserialized until the caller enumerates the
        // result. A malformed formula therefore surfaces at enumeration rather than at the await,
        // and enumerating twice rebuilds every statement. Entries for which the builder returns an
        // empty string are dropped.
        return rows.Select(r => BuildFormularStatement(r.Id, r.Formular)).Where(s => !string.IsNullOrEmpty(s));
    }

    /// <summary>
    /// Turns one product's formula into a self-contained replace script. The script looks up the
    /// local product id once into a variable, deletes the existing material lines and formula row,
    /// then inserts the formula and one material line per item.
    /// </summary>
    private static string BuildFormularStatement(string id, string formularString)
    {
        // Returns an empty string when there is no formula text, and the caller filters those out.
        if (string.IsNullOrEmpty(formularString)) return string.Empty;
        var formula = formularString.DeserializeProductFormular();
        // The variable name keeps letters and digits and turns every other character into an
        // underscore, so id a1-b2 yields @ida1_b2. Distinct names let several of these scripts
        // share one batch without repeating a DECLARE. Ids that differ only in other characters,
        // such as a-b and a.b, produce the same name.
        var varName = "@id" + new string(id.Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());
        var sb = new StringBuilder();
        // The id is quote-escaped through SqlText, and dbo.GetLocalProductId is evaluated once
        // here, so every later statement reuses the variable instead of repeating the lookup.
        sb.Append($"DECLARE {varName} int = dbo.GetLocalProductId('{SqlText(id)}');\n");
        // The material rows are removed before the formula row they belong to, and both deletes
        // run before the inserts. Running the script again for the same product therefore replaces
        // the formula instead of duplicating it.
        sb.Append($"DELETE FROM ProductFormulaMaterials WHERE FormulaId = {varName};\n");
        sb.Append($"DELETE FROM ProductFormulas WHERE Id = {varName};\n");
        // formula.Quantity is interpolated by C# as an unquoted numeric literal.
        sb.Append($"INSERT INTO ProductFormulas (Id, Quantity) VALUES ({varName}, {formula.Quantity});\n");
        foreach (var item in formula.Items)
        {
            // Each material id is escaped and translated to a local product id inside the
            // statement. AppendLine ends each insert with the platform newline, while the earlier
            // lines use \n.
            sb.AppendLine($"INSERT INTO ProductFormulaMaterials (FormulaId, MaterialId, Quantity) VALUES ({varName}, dbo.GetLocalProductId('{SqlText(item.Id)}'), {item.Quantity});");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Prepares a value for use inside a T-SQL string literal by doubling its single quotes, so
    /// O'Neil becomes O''Neil. A null value becomes an empty string rather than the word NULL. The
    /// caller supplies the surrounding quotes.
    /// </summary>
    private static string SqlText(object? value)
    {
        return value?.ToString()?.Replace("'", "''") ?? string.Empty;
    }


    /// <summary>
    /// Generates SQL scripts for syncing cloud price levels to local database
    /// </summary>
    public static async Task<List<string>> QueryPriceLevelSyncStatementsAsync(IDataService<CloudDbContext> cloudService,
        bool lastRunIsToday, DateTime lastDate)
    {
        // The batch sent to the cloud begins with a DELETE that removes cloud Prices rows whose Id
        // is empty, and only then runs the SELECT. Only prices whose product has an OutletStocks
        // row at any outlet are emitted. Inserts record UpdatedBy as 'admin', and updates record
        // it as 'system'. The update is skipped unless the local row is older.
        var query = new StringBuilder("DELETE FROM Prices WHERE (Id = '');\n" +
                                      "SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT * FROM Prices WHERE UniversalId = ''' + p.Id + ''') ' +\n" +
                                      "    'BEGIN INSERT INTO Prices (ProductId, Quantity, Value, UpdatedBy, UpdatedOn, Description, UniversalId) ' +\n" +
                                      "    'VALUES (dbo.GetLocalProductId(''' + ISNULL(p.ProductId, '') + '''), ' + CAST(p.Quantity AS varchar) + ', ' + CAST(p.Value AS varchar) + ', ''admin'', ''' + CONVERT(varchar, p.UpdatedOn, 120) + ''', ''' + REPLACE(ISNULL(p.Description, ''), '''', '''''') + ''', ''' + p.Id + ''') END ' +\n" +
                                      "    'ELSE ' +\n" +
                                      "    'BEGIN UPDATE Prices SET ProductId = dbo.GetLocalProductId(''' + ISNULL(p.ProductId, '') + '''), Quantity = ' + CAST(p.Quantity AS varchar) + ', Value = ' + CAST(p.Value AS varchar) + ', UpdatedBy = ''system'', UpdatedOn = ''' + CONVERT(varchar, p.UpdatedOn, 120) + ''', Description = ''' + REPLACE(ISNULL(p.Description, ''), '''', '''''') + ''' WHERE (UniversalId = ''' + p.Id + ''') AND (UpdatedOn < ''' + CONVERT(varchar, p.UpdatedOn, 120) + ''') END;'\n" +
                                      "FROM vw_Prices p\n" +
                                      "WHERE (p.Id <> '')\n" +
                                      "AND (p.ProductId IN (SELECT ProductId FROM OutletStocks WITH (NOLOCK)))");
        // The date condition is appended after the OutletStocks test, so it narrows that set
        // further rather than widening it.
        if (lastRunIsToday)
        {
            query.Append($" AND p.UpdatedOn >= '{lastDate.SQLSerialize()}'");
        }

        return await cloudService.QueryAsync<string>(query.ToString());
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud services to local database
    /// </summary>
    public static async Task<List<string>> QueryServiceSyncStatementsAsync(IDataService<CloudDbContext> cloudService, bool lastRunIsToday,
        DateTime lastDate)
    {
        // Code, Description and UpdatedBy fall back to empty strings, and the department is
        // resolved by dbo.GetLocalDepartmentId when the statement executes. The update is guarded
        // by UpdatedOn like the other dated entities.
        var query = new StringBuilder("SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT * FROM Services WHERE UniversalId = ''' + s.Id + ''') ' +\n" +
                                      "    'BEGIN INSERT INTO Services (Code, Description, DepartmentId, Cost, Price, Active, UpdatedBy, UpdatedOn, UniversalId) ' +\n" +
                                      "    'VALUES (''' + REPLACE(ISNULL(s.Code, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(s.Description, ''), '''', '''''') + ''', dbo.GetLocalDepartmentId(''' + ISNULL(s.DepartmentId, '') + '''), ' + CAST(s.Cost AS varchar) + ', ' + CAST(s.Price AS varchar) + ', ' + CAST(s.Active AS varchar) + ', ''' + REPLACE(ISNULL(s.UpdatedBy, ''), '''', '''''') + ''', ''' + CONVERT(varchar, s.UpdatedOn, 120) + ''', ''' + s.Id + ''') END ' +\n" +
                                      "    'ELSE ' +\n" +
                                      "    'BEGIN UPDATE Services SET Code = ''' + REPLACE(ISNULL(s.Code, ''), '''', '''''') + ''', Description = ''' + REPLACE(ISNULL(s.Description, ''), '''', '''''') + ''', DepartmentId = dbo.GetLocalDepartmentId(''' + ISNULL(s.DepartmentId, '') + '''), Cost = ' + CAST(s.Cost AS varchar) + ', Price = ' + CAST(s.Price AS varchar) + ', Active = ' + CAST(s.Active AS varchar) + ', UpdatedBy = ''' + REPLACE(ISNULL(s.UpdatedBy, ''), '''', '''''') + ''', UpdatedOn = ''' + CONVERT(varchar, s.UpdatedOn, 120) + ''' WHERE (UniversalId = ''' + s.Id + ''') AND (UpdatedOn < ''' + CONVERT(varchar, s.UpdatedOn, 120) + ''') END;'\n" +
                                      "FROM vw_Services s\n" +
                                      "WHERE (s.Id <> '')");
        if (lastRunIsToday)
        {
            query.Append($" AND s.UpdatedOn >= '{lastDate.SQLSerialize()}'");
        }

        return await cloudService.QueryAsync<string>(query.ToString());
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud wholesale items to local database
    /// </summary>
    public static async Task<List<string>> QueryWholesaleItemSyncStatementsAsync(IDataService<CloudDbContext> cloudService,
        bool lastRunIsToday, DateTime lastDate)
    {
        // The cloud vw_WholesaleItems rows feed the local WholeSales table. Only items whose
        // product appears in OutletStocks at some outlet are included, and unlike the price level
        // query, this read of OutletStocks takes normal locks.
        var query = new StringBuilder("SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT * FROM WholeSales WHERE UniversalId = ''' + w.Id + ''') ' +\n" +
                                      "    'BEGIN INSERT INTO WholeSales (ProductId, Description, Quantity, Price, Active, UpdatedBy, UpdatedOn, Code, UniversalId) ' +\n" +
                                      "    'VALUES (dbo.GetLocalProductId(''' + ISNULL(w.ProductId, '') + '''), ''' + REPLACE(ISNULL(w.Description, ''), '''', '''''') + ''', ' + CAST(w.Quantity AS varchar) + ', ' + CAST(w.Price AS varchar) + ', ' + CAST(w.Active AS varchar) + ', ''' + REPLACE(ISNULL(w.UpdatedBy, ''), '''', '''''') + ''', ''' + CONVERT(varchar, w.UpdatedOn, 120) + ''', ''' + REPLACE(ISNULL(w.Code, ''), '''', '''''') + ''', ''' + w.Id + ''') END ' +\n" +
                                      "    'ELSE ' +\n" +
                                      "    'BEGIN UPDATE WholeSales SET ProductId = dbo.GetLocalProductId(''' + ISNULL(w.ProductId, '') + '''), Description = ''' + REPLACE(ISNULL(w.Description, ''), '''', '''''') + ''', Quantity = ' + CAST(w.Quantity AS varchar) + ', Price = ' + CAST(w.Price AS varchar) + ', Active = ' + CAST(w.Active AS varchar) + ', UpdatedBy = ''' + REPLACE(ISNULL(w.UpdatedBy, ''), '''', '''''') + ''', UpdatedOn = ''' + CONVERT(varchar, w.UpdatedOn, 120) + ''', Code = ''' + REPLACE(ISNULL(w.Code, ''), '''', '''''') + ''' WHERE (UniversalId = ''' + w.Id + ''') AND (UpdatedOn < ''' + CONVERT(varchar, w.UpdatedOn, 120) + ''') END;'\n" +
                                      "FROM vw_WholesaleItems w\n" +
                                      "WHERE (w.Id <> '')\n" +
                                      "AND (w.ProductId IN (SELECT ProductId FROM OutletStocks))");
        if (lastRunIsToday)
        {
            query.Append($" AND w.UpdatedOn >= '{lastDate.SQLSerialize()}'");
        }
        return await cloudService.QueryAsync<string>(query.ToString());
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud price profiles to local database
    /// </summary>
    public static async Task<List<string>> QueryPriceProfileSyncStatementsAsync(IDataService<CloudDbContext> cloudService,
        bool lastRunIsToday, DateTime lastDate)
    {
        // The CASE on ModeId chooses how CorrespondingId is translated. Mode 1 goes through
        // dbo.GetLocalDepartmentId, mode 2 through dbo.GetLocalCategoryId and mode 3 through
        // dbo.GetLocalManufacturerId; any other mode writes the literal 0. For example, ModeId 2
        // with CorrespondingId X produces dbo.GetLocalCategoryId('X'). The same CASE appears in
        // both the insert and the update, so the two must be changed together.
        var query = new StringBuilder("SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT * FROM PriceProfiles WHERE UniversalId = ''' + pp.Id + ''') ' +\n" +
                                      "    'BEGIN INSERT INTO PriceProfiles (Description, ModeId, CorrespondingId, Rate, UpdatedOn, UpdatedBy, Pricing, IsManual, UniversalId) ' +\n" +
                                      "    'VALUES (''' + REPLACE(ISNULL(pp.Description, ''), '''', '''''') + ''', ' + CAST(pp.ModeId AS varchar) + ', ' +\n" +
                                      "    CASE pp.ModeId\n" +
                                      "        WHEN 1 THEN 'dbo.GetLocalDepartmentId(''' + ISNULL(pp.CorrespondingId, '') + ''')'\n" +
                                      "        WHEN 2 THEN 'dbo.GetLocalCategoryId(''' + ISNULL(pp.CorrespondingId, '') + ''')'\n" +
                                      "        WHEN 3 THEN 'dbo.GetLocalManufacturerId(''' + ISNULL(pp.CorrespondingId, '') + ''')'\n" +
                                      "        ELSE '0'\n" +
                                      "    END + ', ' + CAST(pp.Rate AS varchar) + ', ''' + CONVERT(varchar, pp.UpdatedOn, 120) + ''', ''' + REPLACE(ISNULL(pp.UpdatedBy, ''), '''', '''''') + ''', ' + CAST(pp.Pricing AS varchar) + ', ' + CAST(pp.IsManual AS varchar) + ', ''' + pp.Id + ''') END ' +\n" +
                                      "    'ELSE ' +\n" +
                                      "    'BEGIN UPDATE PriceProfiles SET Description = ''' + REPLACE(ISNULL(pp.Description, ''), '''', '''''') + ''', ModeId = ' + CAST(pp.ModeId AS varchar) + ', CorrespondingId = ' +\n" +
                                      "    CASE pp.ModeId\n" +
                                      "        WHEN 1 THEN 'dbo.GetLocalDepartmentId(''' + ISNULL(pp.CorrespondingId, '') + ''')'\n" +
                                      "        WHEN 2 THEN 'dbo.GetLocalCategoryId(''' + ISNULL(pp.CorrespondingId, '') + ''')'\n" +
                                      "        WHEN 3 THEN 'dbo.GetLocalManufacturerId(''' + ISNULL(pp.CorrespondingId, '') + ''')'\n" +
                                      "        ELSE '0'\n" +
                                      "    END + ', Rate = ' + CAST(pp.Rate AS varchar) + ', IsManual = ' + CAST(pp.IsManual AS varchar) + ', UpdatedOn = ''' + CONVERT(varchar, pp.UpdatedOn, 120) + ''', UpdatedBy = ''' + REPLACE(ISNULL(pp.UpdatedBy, ''), '''', '''''') + ''', Pricing = ' + CAST(pp.Pricing AS varchar) + ' WHERE (UniversalId = ''' + pp.Id + ''') AND (UpdatedOn < ''' + CONVERT(varchar, pp.UpdatedOn, 120) + ''') END;'\n" +
                                      "FROM vw_PriceProfiles pp\n" +
                                      "WHERE (pp.Id <> '')");
        // An incremental run also picks up profiles whose PriceProfileProducts rows changed since
        // lastDate, even when the profile row itself did not change. The serialized date is
        // therefore interpolated twice.
        if (lastRunIsToday)
        {
            query.Append($" AND (pp.UpdatedOn >= '{lastDate.SQLSerialize()}' OR " +
                $"pp.Id IN (SELECT ProfileId FROM PriceProfileProducts WHERE UpdatedOn >= '{lastDate.SQLSerialize()}'))");
        }

        return await cloudService.QueryAsync<string>(query.ToString());
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud price profile products to local database
    /// </summary>
    public static async Task<List<string>> QueryPriceProfileProductSyncStatementsAsync(IDataService<CloudDbContext> cloudService,
        bool lastRunIsToday, DateTime lastDate)
    {
        // Local existence is checked by joining local PriceProfileProducts to Products and
        // PriceProfiles and matching both universal ids, because the local row holds translated
        // keys. Inserts and updates translate the ids through dbo.GetLocalProfileId and
        // dbo.GetLocalProductId. Rows with an empty profile or product id, and products absent
        // from OutletStocks, are left out.
        var query = new StringBuilder("SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT PriceProfileProducts.* FROM PriceProfileProducts ' +\n" +
                                      "    'INNER JOIN Products ON PriceProfileProducts.ProductId = Products.ProductId ' +\n" +
                                      "    'INNER JOIN PriceProfiles ON PriceProfileProducts.ProfileId = PriceProfiles.ProfileId ' +\n" +
                                      "    'WHERE (Products.UniversalId = ''' + ppp.ProductId + ''') AND (PriceProfiles.UniversalId = ''' + ppp.ProfileId + ''')) ' +\n" +
                                      "    'BEGIN INSERT INTO PriceProfileProducts (ProfileId, ProductId, PreferredPrice, UpdatedBy, UpdatedOn) ' +\n" +
                                      "    'VALUES (dbo.GetLocalProfileId(''' + ppp.ProfileId + '''), dbo.GetLocalProductId(''' + ppp.ProductId + '''), ' + CAST(ppp.PreferredPrice AS varchar) + ', ''' + REPLACE(ISNULL(ppp.UpdatedBy, ''), '''', '''''') + ''', ''' + CONVERT(varchar, ppp.UpdatedOn, 120) + ''') END ' +\n" +
                                      "    'ELSE ' +\n" +
                                      "    'BEGIN UPDATE PriceProfileProducts SET PreferredPrice = ' + CAST(ppp.PreferredPrice AS varchar) + ', UpdatedBy = ''' + REPLACE(ISNULL(ppp.UpdatedBy, ''), '''', '''''') + ''', UpdatedOn = ''' + CONVERT(varchar, ppp.UpdatedOn, 120) + ''' WHERE (ProfileId = dbo.GetLocalProfileId(''' + ppp.ProfileId + ''')) AND (ProductId = dbo.GetLocalProductId(''' + ppp.ProductId + ''')) AND (UpdatedOn < ''' + CONVERT(varchar, ppp.UpdatedOn, 120) + ''') END;'\n" +
                                      "FROM vw_PriceProfileProducts ppp\n" +
                                      "WHERE (ppp.ProfileId <> '') AND (ppp.ProductId <> '')\n" +
                                      "AND (ppp.ProductId IN (SELECT ProductId FROM OutletStocks))");
        if (lastRunIsToday)
        {
            // With lastRunIsToday set, only rows changed since lastDate are kept. The update still
            // applies only to local rows that are older.
            query.Append($" AND ppp.UpdatedOn >= '{lastDate.SQLSerialize()}'");
        }

        return await cloudService.QueryAsync<string>(query.ToString());
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud designations to local database
    /// </summary>
    public static async Task<List<string>> QueryDesignationSyncStatementsAsync(IDataService<CloudDbContext> cloudService)
    {
        // Every designation with a non-empty id is returned on each call; there is no date filter.
        // The update always overwrites Description. != and <> are the same comparison in T-SQL.
        return await cloudService.QueryAsync<string>("SELECT\n" +
                                                     "    'IF NOT EXISTS(SELECT * FROM Designations WHERE UniversalId = ''' + d.Id + ''') ' +\n" +
                                                     "    'BEGIN INSERT INTO Designations (Description, UniversalId) ' +\n" +
                                                     "    'VALUES (''' + REPLACE(ISNULL(d.Description, ''), '''', '''''') + ''', ''' + d.Id + ''') END ' +\n" +
                                                     "    'ELSE ' +\n" +
                                                     "    'BEGIN UPDATE Designations SET Description = ''' + REPLACE(ISNULL(d.Description, ''), '''', '''''') + ''' WHERE (UniversalId = ''' + d.Id + ''') END;'\n" +
                                                     "FROM vw_Designations d\n" +
                                                     "WHERE d.Id != ''");
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud tags (categories/collections) to local database
    /// </summary>
    public static async Task<List<string>> QueryTagSyncStatementsAsync(IDataService<CloudDbContext> cloudService)
    {
        // Reads the cloud CustomTags table directly instead of a view. TypeId and Multi are copied
        // as unquoted numbers, and the update overwrites all three columns unconditionally.
        return await cloudService.QueryAsync<string>("SELECT\n" +
                                                     "    'IF NOT EXISTS(SELECT * FROM CustomTags WHERE UniversalId = ''' + t.Id + ''') ' +\n" +
                                                     "    'BEGIN INSERT INTO CustomTags (TypeId, Description, Multi, UniversalId) ' +\n" +
                                                     "    'VALUES (' + CAST(t.TypeId AS varchar) + ', ''' + REPLACE(ISNULL(t.Description, ''), '''', '''''') + ''', ' + CAST(t.Multi AS varchar) + ', ''' + t.Id + ''') END ' +\n" +
                                                     "    'ELSE ' +\n" +
                                                     "    'BEGIN UPDATE CustomTags SET TypeId = ' + CAST(t.TypeId AS varchar) + ', Description = ''' + REPLACE(ISNULL(t.Description, ''), '''', '''''') + ''', Multi = ' + CAST(t.Multi AS varchar) + ' WHERE (UniversalId = ''' + t.Id + ''') END;'\n" +
                                                     "FROM CustomTags t\n" +
                                                     "WHERE t.Id != ''");
    }

    /// <summary>
    /// Multi falls back to 0 when NULL, while TypeId is concatenated without a fallback. Tags are
    /// keyed in the cloud by their UniversalId.
    /// </summary>
    private static async Task AddCustomTagsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var tags = (await localdb.QueryAsync<string>
            ("SELECT \n" +
             "    'IF NOT EXISTS(SELECT * FROM CustomTags WHERE Id = ''' + UniversalId + ''') BEGIN ' +\n" +
             "    'INSERT INTO CustomTags (Id, TypeId, Description, Multi) ' +\n" +
             "    'VALUES (''' + UniversalId + ''', ' + CAST(TypeId AS varchar) + ', ''' + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', ' + \n" +
             "    CAST(ISNULL(Multi, 0) AS varchar) + ') END;'\n" +
             "FROM CustomTags"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in tags)
        {
            sqls.Add($"CustomTags-{i++}", item);
        }
    }

    /// <summary>
    /// Unlike stores, all of this outlet's cloud rooms are deleted whenever the batch is built,
    /// even when there are no local rooms. The Clear-Stale-Rooms entry is added before any Rooms-n
    /// batch.
    /// </summary>
    private static async Task AddRoomsToBatch(IDataService<LocalDbContext> localdb, int batchSize, AppConfig localConfig, Dictionary<string, string> sqls)
    {
        sqls.Add("Clear-Stale-Rooms", $"DELETE FROM Rooms WHERE (OutletId = {localConfig.OutletId});\n");
        // The statements come ready-made in the UploadScript column of vw_CloudRooms; this method
        // only batches them. NOLOCK lets the read proceed without waiting on locks.
        var rooms = (await localdb.QueryAsync<string>("SELECT UploadScript FROM vw_CloudRooms WITH (NOLOCK)"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in rooms)
        {
            sqls.Add($"Rooms-{i++}", item);
        }
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud tag items to local database
    /// </summary>
    public static async Task<List<string>> QueryTagItemSyncStatementsAsync(IDataService<CloudDbContext> cloudService)
    {
        // TagId is computed by dbo.GetLocalTagId from the cloud tag id when the statement
        // executes. The description falls back to an empty string, and there is no date filter.
        return await cloudService.QueryAsync<string>("SELECT\n" +
                                                     "    'IF NOT EXISTS(SELECT * FROM CustomTagItems WHERE UniversalId = ''' + cti.Id + ''') ' +\n" +
                                                     "    'BEGIN INSERT INTO CustomTagItems (TagId, Description, UniversalId) ' +\n" +
                                                     "    'VALUES (dbo.GetLocalTagId(''' + cti.TagId + '''), ''' + REPLACE(ISNULL(cti.Description, ''), '''', '''''') + ''', ''' + cti.Id + ''') END ' +\n" +
                                                     "    'ELSE ' +\n" +
                                                     "    'BEGIN UPDATE CustomTagItems SET TagId = dbo.GetLocalTagId(''' + cti.TagId + '''), Description = ''' + REPLACE(ISNULL(cti.Description, ''), '''', '''''') + ''' WHERE (UniversalId = ''' + cti.Id + ''') END;'\n" +
                                                     "FROM CustomTagItems cti\n" +
                                                     "WHERE cti.Id != ''");
    }

    /// <summary>
    /// Rebuilds the local product tags wholesale. Each cloud ProductTags row becomes an insert
    /// guarded by IF EXISTS on the tag item's UniversalId, so links to tag items unknown locally
    /// are skipped instead of inserted with a missing key.
    /// </summary>
    public static async Task<List<string>> QueryProductTagSyncStatementsAsync(IDataService<CloudDbContext> cloudService)
    {
        var statements = await cloudService.QueryAsync<string>(
            "SELECT\n" +
            "    'IF EXISTS(SELECT * FROM CustomTagItems WHERE UniversalId = ''' + pt.TagItemId + ''') ' +\n" +
            "    'BEGIN INSERT INTO ProductTags (ProductId, TagItemId) ' +\n" +
            "    'VALUES (dbo.GetLocalProductId(''' + pt.ProductId + '''), dbo.GetLocalTagItemId(''' + pt.TagItemId + ''')) END;'\n" +
            "FROM ProductTags pt");
        // The DELETE is placed at index 0 so the wipe runs before every insert. If the cloud has
        // no rows, the list holds just the DELETE, which empties the local ProductTags table.
        statements.Insert(0, "DELETE FROM ProductTags;");
        return statements;
    }

    /// <summary>
    /// Works the same way as the product tag sync, for TransactorTags. The transactor and tag item
    /// are resolved by dbo.GetLocalTransactorId and dbo.GetLocalTagItemId when each insert
    /// executes.
    /// </summary>
    public static async Task<List<string>> QueryTransactorTagSyncStatementsAsync(IDataService<CloudDbContext> cloudService)
    {
        var statements = await cloudService.QueryAsync<string>(
            "SELECT\n" +
            "    'IF EXISTS(SELECT * FROM CustomTagItems WHERE UniversalId = ''' + tt.TagItemId + ''') ' +\n" +
            "    'BEGIN INSERT INTO TransactorTags (TransactorId, TagItemId) ' +\n" +
            "    'VALUES (dbo.GetLocalTransactorId(''' + tt.TransactorId + '''), dbo.GetLocalTagItemId(''' + tt.TagItemId + ''')) END;'\n" +
            "FROM TransactorTags tt");
        // The delete goes first, so an empty cloud table still clears every local transactor tag.
        statements.Insert(0, "DELETE FROM TransactorTags;");
        return statements;
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud staffs to local database
    /// </summary>
    public static async Task<List<string>> QueryStaffSyncStatementsAsync(IDataService<CloudDbContext> cloudService,
        bool lastRunIsToday, DateTime lastDate)
    {
        // DateOfBirth and DisengagementRemarks appear in the insert only when the cloud row has a
        // value. The CASE in the column list and the CASE in the VALUES list must match position
        // for position. For example, a row with a birth date and empty remarks yields (StaffId,
        // DateOfBirth, QualificationId, …), with the date as the second value. In the update, a
        // NULL date or empty remarks leaves the local value unchanged.
        var query = new StringBuilder("SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT * FROM Staffs INNER JOIN Transactors ON Staffs.StaffId = Transactors.TransactorId WHERE Transactors.UniversalId = ''' + s.StaffId + ''') ' +\n" +
                                      "    'BEGIN INSERT INTO Staffs (StaffId' +\n" +
                                      "    CASE WHEN s.DateOfBirth IS NULL THEN '' ELSE ', DateOfBirth' END +\n" +
                                      "    CASE WHEN s.DisengagementRemarks IS NULL OR s.DisengagementRemarks = '' THEN '' ELSE ', DisengagementRemarks' END +\n" +
                                      "    ', QualificationId, DesignationId, ResumedOn, Active, Disengaged, OutletId) VALUES (dbo.GetLocalTransactorId(''' + s.StaffId + ''')' +\n" +
                                      "    CASE WHEN s.DateOfBirth IS NULL THEN '' ELSE ', ''' + CONVERT(varchar, s.DateOfBirth, 120) + '''' END +\n" +
                                      "    CASE WHEN s.DisengagementRemarks IS NULL OR s.DisengagementRemarks = '' THEN '' ELSE ', ''' + REPLACE(s.DisengagementRemarks, '''', '''''') + '''' END +\n" +
                                      "    ', ' + CAST(s.QualificationId AS varchar) + ', dbo.GetLocalDesignationId(''' + s.DesignationId + '''), ''' + CONVERT(varchar, s.ResumedOn, 120) + ''', ' + CAST(s.Active AS varchar) + ', ' + CAST(s.Disengaged AS varchar) + ', ' + CAST(s.OutletId AS varchar) + ') END ' +\n" +
                                      "    'ELSE ' +\n" +
                                      "    'BEGIN UPDATE Staffs SET ' +\n" +
                                      "    CASE WHEN s.DateOfBirth IS NULL THEN '' ELSE 'DateOfBirth = ''' + CONVERT(varchar, s.DateOfBirth, 120) + ''', ' END +\n" +
                                      "    'QualificationId = ' + CAST(s.QualificationId AS varchar) + ', DesignationId = dbo.GetLocalDesignationId(''' + s.DesignationId + '''), ResumedOn = ''' + CONVERT(varchar, s.ResumedOn, 120) + ''', Active = ' + CAST(s.Active AS varchar) + ', Disengaged = ' + CAST(s.Disengaged AS varchar) + ', OutletId = ' + CAST(s.OutletId AS varchar) +\n" +
                                      "    CASE WHEN s.DisengagementRemarks IS NULL OR s.DisengagementRemarks = '' THEN '' ELSE ', DisengagementRemarks = ''' + REPLACE(s.DisengagementRemarks, '''', '''''') + '''' END +\n" +
                                      "    ' WHERE (StaffId = dbo.GetLocalTransactorId(''' + s.StaffId + ''')) END;'\n" +
                                      "FROM vw_Staffs s\n" +
                                      "WHERE s.StaffId != ''");
        // The date only narrows which staff rows are sent. The update itself has no UpdatedOn
        // guard and overwrites the listed columns.
        if (lastRunIsToday)
        {
            query.Append($" AND s.UpdatedOn >= '{lastDate.SQLSerialize()}'");
        }
        return await cloudService.QueryAsync<string>(query.ToString());
    }

    /// <summary>
    /// Each row can yield two statements separated by CHAR(10): the upsert, and, when GroupId is
    /// set, a second UPDATE that sets GroupId through dbo.GetLocalUserGroupId. That UPDATE follows
    /// either branch, so new and existing users both get their group. A NULL cloud GroupId leaves
    /// the local group as it is. Users are matched through the Transactors join on UniversalId.
    /// </summary>
    public static async Task<List<string>> QueryUserSyncStatementsAsync(IDataService<CloudDbContext> cloudService)
    {
        return await cloudService.QueryAsync<string>("SELECT\n" +
                                                     "    'IF NOT EXISTS(SELECT * FROM Users INNER JOIN Transactors ON Users.UserId = Transactors.TransactorId WHERE Transactors.UniversalId = ''' + u.UserId + ''') ' +\n" +
                                                     "    'BEGIN INSERT INTO Users (UserId, Username, Password, Active, EnteredOn, RoleString) ' +\n" +
                                                     "    'VALUES (dbo.GetLocalTransactorId(''' + u.UserId + '''), ''' + REPLACE(ISNULL(u.Username, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(u.Password, ''), '''', '''''') + ''', ' + CAST(u.Active AS varchar) + ', ''' + CONVERT(varchar, u.EnteredOn, 120) + ''', ''' + REPLACE(ISNULL(u.RoleString, ''), '''', '''''') + ''') END ' +\n" +
                                                     "    'ELSE ' +\n" +
                                                     "    'BEGIN UPDATE Users SET Username = ''' + REPLACE(ISNULL(u.Username, ''), '''', '''''') + ''', Password = ''' + REPLACE(ISNULL(u.Password, ''), '''', '''''') + ''', Active = ' + CAST(u.Active AS varchar) + ', RoleString = ''' + REPLACE(ISNULL(u.RoleString, ''), '''', '''''') + ''' WHERE (UserId = dbo.GetLocalTransactorId(''' + u.UserId + ''')) END;' +\n" +
                                                     "    CASE WHEN u.GroupId IS NULL THEN '' ELSE CHAR(10) + 'UPDATE Users SET GroupId = dbo.GetLocalUserGroupId(''' + u.GroupId + ''') WHERE (UserId = dbo.GetLocalTransactorId(''' + u.UserId + '''));' END\n" +
                                                     "FROM vw_Users u\n" +
                                                     "WHERE u.UserId != ''");
    }

    /// <summary>
    /// Every group with a non-empty id is returned, and the update overwrites Description and
    /// RoleString unconditionally.
    /// </summary>
    public static async Task<List<string>> QueryUserGroupSyncStatementsAsync(IDataService<CloudDbContext> cloudService)
    {
        return await cloudService.QueryAsync<string>("SELECT\n" +
                                                     "    'IF NOT EXISTS(SELECT * FROM UserGroups WHERE UniversalId = ''' + g.Id + ''') ' +\n" +
                                                     "    'BEGIN INSERT INTO UserGroups (Description, RoleString, UniversalId) ' +\n" +
                                                     "    'VALUES (''' + REPLACE(ISNULL(g.Description, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(g.RoleString, ''), '''', '''''') + ''', ''' + g.Id + ''') END ' +\n" +
                                                     "    'ELSE ' +\n" +
                                                     "    'BEGIN UPDATE UserGroups SET Description = ''' + REPLACE(ISNULL(g.Description, ''), '''', '''''') + ''', RoleString = ''' + REPLACE(ISNULL(g.RoleString, ''), '''', '''''') + ''' WHERE (UniversalId = ''' + g.Id + ''') END;'\n" +
                                                     "FROM vw_UserGroups g\n" +
                                                     "WHERE g.Id != ''");
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud accounts to local database
    /// </summary>
    public static async Task<List<string>> QueryAccountSyncStatementsAsync(IDataService<CloudDbContext> cloudService)
    {
        // NominalId and TypeId are copied as plain numbers. The update rewrites Description,
        // NominalId and TypeId on each run.
        return await cloudService.QueryAsync<string>("SELECT\n" +
                                                     "    'IF NOT EXISTS(SELECT * FROM Accounts WHERE UniversalId = ''' + a.Id + ''') ' +\n" +
                                                     "    'BEGIN INSERT INTO Accounts (Description, NominalId, UniversalId, TypeId) ' +\n" +
                                                     "    'VALUES (''' + REPLACE(ISNULL(a.Description, ''), '''', '''''') + ''', ' + CAST(a.NominalId AS varchar) + ', ''' + a.Id + ''', ' + CAST(a.TypeId AS varchar) + ') END ' +\n" +
                                                     "    'ELSE ' +\n" +
                                                     "    'BEGIN UPDATE Accounts SET Description = ''' + REPLACE(ISNULL(a.Description, ''), '''', '''''') + ''', NominalId = ' + CAST(a.NominalId AS varchar) + ', TypeId = ' + CAST(a.TypeId AS varchar) + ' WHERE (UniversalId = ''' + a.Id + ''') END;'\n" +
                                                     "FROM vw_Accounts a\n" +
                                                     "WHERE a.Id != ''");
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud account items to local database
    /// </summary>
    public static async Task<List<string>> QueryAccountItemSyncStatementsAsync(IDataService<CloudDbContext> cloudService)
    {
        // Returns a full, undated set in which each statement inserts or overwrites Description
        // and TypeId.
        return await cloudService.QueryAsync<string>("SELECT\n" +
                                                     "    'IF NOT EXISTS(SELECT * FROM AccountItems WHERE UniversalId = ''' + ai.Id + ''') ' +\n" +
                                                     "    'BEGIN INSERT INTO AccountItems (Description, TypeId, UniversalId) ' +\n" +
                                                     "    'VALUES (''' + REPLACE(ISNULL(ai.Description, ''), '''', '''''') + ''', ' + CAST(ai.TypeId AS varchar) + ', ''' + ai.Id + ''') END ' +\n" +
                                                     "    'ELSE ' +\n" +
                                                     "    'BEGIN UPDATE AccountItems SET Description = ''' + REPLACE(ISNULL(ai.Description, ''), '''', '''''') + ''', TypeId = ' + CAST(ai.TypeId AS varchar) + ' WHERE (UniversalId = ''' + ai.Id + ''') END;'\n" +
                                                     "FROM vw_AccountItems ai\n" +
                                                     "WHERE ai.Id != ''");
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud transactors to local database
    /// </summary>
    public static async Task<List<string>> QueryTransactorSyncStatementsAsync(IDataService<CloudDbContext> cloudService,
        bool lastRunIsToday, DateTime lastDate)
    {
        // A TaxNumber that is NULL or empty becomes SQL NULL in both the insert and the update.
        // Other text fields become empty strings when NULL. The update only touches local rows
        // whose UpdatedOn is older than the cloud value.
        var query = new StringBuilder("SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT * FROM Transactors WHERE UniversalId = ''' + t.Id + ''') ' +\n" +
                                      "    'BEGIN INSERT INTO Transactors (FirstName, LastName, Address, MobileNo, EmailAddress, UpdatedBy, UpdatedOn, TaxNumber, UniversalId) ' +\n" +
                                      "    'VALUES (''' + REPLACE(ISNULL(t.FirstName, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(t.LastName, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(t.Address, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(t.MobileNo, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(t.EmailAddress, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(t.UpdatedBy, ''), '''', '''''') + ''', ''' + CONVERT(varchar, t.UpdatedOn, 120) + ''', ' +\n" +
                                      "    CASE WHEN t.TaxNumber IS NULL OR t.TaxNumber = '' THEN 'NULL' ELSE '''' + REPLACE(t.TaxNumber, '''', '''''') + '''' END + ', ''' + t.Id + ''') END ' +\n" +
                                      "    'ELSE ' +\n" +
                                      "    'BEGIN UPDATE Transactors SET FirstName = ''' + REPLACE(ISNULL(t.FirstName, ''), '''', '''''') + ''', LastName = ''' + REPLACE(ISNULL(t.LastName, ''), '''', '''''') + ''', Address = ''' + REPLACE(ISNULL(t.Address, ''), '''', '''''') + ''', MobileNo = ''' + REPLACE(ISNULL(t.MobileNo, ''), '''', '''''') + ''', EmailAddress = ''' + REPLACE(ISNULL(t.EmailAddress, ''), '''', '''''') + ''', UpdatedBy = ''' + REPLACE(ISNULL(t.UpdatedBy, ''), '''', '''''') + ''', UpdatedOn = ''' + CONVERT(varchar, t.UpdatedOn, 120) + ''', TaxNumber = ' +\n" +
                                      "    CASE WHEN t.TaxNumber IS NULL OR t.TaxNumber = '' THEN 'NULL' ELSE '''' + REPLACE(t.TaxNumber, '''', '''''') + '''' END +\n" +
                                      "    ' WHERE (UniversalId = ''' + t.Id + ''') AND (UpdatedOn < ''' + CONVERT(varchar, t.UpdatedOn, 120) + ''') END;'\n" +
                                      "FROM vw_Transactors t\n" +
                                      "WHERE (t.Id <> '')");
        if (lastRunIsToday)
        {
            query.Append($" AND t.UpdatedOn >= '{lastDate.SQLSerialize()}'");
        }

        return await cloudService.QueryAsync<string>(query.ToString());
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud suppliers to local database
    /// </summary>
    public static async Task<List<string>> QuerySupplierSyncStatementsAsync(IDataService<CloudDbContext> cloudService,
        bool lastRunIsToday, DateTime lastDate)
    {
        // Existence is tested by joining local Suppliers to Transactors on the transactor's
        // UniversalId, and the local SupplierId comes from dbo.GetLocalTransactorId. Rep is the
        // only column that the update changes.
        var query = new StringBuilder("SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT * FROM Suppliers INNER JOIN Transactors ON Suppliers.SupplierId = Transactors.TransactorId WHERE Transactors.UniversalId = ''' + s.SupplierId + ''') ' +\n" +
                                      "    'BEGIN INSERT INTO Suppliers (SupplierId, Rep) VALUES (dbo.GetLocalTransactorId(''' + s.SupplierId + '''), ''' + REPLACE(ISNULL(s.Rep, ''), '''', '''''') + ''') END ' +\n" +
                                      "    'ELSE ' +\n" +
                                      "    'BEGIN UPDATE Suppliers SET Rep = ''' + REPLACE(ISNULL(s.Rep, ''), '''', '''''') + ''' WHERE (SupplierId = dbo.GetLocalTransactorId(''' + s.SupplierId + ''')) END;'\n" +
                                      "FROM vw_Suppliers s\n" +
                                      "WHERE (s.SupplierId <> '')");
        // The filter reads s.UpdatedOn, but the generated update has no age guard, so every
        // selected supplier overwrites its local Rep.
        if (lastRunIsToday)
        {
            query.Append($" AND s.UpdatedOn >= '{lastDate.SQLSerialize()}'");
        }

        return await cloudService.QueryAsync<string>(query.ToString());
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud customers to local database
    /// </summary>
    public static async Task<List<string>> QueryCustomerSyncStatementsAsync(IDataService<CloudDbContext> cloudService,
        bool lastRunIsToday, DateTime lastDate)
    {
        // Birthday and PriceProfileId are optional in the insert, with the column and value CASEs
        // kept in step. The update always sets them, writing NULL when the cloud has none. So a
        // value cleared in the cloud is cleared locally, unlike the staff sync. The profile id is
        // translated by dbo.GetLocalProfileId.
        var query = new StringBuilder("SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT * FROM Customers INNER JOIN Transactors ON Customers.CustomerId = Transactors.TransactorId WHERE Transactors.UniversalId = ''' + c.CustomerId + ''') ' +\n" +
                                      "    'BEGIN INSERT INTO Customers (CustomerId, Code, CreditLimit, DaysLimit, CreatedOn, Active' +\n" +
                                      "    CASE WHEN c.Birthday IS NULL THEN '' ELSE ', Birthday' END +\n" +
                                      "    CASE WHEN c.PriceProfileId IS NULL THEN '' ELSE ', PriceProfileId' END +\n" +
                                      "    ') VALUES (dbo.GetLocalTransactorId(''' + c.CustomerId + '''), ''' + REPLACE(ISNULL(c.Code, ''), '''', '''''') + ''', ' + CAST(c.CreditLimit AS varchar) + ', ' + CAST(c.DaysLimit AS varchar) + ', ''' + CONVERT(varchar, c.CreatedOn, 120) + ''', ' + CAST(c.Active AS varchar) +\n" +
                                      "    CASE WHEN c.Birthday IS NULL THEN '' ELSE ', ''' + CONVERT(varchar, c.Birthday, 120) + '''' END +\n" +
                                      "    CASE WHEN c.PriceProfileId IS NULL THEN '' ELSE ', dbo.GetLocalProfileId(''' + REPLACE(c.PriceProfileId, '''', '''''') + ''')' END +\n" +
                                      "    ') END ' +\n" +
                                      "    'ELSE ' +\n" +
                                      "    'BEGIN UPDATE Customers SET Code = ''' + REPLACE(ISNULL(c.Code, ''), '''', '''''') + ''', CreditLimit = ' + CAST(c.CreditLimit AS varchar) + ', DaysLimit = ' + CAST(c.DaysLimit AS varchar) + ', CreatedOn = ''' + CONVERT(varchar, c.CreatedOn, 120) + ''', Active = ' + CAST(c.Active AS varchar) + ', Birthday = ' +\n" +
                                      "    CASE WHEN c.Birthday IS NULL THEN 'NULL' ELSE '''' + CONVERT(varchar, c.Birthday, 120) + '''' END +\n" +
                                      "    ', PriceProfileId = ' + CASE WHEN c.PriceProfileId IS NULL THEN 'NULL' ELSE 'dbo.GetLocalProfileId(''' + REPLACE(c.PriceProfileId, '''', '''''') + ''')' END +\n" +
                                      "    ' WHERE (CustomerId = dbo.GetLocalTransactorId(''' + c.CustomerId + ''')) END;'\n" +
                                      "FROM vw_Customers c\n" +
                                      "WHERE (c.CustomerId <> '')");
        if (lastRunIsToday)
        {
            // Only customers changed since lastDate are sent; the update itself still overwrites
            // without comparing dates.
            query.Append($" AND c.UpdatedOn >= '{lastDate.SQLSerialize()}'");
        }
        return await cloudService.QueryAsync<string>(query.ToString());
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud patients to local database
    /// </summary>
    public static async Task<List<string>> QueryPatientSyncStatementsAsync(IDataService<CloudDbContext> cloudService,
        bool lastRunIsToday, DateTime lastDate)
    {
        // Patients are matched through the Transactors join on UniversalId. The update runs only
        // where the local UpdatedOn is older, and it also writes the cloud UpdatedOn, so repeating
        // the statement changes nothing. The dates are sent in style 120 without NULL fallbacks.
        var query = new StringBuilder("SELECT\n" +
                                      "    'IF NOT EXISTS(SELECT * FROM Patients INNER JOIN Transactors ON Patients.PatientId = Transactors.TransactorId WHERE Transactors.UniversalId = ''' + p.Id + ''') ' +\n" +
                                      "    'BEGIN INSERT INTO Patients (PatientId, BirthDate, GenderId, MaritalId, BloodGroupId, GenotypeId, Insurrance, NOKName, NOKPhone, NOKRelationship, CreatedOn, UpdatedOn) ' +\n" +
                                      "    'VALUES (dbo.GetLocalTransactorId(''' + p.Id + '''), ''' + CONVERT(varchar, p.BirthDate, 120) + ''', ' + CAST(p.GenderId AS varchar) + ', ' + CAST(p.MaritalId AS varchar) + ', ' + CAST(p.BloodGroupId AS varchar) + ', ' + CAST(p.GenotypeId AS varchar) + ', ' + CAST(p.Insurrance AS varchar) + ', ''' + REPLACE(ISNULL(p.NOKName, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(p.NOKPhone, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(p.NOKRelationship, ''), '''', '''''') + ''', ''' + CONVERT(varchar, p.CreatedOn, 120) + ''', ''' + CONVERT(varchar, p.UpdatedOn, 120) + ''') END ' +\n" +
                                      "    'ELSE ' +\n" +
                                      "    'BEGIN UPDATE Patients SET BirthDate = ''' + CONVERT(varchar, p.BirthDate, 120) + ''', GenderId = ' + CAST(p.GenderId AS varchar) + ', MaritalId = ' + CAST(p.MaritalId AS varchar) + ', BloodGroupId = ' + CAST(p.BloodGroupId AS varchar) + ', GenotypeId = ' + CAST(p.GenotypeId AS varchar) + ', Insurrance = ' + CAST(p.Insurrance AS varchar) + ', NOKName = ''' + REPLACE(ISNULL(p.NOKName, ''), '''', '''''') + ''', NOKPhone = ''' + REPLACE(ISNULL(p.NOKPhone, ''), '''', '''''') + ''', NOKRelationship = ''' + REPLACE(ISNULL(p.NOKRelationship, ''), '''', '''''') + ''', CreatedOn = ''' + CONVERT(varchar, p.CreatedOn, 120) + ''', UpdatedOn = ''' + CONVERT(varchar, p.UpdatedOn, 120) + ''' WHERE (PatientId = dbo.GetLocalTransactorId(''' + p.Id + ''')) AND (UpdatedOn < ''' + CONVERT(varchar, p.UpdatedOn, 120) + ''') END;'\n" +
                                      "FROM vw_Patients p\n" +
                                      "WHERE (p.Id <> '')");
        if (lastRunIsToday)
        {
            query.Append($" AND p.UpdatedOn >= '{lastDate.SQLSerialize()}'");
        }

        return await cloudService.QueryAsync<string>(query.ToString());
    }


    /// <summary>
    /// Generates SQL scripts for syncing cloud stocks to local database
    /// </summary>
    public static string GenerateQuery(List<OutletStock> models)
    {
        // Each stock becomes a delete-then-insert pair on (OutletId, ProductId), so an existing
        // row is replaced and a new one is created. Every piece ends in \n, so the pieces are
        // joined with no separator. An empty list yields an empty string. Quantity and DailyRate
        // are interpolated by C# as unquoted numbers.
        return string.Join("", models.Select(x => $"DELETE FROM OutletStocks WHERE OutletId = {x.OutletId} AND ProductId = '{SqlText(x.ProductId)}';\n" +
                                      $"INSERT INTO OutletStocks (OutletId, ProductId, Quantity, DailyRate) " +
                                      $"VALUES ({x.OutletId}, '{SqlText(x.ProductId)}', {x.Quantity}, {x.DailyRate});\n").ToArray());
    }

    /// <summary>
    /// Generates SQL scripts for syncing cloud outlet loyal balances to local database
    /// </summary>
    public static string GenerateQuery(List<OutletLoyalBalance> models)
    {
        // Follows the same delete-then-insert pattern as the stock overload, keyed on (OutletId,
        // CustomerId), with the customer id escaped through SqlText.
        return string.Join("", models.Select(x => $"DELETE FROM OutletLoyalBalances WHERE OutletId = {x.OutletId} AND CustomerId = '{SqlText(x.CustomerId)}';\n" +
                                      $"INSERT INTO OutletLoyalBalances (OutletId, CustomerId, Balance) " +
                                      $"VALUES ({x.OutletId}, '{SqlText(x.CustomerId)}', {x.Balance});\n").ToArray());
    }

    /// <summary>
    /// Builds one replace script per transaction, keyed on its UniversalId. The child rows in
    /// Stocks, JournalServices, Payments and Ledgers are deleted before the Journals row. The
    /// journal is then reinserted, followed by its stock and service lines. Payments and Ledgers
    /// are cleared, but this method writes no new rows for them.
    /// </summary>
    public static async Task<TransactionUploadScriptModel> GenerateQuery(List<RPTTransaction> models, int outletId, IDataService<LocalDbContext> localdb)
    {
        var sb = new StringBuilder();
        foreach (var itm in models)
        {
            sb.AppendLine($"DELETE FROM Stocks WHERE JournalId = '{SqlText(itm.UniversalId)}';");
            sb.AppendLine($"DELETE FROM JournalServices WHERE JournalId = '{SqlText(itm.UniversalId)}';");
            sb.AppendLine($"DELETE FROM Payments WHERE JournalId = '{SqlText(itm.UniversalId)}';");
            sb.AppendLine($"DELETE FROM Ledgers WHERE JournalId = '{SqlText(itm.UniversalId)}';");

            sb.AppendLine($"DELETE FROM Journals WHERE Id = '{SqlText(itm.UniversalId)}';");
            // OutletId comes from the outletId argument, not from the model. ReceiptNo, Remarks
            // and the dates go through SQLSerialize inside the quotes, while the ids go through
            // SqlText.
            sb.AppendLine($"INSERT INTO Journals (Id, TypeId, ReceiptNo, TransactorId, StaffId, Remarks, " +
                          $"EnteredOn, EnteredBy, OutletId, Date, Amount, Cash, BankAmount, CardAmount, " +
                          $"CashAmount, ChequeAmount, CreditAmount, WebAmount) " +
                          $"VALUES ('{SqlText(itm.UniversalId)}', {itm.TypeId}, '{itm.ReceiptNo.SQLSerialize()}', " +
                          $"'{SqlText(itm.TransactorUId)}', '{SqlText(itm.StaffUId)}', '{itm.Remarks.SQLSerialize()}', " +
                          $"'{itm.EnteredOn.SQLSerialize()}', '{SqlText(itm.EnteredBy)}', {outletId}, '{itm.Date.SQLSerialize()}', " +
                          $"{itm.Amount}, {itm.Cash}, {itm.BankPayment}, {itm.CardPayment}, " +
                          $"{itm.CashPayment}, {itm.ChequePayment}, {itm.CreditPayment}, {itm.WebPayment});");

            // Lines are found by the local numeric JournalId but written with JournalUId, so the
            // cloud rows point at the same universal id used in the Journals insert. Two awaited
            // queries run per transaction, one after the other.
            var jrnlStocks = await localdb.Context.OStocks
                .Where(x => x.JournalId == itm.JournalId)
                .ToListAsync();
            var jrnlService = await localdb.Context.OJournalServices
                .Where(x => x.JournalId == itm.JournalId)
                .ToListAsync();
            // Stock lines are joined with no separator, because each one ends in \n. A transaction
            // with no stock lines still adds one empty line through AppendLine.
            sb.AppendLine(string.Join(string.Empty, jrnlStocks.Select(x =>
                $"INSERT INTO Stocks (TypeId, ProductId, StockIn, StockOut, Gross, Cost, " +
                $"StaffId, JournalId, Discount, Net, Price, Profit, Tax) " +
                $"VALUES ({x.TypeId}, '{SqlText(x.ProductId)}', {x.StockIn}, {x.StockOut}, {x.Gross}, {x.TotalCost}, " +
                $"'{SqlText(x.StaffId)}', '{SqlText(x.JournalUId)}', {x.Discount}, {x.Net}, {x.Price}, {x.Profit}, {x.Tax});\n").ToArray()));

            // Tax is written as the constant 0 for service lines, whatever the local value is.
            sb.AppendLine(string.Join(string.Empty, jrnlService.Select(x =>
                $"INSERT INTO JournalServices (ServiceId, Cost, Price, JournalId, Tax, Quantity, Discount, Gross, Net, Profit, TotalCost) " +
                $"VALUES ('{SqlText(x.ServiceId)}', {x.Cost}, {x.Price}, '{SqlText(x.JournalUId)}', 0, {x.Quantity}, {x.Discount}, {x.Gross}, {x.Net}, {x.Profit}, {x.TotalCost});\n").ToArray()));
        }

        // VerifyScript lists the UniversalId of every transaction in models, so selecting it
        // against the cloud shows which journals arrived.
        return new TransactionUploadScriptModel
        {
            UploadScript = sb.ToString(),
            VerifyScript = "SELECT Id FROM Journals WITH (NOLOCK) WHERE Id IN (" +
                           string.Join(",", models.Select(x => $"'{SqlText(x.UniversalId)}'")) +
                           ");"
        };
    }

    /// <summary>
    /// Merges pre-built upload scripts in their given order. Only models with TypeId 0 contribute
    /// ids to the verify query, so entries of any other type are uploaded with no matching check in
    /// this script.
    /// </summary>
    public static TransactionUploadScriptModel GenerateQuery(List<TransactionUploadBatchModel> models)
    {
        return new TransactionUploadScriptModel
        {
            UploadScript = GenerateQuery(models.Select(x => x.UploadScript)),
            VerifyScript = "SELECT Id FROM Journals WITH (NOLOCK) WHERE Id IN (" +
                           string.Join(",", models.Where(x => x.TypeId == 0).Select(x => $"'{SqlText(x.Id)}'")) +
                           ");"
        };
    }

    /// <summary>
    /// Generates SQL scripts for syncing evacuation data to the cloud
    /// </summary>
    public static string GenerateQuery(List<EvacuationSummary> models, int outletId)
    {
        // Clears all of this outlet's Evacuations first, then inserts one row per summary. The Id
        // is built from the date as yyyyMMdd, the outlet and the staff id, for example
        // yyyyMMdd-4-S1 for outlet 4 and staff S1. Two summaries for the same staff, outlet and
        // day would therefore share an Id. The TotalCash column receives CashAccount, and FullName
        // is escaped inline, with a null name rendered as empty text.
        return $"DELETE FROM Evacuations WHERE (OutletId = {outletId});\n" +
               string.Join("", models.Select(x => ($"INSERT INTO Evacuations (Id, OutletId, StaffId, FullName, TotalAmount, TotalCash, TotalSales, TotalRefund, TotalDeposit," +
                                                   $" TotalTax, TotalCoupon, CashAmount, ChequeAmount, CardAmount, CreditAmount, BankAmount, WebAmount, TotalEvacuation, Date) " +
                                                   $"VALUES ('{x.Date:yyyyMMdd}-{outletId}-{SqlText(x.StaffUId)}', {outletId}, '{SqlText(x.StaffUId)}', '{x.FullName?.Replace("'", "''")}', {x.TotalAmount}, {x.CashAccount}," +
                                                   $" {x.TotalSales}, {x.TotalRefund}, {x.TotalDeposit}, {x.TotalTax}, {x.TotalCoupon}, {x.TotalCashPayment}," +
                                                   $" {x.TotalChequePayment}, {x.TotalCardPayment}, {x.TotalCreditPayment}, {x.TotalBankPayment}, {x.TotalWebPayment}," +
                                                   $" {x.TotalEvacuated}, '{x.Date.SQLSerialize()}');\n"))
                                .ToArray());
    }

    /// <summary>
    /// Creates a complete batch upload script including all objects
    /// </summary>
    public static async Task<Dictionary<string, string>> GenerateAllObjectsUploadQuery(IDataService<LocalDbContext> localdb, int batchSize, AppConfig localConfig, bool clearQue = false, IFileLogger? logger = null)
    {
        // A fresh dictionary is made on every call, so the batch keys cannot collide with those of
        // an earlier run.
        var sqls = new Dictionary<string, string>();

        // When clearQue is set, the local BatchQueries table is emptied before anything is
        // generated. The helpers below only read, so this is the only statement that the method
        // itself executes.
        if (clearQue)
        {
            await localdb.ExecuteAsync("DELETE FROM BatchQueries;");
        }

        logger?.LogLine("Adding outlets to batch...");
        // The call order fixes the order in which keys enter sqls. Outlets and stores come first.
        // Departments precede categories, manufacturers precede brands and products, and products
        // precede price levels and wholesale items. Transactors precede suppliers, customers,
        // patients and staffs, user groups precede users, and tags precede tag items, matching the
        // universal-id references that each statement carries.
        await AddOutletsToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding stores to batch...");
        await AddStoresToBatch(localdb, batchSize, localConfig, sqls);

        logger?.LogLine("Adding departments to batch...");
        await AddDepartmentsToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding categories to batch...");
        await AddCategoriesToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding manufacturers to batch...");
        await AddManufacturersToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding brands to batch...");
        await AddBrandsToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding products to batch...");
        await AddProductsToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding price levels to batch...");
        await AddPriceLevelsToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding services to batch...");
        await AddServicesToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding wholesale items to batch...");
        await AddWholesaleItemsToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding rooms to batch...");
        await AddRoomsToBatch(localdb, batchSize, localConfig, sqls);

        logger?.LogLine("Adding accounts to batch...");
        await AddAccountsToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding account items to batch...");
        await AddAccountItemsToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding designations to batch...");
        await AddDesignationsToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding transactors to batch...");
        await AddTransactorsToBatch(localdb, batchSize, localConfig, sqls);

        logger?.LogLine("Adding suppliers to batch...");
        await AddSuppliersToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding customers to batch...");
        await AddCustomersToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding patients to batch...");
        await AddPatientsToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding staffs to batch...");
        await AddStaffsToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding user groups to batch...");
        await AddUserGroupsToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding users to batch...");
        await AddUsersToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding custom tags to batch...");
        await AddCustomTagsToBatch(localdb, batchSize, sqls);

        logger?.LogLine("Adding custom tag items to batch...");
        await AddCustomTagItemsToBatch(localdb, batchSize, sqls);

        // Each value is a batch of newline-joined statements. The keys are an entity prefix plus a
        // batch number, together with the single Clear-Stale-Stores and Clear-Stale-Rooms entries.
        return sqls;
    }

    /// <summary>
    /// Joins on the local CustomTags.Id so that the tag's UniversalId can be sent as TagId. Items
    /// whose tag is missing locally are dropped by the inner join, and a NULL description becomes
    /// an empty string.
    /// </summary>
    private static async Task AddCustomTagItemsToBatch(IDataService<LocalDbContext> localdb, int batchSize, Dictionary<string, string> sqls)
    {
        var tagItems = (await localdb.QueryAsync<string>(
                "SELECT \n" +
                "    'IF NOT EXISTS(SELECT * FROM CustomTagItems WHERE Id = ''' + CustomTagItems.UniversalId + ''') BEGIN ' +\n" +
                "    'INSERT INTO CustomTagItems (Id, TagId, Description) ' +\n" +
                "    'VALUES (''' + CustomTagItems.UniversalId + ''', ''' + CustomTags.UniversalId + ''', ''' + \n" +
                "    REPLACE(ISNULL(CustomTagItems.Description, ''), '''', '''''') + ''') END;'\n" +
                "FROM CustomTagItems \n" +
                "INNER JOIN CustomTags ON CustomTagItems.TagId = CustomTags.Id"))
            .Select((statement, index) => new { statement, index })
            .GroupBy(res => res.index / batchSize)
            .Select(bat => string.Join("\n", bat.Select(x => x.statement)));

        var i = 0;
        foreach (var item in tagItems)
        {
            // Batch keys follow the CustomTagItems-n pattern and are the last entries that
            // GenerateAllObjectsUploadQuery adds.
            sqls.Add($"CustomTagItems-{i++}", item);
        }
    }

    /// <summary>
    /// Local projection row for product formular queries.
    /// </summary>
    private sealed record ProductFormularRow(string Id, string Formular);
}
