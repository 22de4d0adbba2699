/*
 * Builds one T-SQL script that copies local vw_OnlineCategories rows into the remote Categories
 * table, staged through a table variable and applied by one MERGE on Id. The script must run as a
 * single batch, since the table variable lives only within it. With no rows it still declares the
 * table and runs a MERGE that changes nothing.
 */
using ValbeVan.Sync.Data.Local;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static ValbeVan.Sync.Web.SqlGenerators.HelperExtensions;

namespace ValbeVan.Sync.Web.SqlGenerators
{
    public static class CategoryUploadSqlGenerator
    {
        public static async Task<string> Generate(IDataService<LocalDbContext> localService)
        {
            var sb = new StringBuilder();
            // NEWID() gives every row a fresh lowercase UniqueKey on each run, and the MERGE
            // writes it over the stored key of matched rows.
            string query = "SELECT \n" +
                "    '(' + CAST(Id AS varchar) + ', ''' + " +
    "LOWER(CAST(NEWID() AS varchar(50))) + ''', ''' + REPLACE(Description, '''', '''''') + ''', ''' + UniversalId + ''')'\n" +
    "FROM vw_OnlineCategories";
            var dbCategs = await localService.QueryAsync<string>(query);

            sb.AppendLine("DECLARE @TempCategories TABLE (\n"
    + "    Id int, \n"
    + "    UniqueKey varchar(50), \n"
    + "    Description varchar(150), \n"
    + "    UniversalId varchar(50)\n"
    + ");\n");

            // Groups tuples 1000 at a time, e.g. 1500 rows give two INSERTs of 1000 and 500.
            var batches = dbCategs
                .Select((statement, index) => new { statement, index })
                .GroupBy(x => x.index / 1000)
                .Select(group => string.Join(",\n", group.Select(x => x.statement)));

            foreach (var batch in batches)
            {
                sb.AppendLine($"INSERT INTO @TempCategories (Id, UniqueKey, Description, UniversalId) \nVALUES\n{batch}\n");
            }

            sb.AppendLine();
            sb.AppendLine("MERGE INTO Categories AS Target\n"
    + "USING @TempCategories AS Source\n"
    + "ON Target.Id = Source.Id\n"
    + "WHEN MATCHED THEN\n"
    + "    UPDATE SET\n"
    + "        UniqueKey = Source.UniqueKey,\n"
    + "        Description = Source.Description,\n"
    + "        UniversalId = Source.UniversalId\n"
    + "WHEN NOT MATCHED THEN\n"
    + "    INSERT (Id, UniqueKey, Description, UniversalId)\n"
    + "    VALUES (Source.Id, Source.UniqueKey, Source.Description, Source.UniversalId);\n    ");

            return sb.ToString();
        }
    }
}
