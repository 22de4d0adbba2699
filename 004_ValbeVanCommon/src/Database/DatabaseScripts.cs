/*
 * Holds two kinds of database support. InventoryMergeRules keeps ordered rule lists that Generate
 * turns into SQL UPDATE and DELETE statements, folding source products, categories, departments or
 * manufacturers into one target, with MergeReference and InventoryMergeRule describing each
 * affected table. DatabaseScripts reads SQL scripts embedded in the assembly, lists the versioned
 * update scripts, selects those within a version range, and works out the latest version when the
 * class is first used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ValbeVan.Common.Database
{
    /// <summary>
    /// One foreign-key link: Column in the rule's table points at PrincipalColumn of
    /// PrincipalTable. ToSql reads only Column and UsedInPredicate, and a false UsedInPredicate
    /// keeps the link out of the WHERE clause.
    /// </summary>
    public sealed class MergeReference
    {
        public MergeReference(string column, string principalTable, string principalColumn, bool usedInPredicate = true)
        {
            Column = column;
            PrincipalTable = principalTable;
            PrincipalColumn = principalColumn;
            UsedInPredicate = usedInPredicate;
        }
        public string Column { get; }
        public string PrincipalTable { get; }
        public string PrincipalColumn { get; }
        public bool UsedInPredicate { get; }
    }
    /// <summary>
    /// One table's step in a merge: the action, where the source keys come from, and the
    /// referencing columns. References are wrapped read-only, and the first reference's column is
    /// the one a Move rewrites.
    /// </summary>
    public sealed class InventoryMergeRule
    {
        public InventoryMergeRule(string table, MergeAction action, MergeSource source, params MergeReference[] references) { Table=table; Action=action; Source=source; References=new System.Collections.ObjectModel.ReadOnlyCollection<MergeReference>(references); }
        public string Table { get; } public MergeAction Action { get; } public MergeSource Source { get; }
        public IReadOnlyList<MergeReference> References { get; }
        internal string ToSql(string sourceIds, string targetId) { if(Action==MergeAction.DatabaseSetNull||Action==MergeAction.DatabaseCascade)return null; var sources=Source==MergeSource.UniversalIds?"SELECT UniversalId FROM @Sources":Source==MergeSource.StockCountItems?"SELECT Id FROM StockCountItems WHERE ProductId IN ("+sourceIds+")":Source==MergeSource.StaleProfiles?"SELECT ProfileId FROM vw_StaleProfileIds":sourceIds; var predicate=string.Join(" OR ",References.Where(r=>r.UsedInPredicate).Select(r=>r.Column+" IN ("+sources+")").Distinct()); return Action==MergeAction.Move?"UPDATE "+Table+" SET "+References[0].Column+" = "+(Source==MergeSource.UniversalIds?"@TargetUniversalId":targetId)+" WHERE "+predicate+";":"DELETE FROM "+Table+" WHERE "+predicate+";"; }
    }
    public static class InventoryMergeRules {
        /// <summary>
        /// Helpers default to the product key, so Delete("Prices") removes Prices rows whose
        /// ProductId is among the source ids.
        /// </summary>
        static MergeReference Ref(string column, string parent="Products", string key="ProductId")=>new MergeReference(column,parent,key);
        static InventoryMergeRule Delete(string table,string column="ProductId")=>new InventoryMergeRule(table,MergeAction.Delete,MergeSource.Ids,Ref(column));
        static InventoryMergeRule Move(string table,string column="ProductId",string parent="Products",string key="ProductId")=>new InventoryMergeRule(table,MergeAction.Move,MergeSource.Ids,Ref(column,parent,key));
        /// <summary>
        /// Generate emits statements in this order. Rows that reference the source products are
        /// moved to the target or deleted before the source Products rows go, and StockItemCounts
        /// is cleared through StockCountItems ids before those rows are deleted. The InvoiceItems
        /// WholeSaleId link stays out of the predicate, so only ProductId matches. The last two
        /// rules record database-side cascade and set-null and emit no SQL.
        /// </summary>
        public static IReadOnlyList<InventoryMergeRule> Products { get; } = new System.Collections.ObjectModel.ReadOnlyCollection<InventoryMergeRule>(new[] { Move("Stocks","ProductId"), Move("StockBalances","ProductId"), Move("ProductionStocks","ProductId"),
            Move("RefundItems","ProductId"), Move("PriceLogs","ProductId"), new InventoryMergeRule("Logs",MergeAction.Move,MergeSource.UniversalIds,Ref("ItemUId","Products","UniversalId")), new InventoryMergeRule("OutletStocks",MergeAction.Delete,MergeSource.UniversalIds,Ref("ProductId","Products","UniversalId")), new InventoryMergeRule("ProductFormulaMaterials",MergeAction.Delete,MergeSource.Ids,Ref("MaterialId","Products","ProductId"),Ref("FormulaId","ProductFormulas","Id")),
            Delete("OrderItems"), new InventoryMergeRule("InvoiceItems",MergeAction.Delete,MergeSource.Ids,Ref("ProductId"), new MergeReference("WholeSaleId","WholeSales","WholeSaleId",false)), Delete("PriceGroupItems"), Delete("PriceProfileProducts"), Delete("Prices"), Delete("WholeSales"), Delete("ProductLocations"), Delete("ServiceProducts"),
            Delete("StoreProducts"), Delete("SupplierProducts"), Delete("StoreRequests"), new InventoryMergeRule("StockItemCounts",MergeAction.Delete,MergeSource.StockCountItems,Ref("ItemId","StockCountItems","Id")), Delete("StockCountItems"), Delete("ProductTags"), Delete("ProductFormulas","Id"), Delete("RoomConsumables"),
            Delete("ProductImages"), Delete("ProductLastSuppliers"), Delete("ProductLastDates","Id"), Delete("DailyStockStats"), Delete("DelistedReItems"), new InventoryMergeRule("Products",MergeAction.Delete,MergeSource.Ids,Ref("ProductId")), new InventoryMergeRule("InvoiceItemPicks",MergeAction.DatabaseCascade,MergeSource.Ids,Ref("ItemId","InvoiceItems","ItemId")), new InventoryMergeRule("Brands",MergeAction.DatabaseSetNull,MergeSource.Ids,Ref("DefaultProductImageId","ProductImages","Id")) });
        /// <summary>
        /// Appended to every taxonomy merge. These rules ignore the source ids because their
        /// predicate reads the vw_StaleProfileIds view, and they delete the child rows before
        /// PriceProfiles itself. The Customers and UserPriceProfiles rules emit no SQL.
        /// </summary>
        static readonly InventoryMergeRule[] ProfileCleanup = { new InventoryMergeRule("PriceProfileProducts",MergeAction.Delete,MergeSource.StaleProfiles,Ref("ProfileId","PriceProfiles","ProfileId")), new InventoryMergeRule("RoomTypeProfilePrices",MergeAction.Delete,MergeSource.StaleProfiles,Ref("ProfileId","PriceProfiles","ProfileId")), new InventoryMergeRule("PriceProfiles",MergeAction.Delete,MergeSource.StaleProfiles,Ref("ProfileId","PriceProfiles","ProfileId")), new InventoryMergeRule("Customers",MergeAction.DatabaseSetNull,MergeSource.StaleProfiles,Ref("PriceProfileId","PriceProfiles","ProfileId")), new InventoryMergeRule("UserPriceProfiles",MergeAction.DatabaseCascade,MergeSource.StaleProfiles,Ref("ProfileId","PriceProfiles","ProfileId")) };
        /// <summary>
        /// Orders a taxonomy list as the given moves, then deletion of the source rows from the
        /// taxonomy table itself, then ProfileCleanup. Categories thus gives moves on Products and
        /// Brands, then DELETE FROM Categories WHERE CategoryId IN (...), then the profile steps.
        /// </summary>
        static IReadOnlyList<InventoryMergeRule> Taxonomy(string table,string key,params InventoryMergeRule[] moves)=>new System.Collections.ObjectModel.ReadOnlyCollection<InventoryMergeRule>(moves.Concat(new[]{new InventoryMergeRule(table,MergeAction.Delete,MergeSource.Ids,Ref(key,table,key))}).Concat(ProfileCleanup).ToArray());
        public static IReadOnlyList<InventoryMergeRule> Categories { get; } = Taxonomy("Categories","CategoryId",Move("Products","CategoryId","Categories","CategoryId"),Move("Brands","CategoryId","Categories","CategoryId"));
        public static IReadOnlyList<InventoryMergeRule> Departments { get; } = Taxonomy("Departments","DepartmentId",Move("Services","DepartmentId","Departments","DepartmentId"),Move("Categories","DepartmentId","Departments","DepartmentId"));
        public static IReadOnlyList<InventoryMergeRule> Manufacturers { get; } = Taxonomy("Manufacturers","ManufacturerId",Move("Products","ManufacturerId","Manufacturers","ManufacturerId"),Move("Brands","ManufacturerId","Manufacturers","ManufacturerId"));
        /// <summary>
        /// Checks the input before building any SQL. An empty list, a zero or negative id, a target
        /// that is among the sources, or a repeated id each throws ArgumentException, so sources
        /// {4,7} with target 9 pass while {4,4} or {9} with target 9 throw. The ids are joined with
        /// commas and the target is formatted with the invariant culture. The rules' SQL is then
        /// joined with newlines in rule order, skipping nulls.
        /// </summary>
        public static string Generate(IReadOnlyList<InventoryMergeRule> rules, IEnumerable<int> sourceIds, int targetId) { var ids=sourceIds.ToArray(); if(ids.Length==0||ids.Any(id=>id<=0)||targetId<=0||ids.Contains(targetId)||ids.Distinct().Count()!=ids.Length)throw new ArgumentException("Merge requires unique positive source IDs distinct from the positive target ID."); return string.Join("\n",rules.Select(r=>r.ToSql(string.Join(",",ids),targetId.ToString(System.Globalization.CultureInfo.InvariantCulture))).Where(sql=>sql!=null)); }
    }
    public static class DatabaseScripts
    {
        private static readonly Assembly ResourceAssembly = typeof(DatabaseScripts).GetTypeInfo().Assembly;
        /// <summary>
        /// Has to stay below ResourceAssembly, because static initializers run in textual order and
        /// this one reads it. If no script parses as a version, the exception surfaces as a
        /// TypeInitializationException on first use of the class.
        /// </summary>
        public static readonly Version DatabaseVersion = GetLatestUpdateScriptVersion();

        /// <summary>
        /// Update scripts are recognised by a further "Updates." segment after this prefix.
        /// </summary>
        public const string ResourcePrefix = "ValbeVan.Common.Scripts.";
        public const string ResetViewsScriptName = "ResetViews.sql";
        public const string SchemaScriptName = "Schema.sql";
        public const string ResetViewsResourceName = ResourcePrefix + ResetViewsScriptName;
        public const string SchemaResourceName = ResourcePrefix + SchemaScriptName;

        /// <summary>
        /// Prefix and .sql ending are matched case-insensitively. The result is sorted as text, not
        /// by version, so Updates.1.10.sql comes before Updates.1.9.sql.
        /// </summary>
        public static IReadOnlyList<string> GetScriptNames()
        {
            return ResourceAssembly.GetManifestResourceNames()
                .Where(name => name.StartsWith(ResourcePrefix, StringComparison.OrdinalIgnoreCase)
                    && name.EndsWith(".sql", StringComparison.OrdinalIgnoreCase))
                .OrderBy(name => name)
                .ToList();
        }

        public static IReadOnlyList<string> GetUpdateScriptNames()
        {
            return GetScriptNames()
                .Where(name => name.StartsWith(ResourcePrefix + "Updates.", StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        /// <summary>
        /// Both bounds have to parse as System.Version, such as "1.2", or an ArgumentException
        /// names the bad parameter. Names that are not versions are dropped and the rest are
        /// ordered by Version, so the range 1.2 to 1.4 picks 1.3 and 1.4 but not 1.2.
        /// </summary>
        public static IReadOnlyList<string> GetUpdateScriptNames(string fromVersionExclusive, string toVersionInclusive)
        {
            if (!Version.TryParse(fromVersionExclusive, out var fromVersion))
            {
                throw new ArgumentException("Invalid starting database version.", nameof(fromVersionExclusive));
            }

            if (!Version.TryParse(toVersionInclusive, out var toVersion))
            {
                throw new ArgumentException("Invalid target database version.", nameof(toVersionInclusive));
            }

            return GetUpdateScriptNames()
                .Select(name => new { Name = name, Version = GetUpdateScriptVersion(name) })
                .Where(script => script.Version != null && script.Version > fromVersion && script.Version <= toVersion)
                .OrderBy(script => script.Version)
                .Select(script => script.Name)
                .ToList();
        }

        public static string GetResetViewsScript()
        {
            return ReadScript(ResetViewsResourceName);
        }

        public static string GetSchemaScript()
        {
            return ReadScript(SchemaResourceName);
        }

        /// <summary>
        /// Strips the resource prefix and then an "Updates." folder segment, e.g.
        /// "ValbeVan.Common.Scripts.Updates.1.3.sql" gives "1.3.sql".
        /// </summary>
        public static string GetScriptName(string resourceName)
        {
            // A name without the prefix goes straight to the Updates check, so "Updates.2.0.sql"
            // also gives "2.0.sql".
            var scriptName = resourceName.StartsWith(ResourcePrefix, StringComparison.OrdinalIgnoreCase)
                ? resourceName.Substring(ResourcePrefix.Length)
                : resourceName;

            return scriptName.StartsWith("Updates.", StringComparison.OrdinalIgnoreCase)
                ? scriptName.Substring("Updates.".Length)
                : scriptName;
        }

        public static string ReadScript(string resourceName)
        {
            // Accepts a full or a short resource name. A short name has leading dots and slashes
            // trimmed before the prefix is added, so "/Schema.sql" becomes
            // ValbeVan.Common.Scripts.Schema.sql, and the lookup then uses the built name exactly.
            var fullResourceName = resourceName.StartsWith(ResourcePrefix, StringComparison.OrdinalIgnoreCase)
                ? resourceName
                : ResourcePrefix + resourceName.TrimStart('.', '\\', '/');

            using (var stream = ResourceAssembly.GetManifestResourceStream(fullResourceName))
            {
                // A missing resource comes back as a null stream and is turned into an
                // InvalidOperationException that names the full resource.
                if (stream == null)
                {
                    throw new InvalidOperationException($"Embedded database script '{fullResourceName}' was not found.");
                }

                // A byte order mark, when present, chooses the encoding; otherwise the reader's
                // UTF-8 default applies.
                using (var reader = new StreamReader(stream, detectEncodingFromByteOrderMarks: true))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Strips the prefix, the Updates. segment and a .sql ending, then parses what is left.
        /// "...Updates.1.3.sql" gives 1.3, and a non-numeric name gives null.
        /// </summary>
        private static Version GetUpdateScriptVersion(string resourceName)
        {
            var scriptName = GetScriptName(resourceName);
            var versionText = scriptName.EndsWith(".sql", StringComparison.OrdinalIgnoreCase)
                ? scriptName.Substring(0, scriptName.Length - 4)
                : scriptName;

            return Version.TryParse(versionText, out var version) ? version : null;
        }

        /// <summary>
        /// Returns the highest parsed version among the update scripts. When none parse it throws,
        /// which fails the initialization of DatabaseVersion.
        /// </summary>
        private static Version GetLatestUpdateScriptVersion()
        {
            var version = GetUpdateScriptNames()
                .Select(GetUpdateScriptVersion)
                .Where(item => item != null)
                .OrderByDescending(item => item)
                .FirstOrDefault();

            if (version == null)
            {
                throw new InvalidOperationException("No versioned embedded database update scripts were found.");
            }

            return version;
        }
    }
}
