/*
 * Builds a list of T-SQL scripts that bring local vw_OnlineProducts rows into the remote Products
 * table. Each script handles up to 1000 rows: it declares a uniquely named table variable, fills
 * it, and MERGEs it into Products on Id, stamping every touched row with one shared LastWebSyncOn
 * time. A final script marks inactive every product whose stamp is missing or older than that
 * time, so it must run after all the batch scripts. Each script redeclares @webSyncOn, so each
 * must be sent as its own batch.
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
    public static class ProductAltUploadSqlGenerator
    {
        private const int batchSize = 1000;

        public static async Task<List<string>> Generate(IDataService<LocalDbContext> localService)
        {
            var sqls = new List<string>();
            // Taken once before the loop so every script stamps the same instant; the round-trip
            // format with seven fraction digits fits CONVERT style 126 and datetime2 precision.
            string webSyncOn = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff");

            // Fetch rows from the local database and handle batching in C#
            var productQuery = "SELECT \n" +
                "    '(' + CAST(Id AS varchar) + ', ''' + REPLACE(Code, '''', '''''') + ''', ''' + " +
    "REPLACE(Description, '''', '''''') + ''', ''' + REPLACE(GenericName, '''', '''''') + ''', ' + CAST(CategoryId AS varchar) + ', ' + \n" +
    "    CAST(ManufacturerId AS varchar) + ', ' + CAST(0 AS varchar) + ', ''' + '' + ''', ' + CAST(Price AS varchar) + ', ' + " +
    "CAST(Active AS varchar) + ', ' + CAST(Cost AS varchar) + ', ''' + REPLACE(Tags, '''', '''''') + ''', ' + " +
    "CAST(Taxable AS varchar) + ', ' + CAST(Watched AS varchar) + ', ''' + '' + ''', ''' + UniversalId + ''', ' + " +
    "CAST(0 AS varchar) + ', ' + \n" +
    "    CASE WHEN BrandId IS NULL THEN 'NULL' ELSE CAST(BrandId AS varchar) END + ', ' + CAST(0 AS varchar) + ')'\n" +
    "FROM vw_OnlineProducts";

            var dbItems = await localService.QueryAsync<string>(productQuery);

            // Simple batching logic in C#
            var batches = dbItems
                .Select((statement, index) => new { statement, index })
                .GroupBy(x => x.index / batchSize)
                .Select(group => string.Join(",\n", group.Select(x => x.statement)));

            foreach (var batch in batches)
            {
                var sb = new StringBuilder();
                // Eight hex characters of a new GUID make the table variable name differ between
                // scripts, e.g. @TempProducts_3f9a1c2e.
                string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
                string tempTableName = $"@TempProducts_{unique}";

                sb.AppendLine($"DECLARE @webSyncOn datetime2 = CONVERT(datetime2, '{webSyncOn}', 126);" + "\n" +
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
        "    AllowReview bit\n" +
        ");\n");

                sb.AppendLine($"INSERT INTO {tempTableName} (Id, Code, Description, GenericName, CategoryId, BrandId, Weight, Thumbs, Price, Active, Cost, Tags, Taxable, Watched, Details, UniversalId, NeedsPrescription, GroupId, AllowReview) \nVALUES\n{batch}\n");

                // Matched and inserted rows both get @webSyncOn, which is what lets the final
                // statement tell this run's rows from stale ones; Thumbs and Details are written
                // only on insert.
                sb.AppendLine($"MERGE INTO Products AS Target\n" +
        $"USING {tempTableName} AS Source\n" +
        "ON Target.Id = Source.Id\n" +
        "WHEN MATCHED THEN\n" +
        "    UPDATE SET\n" +
        "        Code = Source.Code,\n" +
        "        Description = Source.Description,\n" +
        "        GenericName = Source.GenericName,\n" +
        "        CategoryId = Source.CategoryId,\n" +
        "        BrandId = Source.BrandId,\n" +
        "        Weight = Source.Weight,\n" +
        "        Price = Source.Price,\n" +
        "        Active = Source.Active,\n" +
        "        Cost = Source.Cost,\n" +
        "        Tags = Source.Tags,\n" +
        "        Taxable = Source.Taxable,\n" +
        "        Watched = Source.Watched,\n" +
        "        UniversalId = Source.UniversalId,\n" +
        "        NeedsPrescription = Source.NeedsPrescription,\n" +
        "        GroupId = Source.GroupId,\n" +
        "        AllowReview = Source.AllowReview,\n" +
        "        LastWebSyncOn = @webSyncOn\n" +
        "WHEN NOT MATCHED THEN\n" +
        "    INSERT (Id, Code, Description, GenericName, CategoryId, BrandId, Weight, Thumbs, Price, Active, Cost, Tags, Taxable, Watched, Details, UniversalId, NeedsPrescription, GroupId, AllowReview, LastWebSyncOn)\n" +
        "    VALUES (Source.Id, Source.Code, Source.Description, Source.GenericName, Source.CategoryId, Source.BrandId, Source.Weight, Source.Thumbs, Source.Price, Source.Active, Source.Cost, Source.Tags, Source.Taxable, Source.Watched, Source.Details, Source.UniversalId, Source.NeedsPrescription, Source.GroupId, Source.AllowReview, @webSyncOn); \n");

                sqls.Add(sb.ToString());
            }

            // Runs after the batch scripts; a product not in the view keeps its older or null
            // LastWebSyncOn and is set inactive. If the view returns nothing, this is the only
            // script.
            string addStatement = $"DECLARE @webSyncOn datetime2 = CONVERT(datetime2, '{webSyncOn}', 126);\n\n" +
    $"UPDATE Products\nSET Active = 0\nWHERE LastWebSyncOn IS NULL\n    OR LastWebSyncOn < @webSyncOn;";

            sqls.Add(addStatement);
            return sqls;
        }
    }
}
