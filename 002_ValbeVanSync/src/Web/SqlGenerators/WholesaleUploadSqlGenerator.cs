/*
 * Builds one T-SQL script that syncs local vw_OnlineWholesaleItems rows into the remote WholeSales
 * table: the rows fill a table variable in INSERTs of up to 1000, one MERGE on Id updates or
 * inserts them, and a final UPDATE deactivates the rest. All of it must run as one batch, since
 * both later statements read the table variable.
 */
using ValbeVan.Sync.Data.Local;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static ValbeVan.Sync.Web.SqlGenerators.HelperExtensions;

namespace ValbeVan.Sync.Web.SqlGenerators
{
    public static class WholesaleUploadSqlGenerator
    {
        public static async Task<string> Generate(IDataService<LocalDbContext> localService)
        {
            var sb = new StringBuilder();
            // Each tuple is Id, ProductId, Description with quotes doubled, Threshold, Price and a
            // constant 1, so every synced item is active.
            string query = "SELECT \n" +
    "    '(' + CAST(Id AS varchar) + ', ' + CAST(ProductId AS varchar) + ', ''' + " +
    "REPLACE(Description, '''', '''''') + ''', ' + CAST(Threshold AS varchar) + ', ' + CAST(Price AS varchar) + ', ' + " +
    "CAST(1 AS varchar) + ')'\n" +
    "FROM vw_OnlineWholesaleItems";

            var dbWholesaleItems = await localService.QueryAsync<string>(query);

            sb.AppendLine("DECLARE @TempWholesaleItems TABLE (\n"
    + "    Id int, \n"
    + "    ProductId int, \n"
    + "    Description varchar(150), \n"
    + "    Threshold int, \n"
    + "    Price decimal(18,2), \n"
    + "    Active bit\n"
    + ");\n");

            // 1000 tuples per INSERT statement.
            var batches = dbWholesaleItems
     .Select((statement, index) => new { statement, index })
     .GroupBy(x => x.index / 1000)
     .Select(group => string.Join(",\n", group.Select(x => x.statement)));

            foreach (var batch in batches)
            {
                sb.AppendLine($"INSERT INTO @TempWholesaleItems (Id, ProductId, Description, Threshold, Price, Active) \nVALUES\n{batch}\n");
            }

            sb.AppendLine();
            sb.AppendLine("MERGE INTO WholeSales AS Target\n"
    + "USING @TempWholesaleItems AS Source\n"
    + "ON Target.Id = Source.Id\n"
    + "WHEN MATCHED THEN\n"
    + "    UPDATE SET\n"
    + "        ProductId = Source.ProductId,\n"
    + "        Description = Source.Description,\n"
    + "        Threshold = Source.Threshold,\n"
    + "        Price = Source.Price,\n"
    + "        Active = Source.Active\n"
    + "WHEN NOT MATCHED THEN\n"
    + "    INSERT (Id, ProductId, Description, Threshold, Price, Active)\n"
    + "    VALUES (Source.Id, Source.ProductId, Source.Description, Source.Threshold, Source.Price, Source.Active);\n    ");

            // Rows in WholeSales whose Id is absent from this run's items are set inactive; with
            // an empty view that is every row.
            sb.AppendLine("UPDATE WholeSales\n"
    + "SET Active = 0\n"
    + "WHERE Id NOT IN (SELECT Id FROM @TempWholesaleItems);");

            return sb.ToString();
        }
    }
}
