/*
 * Builds a list of T-SQL scripts that bring local vw_OnlineProducts rows into the remote Products
 * table and the Stocks rows of one outlet. For each group of up to 1000 rows a script fills a
 * numbered table variable, updates existing products, inserts new ones, then updates and inserts
 * stock quantities reduced by safeQuantity. Every touched product gets one shared LastWebSyncOn
 * stamp, and a last script marks inactive all products with an older or missing stamp, so it has
 * to run after the rest. Each script redeclares its variables and must be sent as its own batch.
 */
using ValbeVan.Sync.Data.Local;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static ValbeVan.Sync.Web.SqlGenerators.HelperExtensions;

namespace ValbeVan.Sync.Web.SqlGenerators
{
    public static class ProductUploadSqlGenerator
    {
        /// <summary>
        /// Rows per INSERT, the most SQL Server accepts in one VALUES list.
        /// </summary>
        private const int batchSize = 1000;

        public static async Task<List<string>> Generate(IDataService<LocalDbContext> localService, 
            int outletId, int safeQuantity)
        {
            var sqls = new List<string>();
            // Computed once so all scripts share the same stamp; the format with seven fraction
            // digits matches CONVERT style 126 into datetime2.
            string webSyncOn = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff");

            // Fetch rows from the local database and handle batching in C#
            var productQuery = "SELECT \n" +
                "    '(' + CAST(Id AS varchar) + ', ''' + REPLACE(Code, '''', '''''') + ''', ''' + " +
    "REPLACE(Description, '''', '''''') + ''', ''' + REPLACE(GenericName, '''', '''''') + ''', ' + CAST(CategoryId AS varchar) + ', ' + \n" +
    "    CAST(ManufacturerId AS varchar) + ', ' + CAST(0 AS varchar) + ', ''' + '' + ''', ' + CAST(Price AS varchar) + ', ' + " +
    "CAST(Active AS varchar) + ', ' + CAST(Cost AS varchar) + ', ''' + REPLACE(Tags, '''', '''''') + ''', ' + " +
    "CAST(Taxable AS varchar) + ', ' + CAST(Watched AS varchar) + ', ''' + '' + ''', ''' + UniversalId + ''', ' + " +
    "CAST(0 AS varchar) + ', ' + \n" +
    "    CASE WHEN BrandId IS NULL THEN 'NULL' ELSE CAST(BrandId AS varchar) END + ', ' + CAST(0 AS varchar) + ', ' + " +
    "ISNULL(CAST(Quantity AS varchar), '0') + ')'\n" +
    "FROM vw_OnlineProducts";

            var dbItems = await localService.QueryAsync<string>(productQuery);

            // Simple batching logic in C#
            var batches = dbItems
                .Select((statement, index) => new { statement, index })
                .GroupBy(x => x.index / batchSize)
                .Select(group => string.Join(",\n", group.Select(x => x.statement)));

            int index = 0;
            foreach (var batch in batches)
            {
                var sb = new StringBuilder();
                index++;
                // Numbered from 1, so names run @TempProducts_1, @TempProducts_2 and so on.
                string tempTableName = $"@TempProducts_{index}";

                // Stock written is Quantity minus @safeQty, floored at 0: with safeQuantity 5, a
                // quantity of 12 becomes 7, while 5 or 3 becomes 0.
                sb.AppendLine($"DECLARE @safeQty int = {safeQuantity};" + "\n" +
                    $"DECLARE @webSyncOn datetime2 = CONVERT(datetime2, '{webSyncOn}', 126);" + "\n" +
    $"DECLARE {tempTableName} TABLE (\n" +
"    Id int, \n" +
"    Code varchar(50), \n" +
"    Description varchar(150), \n" +
"    GenericName varchar(50), \n" +
"    CategoryId int, \n" +
"    BrandId int, \n" +
"    Weight float, \n" +
"    Thumbs varchar(50), \n" +
"    Price decimal(18,2), \n" +
"    Active bit, \n" +
"    Cost decimal(18,2), \n" +
"    Tags varchar(MAX), \n" +
"    Taxable bit, \n" +
"    Watched bit, \n" +
"    Details nvarchar(MAX), \n" +
"    UniversalId varchar(50), \n" +
"    NeedsPrescription bit, \n" +
"    GroupId int, \n" +
"    AllowReview bit,\n" +
"    Quantity decimal(18,2)\n" +
");\n");

                sb.AppendLine($"INSERT INTO {tempTableName} (Id, Code, Description, GenericName, CategoryId, BrandId, \n" +
    "    Weight, Thumbs, Price, Active, Cost, Tags, Taxable, Watched, Details, UniversalId, \n" +
    "    NeedsPrescription, GroupId, AllowReview, Quantity\n) \n" +
    $"VALUES\n{batch}\n");

                // Update runs before insert so it only touches products that already existed, and
                // the insert's LEFT JOIN with IS NULL adds the rest; both stamp @webSyncOn. Stocks
                // rows are matched on product and this outletId only, so other outlets' stock
                // stays as it is, and new rows get a NULL OptionId.
                sb.AppendLine($"-- Step 1: UPDATE existing records in Products table\n" +
$"UPDATE target\n" +
"SET\n" +
"    target.Code = source.Code,\n" +
"    target.Description = source.Description,\n" +
"    target.GenericName = source.GenericName,\n" +
"    target.CategoryId = source.CategoryId,\n" +
"    target.BrandId = source.BrandId,\n" +
"    target.Weight = source.Weight,\n" +
"    target.Price = source.Price,\n" +
"    target.Active = source.Active,\n" +
"    target.Cost = source.Cost,\n" +
"    target.Tags = source.Tags,\n" +
"    target.Taxable = source.Taxable,\n" +
"    target.Watched = source.Watched,\n" +
"    target.UniversalId = source.UniversalId,\n" +
"    target.NeedsPrescription = source.NeedsPrescription,\n" +
"    target.GroupId = source.GroupId,\n" +
"    target.AllowReview = source.AllowReview,\n" +
"    target.LastWebSyncOn = @webSyncOn\n" +
$"FROM Products AS target\n" +
$"JOIN {tempTableName} AS source\n" +
"    ON target.Id = source.Id;\n\n" +
"-- Step 2: INSERT new records that don't exist in Products table\n" +
    "INSERT INTO Products (Id, Code, Description, GenericName, CategoryId, BrandId, Weight, \n" +
    "    Thumbs, Price, Active, Cost, Tags, Taxable, Watched, Details, UniversalId, NeedsPrescription, \n" +
    "    GroupId, AllowReview, LastWebSyncOn\n)\n" +
"SELECT source.Id, source.Code, source.Description, source.GenericName, source.CategoryId, \n" +
"    source.BrandId, source.Weight, source.Thumbs, source.Price, source.Active, source.Cost, \n" +
"    source.Tags, source.Taxable, source.Watched, source.Details, source.UniversalId, \n" +
"    source.NeedsPrescription, source.GroupId, source.AllowReview, @webSyncOn\n" +
$"FROM {tempTableName} AS source\n" +
$"LEFT JOIN Products AS target ON target.Id = source.Id\n" +
"WHERE target.Id IS NULL;\n\n" +
"-- Step 3: UPDATE existing stock records\n" +
    "UPDATE target\n" +
"SET\n" +
    "    target.Quantity = (CASE WHEN source.Quantity > @safeQty THEN source.Quantity - @safeQty ELSE 0 END)\n" +
$"FROM Stocks AS target\n" +
$"JOIN {tempTableName} AS source\n" +
"    ON target.ProductId = source.Id \n" +
$"    AND target.OutletId = {outletId};\n\n" +
"-- Step 4: INSERT new stock records that don't exist\n" +
"INSERT INTO Stocks (ProductId, OutletId, Quantity, OptionId)\n" +
    $"SELECT source.Id, {outletId}, (CASE WHEN source.Quantity > @safeQty THEN source.Quantity - @safeQty ELSE 0 END), NULL\n" +
$"FROM {tempTableName} AS source\n" +
$"LEFT JOIN Stocks AS target\n" +
"    ON target.ProductId = source.Id \n" +
$"    AND target.OutletId = {outletId}\n" +
"WHERE target.ProductId IS NULL;\n");

                sqls.Add(sb.ToString());
            }

            // Must run after every batch script: products absent from the view keep an older or
            // null stamp and become inactive. With an empty view the list holds only this
            // statement.
            string addStatement = $"DECLARE @webSyncOn datetime2 = CONVERT(datetime2, '{webSyncOn}', 126);\n\n" +
    $"UPDATE Products\nSET Active = 0\nWHERE LastWebSyncOn IS NULL\n    OR LastWebSyncOn < @webSyncOn;";

            sqls.Add(addStatement);
            return sqls;
        }
    }
}
