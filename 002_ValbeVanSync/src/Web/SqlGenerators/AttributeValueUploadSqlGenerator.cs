/*
 * Builds one T-SQL script that copies the rows of the local vw_OnlineAttributeValues view into the
 * web AttributeValues table and keeps the local Ids. Tuples formatted by the local query go into a
 * table variable in chunks of up to 1000. A MERGE on Id then updates AttributeId, Description and
 * UniversalId for existing rows and inserts new ones. WebStoreSync runs this script after the
 * Attributes script and before the product links.
 */
using System.Text;
using ValbeVan.Sync.Data.Local;

namespace ValbeVan.Sync.Web.SqlGenerators;

public static class AttributeValueUploadSqlGenerator
{
    public static async Task<string> Generate(IDataService<LocalDbContext> localService)
    {
        var sb = new StringBuilder();
        sb.AppendLine("""
                      DECLARE @TempAttributeValues TABLE (
                          Id int, 
                          AttributeId int, 
                          Description varchar(50), 
                          UniversalId varchar(50)
                      );

                      """);

        // Id and AttributeId are emitted as bare numbers, and Description has its single quotes
        // doubled, so 6' Cable becomes '6'' Cable'.
        var valuesLists = (await localService.QueryAsync<string>(
            """
            SELECT 
                '(' + CAST(Id AS varchar) + ', ' + CAST(AttributeId AS varchar) + ', ''' + REPLACE(Description, '''', '''''') + ''', ''' + UniversalId + ''')'
            FROM vw_OnlineAttributeValues
            """
        ))
            .Select((statement, index) => new { statement, index })  // Get the index for each statement
            .GroupBy(x => x.index / 1000)  // Group by index divided by 1000 // Adjust the group size to avoid hitting query character limits
            .Select(group =>
                string.Join(",\n", group.Select(x => x.statement))  // Join statements in each group
            )
            .ToList();

        // When the view is empty no INSERT is emitted, and the MERGE below runs on an empty table
        // variable and changes nothing.
        foreach (var valuesList in valuesLists)
        {
            sb.AppendLine(
                $"""
                 INSERT INTO @TempAttributeValues (Id, AttributeId, Description, UniversalId) 
                 VALUES
                 {valuesList}

                 """
            );
        }

        sb.AppendLine();

        // Use MERGE to insert or update attribute values

        sb.AppendLine(
            """
            MERGE INTO AttributeValues AS Target
            USING @TempAttributeValues AS Source
            ON Target.Id = Source.Id
            WHEN MATCHED THEN
                UPDATE SET
                    AttributeId = Source.AttributeId,
                    Description = Source.Description,
                    UniversalId = Source.UniversalId
            WHEN NOT MATCHED THEN
                INSERT (Id, AttributeId, Description, UniversalId)
                VALUES (Source.Id, Source.AttributeId, Source.Description, Source.UniversalId);
                
            """
        );

        // Prepended once the body is complete so that the explicit Ids in the MERGE insert are
        // accepted; the OFF at the end frees the setting for the next table on the same session.
        sb.Insert(0, "SET IDENTITY_INSERT AttributeValues ON;\n");
        sb.AppendLine("SET IDENTITY_INSERT AttributeValues OFF;");

        return sb.ToString();
    }
}
