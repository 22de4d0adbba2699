/*
 * Turns each Prices row into a guarded insert that keeps its PriceId, and wraps the batch in
 * IDENTITY_INSERT so the explicit ids can be written.
 */
using ValbeVan.Common.DataMigration;
using ValbeVan.Data;
using System.Linq;

namespace ValbeVan.DataMigration.Generators
{
    public static class PriceLevelGenerator
    {
        /// <summary>
        /// Quantity and Value are cast to VARCHAR(50) rather than the 30-character default of a
        /// bare VARCHAR, which leaves room for decimal text. Null numbers become 0 and null text
        /// becomes an empty string. For example, a row with PriceId 12 and ProductId NULL renders
        /// VALUES (12, 0, ...
        /// </summary>
        private const string SelectQuery =
            "SELECT 'IF NOT EXISTS (SELECT 1 FROM Prices WHERE PriceId = ' + CAST(PriceId AS VARCHAR) + ')' + CHAR(10)\r\n" +
            "                + '    INSERT INTO Prices (PriceId, ProductId, Quantity, Value, UpdatedBy, UpdatedOn, Description, UniversalId) VALUES ('\r\n" +
            "                + CAST(PriceId AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(ProductId, 0) AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(Quantity, 0) AS VARCHAR(50)) + ', '\r\n" +
            "                + CAST(ISNULL(Value, 0) AS VARCHAR(50)) + ', '''\r\n" +
            "                + REPLACE(ISNULL(UpdatedBy, ''), '''', '''''') + ''', '''\r\n" +
            "                + ISNULL(CONVERT(VARCHAR, UpdatedOn, 120), '') + ''', '''\r\n" +
            "                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '''\r\n" +
            "                + UniversalId + ''');'\r\n" +
            "              FROM Prices";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            var sqlStatements = repo.GetList<string>(SelectQuery);

            // Returning early keeps the ON/OFF pair out of an empty script.
            if (sqlStatements.Count == 0)
            {
                return DataMigrationScript.Create(
                    DataMigrationType.PriceLevel,
                    string.Empty
                );
            }

            var sql = "SET IDENTITY_INSERT Prices ON;\n"
                + string.Join("\n", sqlStatements)
                + "\nSET IDENTITY_INSERT Prices OFF;";

            return DataMigrationScript.Create(DataMigrationType.PriceLevel, sql);
        }
    }
}
