/*
 * Builds one T-SQL script that copies every row of the local vw_OnlineAttributes view into the web
 * Attributes table. The rows arrive already formatted as VALUES tuples and are loaded into a table
 * variable in chunks. One MERGE then updates the rows whose Id matches and inserts the rest under
 * the local Id.
 */
using System.Text;
using ValbeVan.Sync.Data.Local;

namespace ValbeVan.Sync.Web.SqlGenerators;

public static class AttributeUploadSqlGenerator
{
    public static async Task<string> Generate(IDataService<LocalDbContext> localService)
    {
        var sb = new StringBuilder();
        sb.AppendLine("""
                      DECLARE @TempAttributes TABLE (
                          Id int, 
                          Description varchar(150), 
                          ControlType varchar(50), 
                          UniversalId varchar(50)
                      );

                      """);

        // Each row is rendered as a tuple in the local database, and single quotes in Description
        // and ControlType are doubled, so O'Neil becomes 'O''Neil' inside the literal.
        var valuesLists = (await localService.QueryAsync<string>(
            """
            SELECT 
                '(' + CAST(Id AS varchar) + ', ''' + REPLACE(Description, '''', '''''') + ''', ''' + REPLACE(ControlType, '''', '''''') + ''', ''' + UniversalId + ''')'
            FROM vw_OnlineAttributes
            """
        ))
            .Select((statement, index) => new { statement, index })  // Get the index for each statement
            .GroupBy(x => x.index / 1000)  // Group by index divided by 1000
            .Select(group =>
                string.Join(",\n", group.Select(x => x.statement))  // Join statements in each group
            )
            .ToList();

        // Chunks of at most 1000 tuples keep each INSERT within SQL Server's limit of 1000 rows
        // per VALUES list; 2500 rows give chunks of 1000, 1000 and 500, so three INSERTs.
        foreach (var valuesList in valuesLists)
        {
            sb.AppendLine(
                $"""
                 INSERT INTO @TempAttributes (Id, Description, ControlType, UniversalId) 
                 VALUES
                 {valuesList}

                 """
            );
        }

        sb.AppendLine();

        // Use MERGE to insert or update attributes

        sb.AppendLine(
            """
            MERGE INTO Attributes AS Target
            USING @TempAttributes AS Source
            ON Target.Id = Source.Id
            WHEN MATCHED THEN
                UPDATE SET
                    Description = Source.Description,
                    ControlType = Source.ControlType,
                    UniversalId = Source.UniversalId
            WHEN NOT MATCHED THEN
                INSERT (Id, Description, ControlType, UniversalId)
                VALUES (Source.Id, Source.Description, Source.ControlType, Source.UniversalId);
                
            """
        );

        // Explicit Ids need IDENTITY_INSERT ON, so it is prepended once the body is complete; it
        // is switched OFF at the end because SQL Server allows it on only one table per session.
        sb.Insert(0, "SET IDENTITY_INSERT Attributes ON;\n");
        sb.AppendLine("SET IDENTITY_INSERT Attributes OFF;");

        return sb.ToString();
    }
}
