/*
 * Builds a T-SQL script that adds the local product-to-attribute links from
 * vw_OnlineProductAttributes to the web AttributeValueProduct table. The local query formats the
 * pairs as tuples, which are loaded into a table variable through INSERTs of up to 1000 rows each
 * and merged on the (ProductAttributesId, ProductsId) pair. The MERGE only inserts: pairs that
 * already exist are left as they are, and pairs that exist online but no longer locally are not
 * removed.
 */
using System.Text;
using ValbeVan.Sync.Data.Local;

namespace ValbeVan.Sync.Web.SqlGenerators;

public static class AttributeValueProductUploadSqlGenerator
{
    public static async Task<string> Generate(IDataService<LocalDbContext> localService)
    {
        var sb = new StringBuilder();
        sb.AppendLine("""
                      DECLARE @TempAttributeValueProduct TABLE (
                          ProductAttributesId int, 
                          ProductsId int
                      );

                      """);

        // The view's AttributeId feeds the ProductAttributesId column, and both values are
        // integers, so no quote escaping is needed.
        var valuesLists = (await localService.QueryAsync<string>(
            """
            SELECT 
                '(' + CAST(AttributeId AS varchar) + ', ' + CAST(ProductId AS varchar) + ')'
            FROM vw_OnlineProductAttributes
            """
        ))
            .Select((statement, index) => new { statement, index })  // Get the index for each statement
            .GroupBy(x => x.index / 1000)  // Group by index divided by 1000
            .Select(group =>
                string.Join(",\n", group.Select(x => x.statement))  // Join statements in each group
            )
            .ToList();

        foreach (var valuesList in valuesLists)
        {
            sb.AppendLine(
                $"""
                 INSERT INTO @TempAttributeValueProduct (ProductAttributesId, ProductsId) 
                 VALUES
                 {valuesList}

                 """
            );
        }

        sb.AppendLine();

        // Use MERGE to insert missing product attributes

        sb.AppendLine(
            """
            MERGE INTO AttributeValueProduct AS Target
            USING @TempAttributeValueProduct AS Source
            ON Target.ProductAttributesId = Source.ProductAttributesId AND Target.ProductsId = Source.ProductsId
            WHEN NOT MATCHED THEN
                INSERT (ProductAttributesId, ProductsId)
                VALUES (Source.ProductAttributesId, Source.ProductsId);
                
            """
        );
        
        return sb.ToString();
    }
}
