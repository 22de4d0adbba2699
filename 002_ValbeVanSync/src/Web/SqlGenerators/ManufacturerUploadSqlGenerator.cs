/*
 * Builds one T-SQL script that copies local vw_OnlineManufacturers rows into the remote Brands
 * table: tuples are staged in a table variable by INSERTs of up to 1000 rows, then one MERGE on Id
 * updates or inserts. The script must run as one batch because of the table variable.
 */
using ValbeVan.Sync.Data.Local;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static ValbeVan.Sync.Web.SqlGenerators.HelperExtensions;

namespace ValbeVan.Sync.Web.SqlGenerators
{
    public static class ManufacturerUploadSqlGenerator
    {
        public static async Task<string> Generate(IDataService<LocalDbContext> localService)
        {
            var sb = new StringBuilder();
            // Each tuple carries Id, a fresh NEWID() key, Name with quotes doubled into
            // Description, an empty Thumb string and UniversalId.
            string query = "SELECT \n" +
                "    '(' + CAST(Id AS varchar) + ', ''' + " +
    "LOWER(CAST(NEWID() AS varchar(50))) + ''', ''' + REPLACE(Name, '''', '''''') + ''', ''' + '' + ''', ''' + UniversalId + ''')'\n" +
    "FROM vw_OnlineManufacturers";
            var dbManuf = await localService.QueryAsync<string>(query);

            sb.AppendLine("DECLARE @TempManufacturers TABLE (\n"
    + "    Id int, \n"
    + "    UniqueKey varchar(50), \n"
    + "    Description varchar(150), \n"
    + "    Thumb varchar(150), \n"
    + "    UniversalId varchar(50)\n"
    + ");\n");

            // 1000 tuples per INSERT statement.
            var batches = dbManuf
                .Select((statement, index) => new { statement, index })
                .GroupBy(x => x.index / 1000)
                .Select(group => string.Join(",\n", group.Select(x => x.statement)));

            foreach (var batch in batches)
            {
                sb.AppendLine($"INSERT INTO @TempManufacturers (Id, UniqueKey, Description, Thumb, UniversalId) \nVALUES\n{batch}\n");
            }

            sb.AppendLine();
            // Matched rows keep their Thumb, since the update skips it; only new rows get the
            // empty Thumb from the tuple.
            sb.AppendLine("MERGE INTO Brands AS Target\n"
    + "USING @TempManufacturers AS Source\n"
    + "ON Target.Id = Source.Id\n"
    + "WHEN MATCHED THEN\n"
    + "    UPDATE SET\n"
    + "        UniqueKey = Source.UniqueKey,\n"
    + "        Description = Source.Description,\n"
    + "        UniversalId = Source.UniversalId\n"
    + "WHEN NOT MATCHED THEN\n"
    + "    INSERT (Id, UniqueKey, Description, Thumb, UniversalId)\n"
    + "    VALUES (Source.Id, Source.UniqueKey, Source.Description, Source.Thumb, Source.UniversalId);\n    ");

            return sb.ToString();
        }
    }
}
