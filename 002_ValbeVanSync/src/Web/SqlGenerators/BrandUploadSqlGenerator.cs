/*
 * Builds one T-SQL script that copies local vw_OnlineBrands rows into the remote Groups table. The
 * local database formats every row as a VALUES tuple, the tuples fill a table variable, and one
 * MERGE on Id updates matching Groups rows and inserts the rest. The returned string must run as a
 * single batch, because the table variable exists only inside it.
 */
using ValbeVan.Sync.Data.Local;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static ValbeVan.Sync.Web.SqlGenerators.HelperExtensions;

namespace ValbeVan.Sync.Web.SqlGenerators
{
    public static class BrandUploadSqlGenerator
    {
        public static async Task<string> Generate(IDataService<LocalDbContext> localService)
        {
            var sb = new StringBuilder();
            // Each string is one tuple like (7, 'AB', 'Men''s Care', 3, 12, 'u1'): REPLACE doubles
            // quotes to keep text inside its literal, and ManufacturerId lands in the BrandId
            // column.
            string query = "SELECT \n" +
                "    '(' + CAST(Id AS varchar) + ', ''' + REPLACE(Code, '''', '''''') + ''', ''' + " +
    "REPLACE(Description, '''', '''''') + ''', ' + CAST(CategoryId AS varchar) + ', ' + " +
    "CAST(ManufacturerId AS varchar) + ', ''' + UniversalId + ''')'\n" +
    "FROM vw_OnlineBrands";
            var dbBrands = await localService.QueryAsync<string>(query);

            sb.AppendLine("DECLARE @TempBrands TABLE (\n"
    + "    Id int, \n"
    + "    Code varchar(50), \n"
    + "    Description varchar(150), \n"
    + "    CategoryId int, \n"
    + "    BrandId int, \n"
    + "    UniversalId varchar(50)\n"
    + ");\n");

            // index / 1000 splits 2500 tuples into INSERTs of 1000, 1000 and 500 rows.
            var batches = dbBrands
                .Select((statement, index) => new { statement, index })
                .GroupBy(x => x.index / 1000)
                .Select(group => string.Join(",\n", group.Select(x => x.statement)));

            foreach (var batch in batches)
            {
                sb.AppendLine($"INSERT INTO @TempBrands (Id, Code, Description, CategoryId, BrandId, UniversalId) \nVALUES\n{batch}\n");
            }

            sb.AppendLine();
            sb.AppendLine("MERGE INTO Groups AS Target\n"
    + "USING @TempBrands AS Source\n"
    + "ON Target.Id = Source.Id\n"
    + "WHEN MATCHED THEN\n"
    + "    UPDATE SET\n"
    + "        Code = Source.Code,\n"
    + "        Description = Source.Description,\n"
    + "        CategoryId = Source.CategoryId,\n"
    + "        BrandId = Source.BrandId,\n"
    + "        UniversalId = Source.UniversalId\n"
    + "WHEN NOT MATCHED THEN\n"
    + "    INSERT (Id, Code, Description, CategoryId, BrandId, UniversalId)\n"
    + "    VALUES (Source.Id, Source.Code, Source.Description, Source.CategoryId, Source.BrandId, Source.UniversalId);\n    ");

            return sb.ToString();
        }
    }
}
