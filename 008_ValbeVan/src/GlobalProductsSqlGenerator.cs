/*
 * Turns a GlobalProducts set into SQL Server scripts that upsert its products into
 * ValbeVanGlobalProducts. Each script covers up to 1000 products: it fills a table variable with
 * them, then MERGEs that variable into the target by Id. Every row gets the Timestamp from the
 * GlobalProducts object.
 */
using ValbeVan.Common;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValbeVan
{
    public static class GlobalProductsSqlGenerator
    {
        public static List<string> Generate(GlobalProducts globalProducts)
        {
            var resultStatements = new List<string>();
            // Products are sorted by Id, and each becomes one VALUES tuple. Text fields go through
            // Utils.SQLSerialize inside single quotes, while Id and ManufacturerId are written
            // bare. Dividing each row's position by 1000 buckets the rows, so 2500 products give
            // batches of 1000, 1000 and 500. This keeps each INSERT within SQL Server's 1000-row
            // VALUES limit.
            var statements = globalProducts.Products
                .OrderBy(x => x.Id)
                .Select(x => $"({x.Id}, " +
                        $"'{Utils.SQLSerialize(x.Code)}', " +
                        $"'{Utils.SQLSerialize(x.Description)}', " +
                        $"'{Utils.SQLSerialize(x.Unit)}', " +
                        $"'{Utils.SQLSerialize(x.Generic)}', " +
                        $"{x.ManufacturerId}, " +
                        $"'{Utils.SQLSerialize(x.ManufacturerName)}', " +
                        $"'{Utils.SQLSerialize(globalProducts.Timestamp)}')")
                .Select((statement, index) => new { statement, index })
                .GroupBy(x => x.index / 1000)
                .Select(group => string.Join(",\n", group.Select(x => x.statement)));

            int index = 0;
            foreach(var statement in statements)
            {
                var result = new StringBuilder();

                index++;
                // The number starts at 1, so each script declares a different variable and the
                // scripts can be joined into one batch. An empty product list yields no scripts.
                var tableName = $"@TempGlobalProducts{index}";
                result.AppendLine(@$"
                DECLARE {tableName} TABLE (
                    Id int,
                    Code varchar(50),
                    Description varchar(250),
                    Unit varchar(50),
                    GenericName varchar(250),
                    ManufacturerId int,
                    Manufacturer varchar(250),
                    Date datetime
                );

                ");

                result.AppendLine(@$"
                INSERT INTO {tableName} 
                    (Id, Code, Description, Unit, GenericName, ManufacturerId, Manufacturer, Date) 
                VALUES
                {statement}

                ");
                result.AppendLine();

                // Matched Ids get every column overwritten and new Ids are inserted. Target rows
                // missing from the batch are untouched.
                result.AppendLine(@$"
                MERGE INTO ValbeVanGlobalProducts AS Target
                USING {tableName} AS Source
                ON Target.Id = Source.Id
                WHEN MATCHED THEN
                    UPDATE SET
                        Code = Source.Code,
                        Description = Source.Description,
                        Unit = Source.Unit,
                        GenericName = Source.GenericName,
                        ManufacturerId = Source.ManufacturerId,
                        Manufacturer = Source.Manufacturer,
                        Date = Source.Date
                WHEN NOT MATCHED THEN
                    INSERT (Id, Code, Description, Unit, GenericName, ManufacturerId, Manufacturer, Date)
                    VALUES (Source.Id, Source.Code, Source.Description, Source.Unit, Source.GenericName, Source.ManufacturerId, Source.Manufacturer, Source.Date);
            
                ");

                resultStatements.Add(result.ToString());

            };

            return resultStatements;
        }
    }
}
