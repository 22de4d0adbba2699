/*
 * Builds the product migration script. One query renders every Products row as an IF NOT EXISTS
 * guarded insert that keeps its ProductId. Generate wraps the statements in IDENTITY_INSERT
 * ON/OFF, or returns an empty script when there are no products.
 */
using ValbeVan.Common.DataMigration;
using ValbeVan.Data;
using System.Linq;

namespace ValbeVan.DataMigration.Generators
{
    public static class ProductGenerator
    {
        /// <summary>
        /// The INSERT column list and the VALUES concatenation must match position for position, so
        /// any column added or removed has to change in both places. Flags such as Active and
        /// Taxable pass through INT so they print as 0 or 1, with NULL read as 0. Money and
        /// quantity columns use VARCHAR(50), and text has its quotes doubled. BrandId alone keeps
        /// NULL: a missing brand is written as the bare word NULL, not as 0.
        /// </summary>
        private const string SelectQuery =
            "SELECT 'IF NOT EXISTS (SELECT 1 FROM Products WHERE ProductId = ' + CAST(ProductId AS VARCHAR) + ')' + CHAR(10)\r\n" +
            "                + '    INSERT INTO Products (ProductId, ManufacturerId, Code, Description, Price, Unit, CategoryId, ReorderLevel, OrderQuantity, Active, UpdatedBy, UpdatedOn, GenericName, Cost, UniversalId, AllowFractions, Markup, Taxable, Watched, Online, RawMaterial, RecurringQty, ValbeVanId, Produce, BrandId, ValbeVanNum, ValbeVanDen) VALUES ('\r\n" +
            "                + CAST(ProductId AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(ManufacturerId, 0) AS VARCHAR) + ', '''\r\n" +
            "                + REPLACE(ISNULL(Code, ''), '''', '''''') + ''', '''\r\n" +
            "                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '\r\n" +
            "                + CAST(ISNULL(Price, 0) AS VARCHAR(50)) + ', '''\r\n" +
            "                + REPLACE(ISNULL(Unit, ''), '''', '''''') + ''', '\r\n" +
            "                + CAST(ISNULL(CategoryId, 0) AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(ReorderLevel, 0) AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(OrderQuantity, 0) AS VARCHAR) + ', '\r\n" +
            "                + CAST(CAST(ISNULL(Active, 0) AS INT) AS VARCHAR) + ', '''\r\n" +
            "                + REPLACE(ISNULL(UpdatedBy, ''), '''', '''''') + ''', '''\r\n" +
            "                + ISNULL(CONVERT(VARCHAR, UpdatedOn, 120), '') + ''', '''\r\n" +
            "                + REPLACE(ISNULL(GenericName, ''), '''', '''''') + ''', '\r\n" +
            "                + CAST(ISNULL(Cost, 0) AS VARCHAR(50)) + ', '''\r\n" +
            "                + UniversalId + ''', '\r\n" +
            "                + CAST(CAST(ISNULL(AllowFractions, 0) AS INT) AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(Markup, 0) AS VARCHAR(50)) + ', '\r\n" +
            "                + CAST(CAST(ISNULL(Taxable, 0) AS INT) AS VARCHAR) + ', '\r\n" +
            "                + CAST(CAST(ISNULL(Watched, 0) AS INT) AS VARCHAR) + ', '\r\n" +
            "                + CAST(CAST(ISNULL(Online, 0) AS INT) AS VARCHAR) + ', '\r\n" +
            "                + CAST(CAST(ISNULL(RawMaterial, 0) AS INT) AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(RecurringQty, 0) AS VARCHAR(50)) + ', '\r\n" +
            "                + CAST(ISNULL(ValbeVanId, 0) AS VARCHAR) + ', '\r\n" +
            "                + CAST(CAST(ISNULL(Produce, 0) AS INT) AS VARCHAR) + ', '\r\n" +
            "                + ISNULL(CAST(BrandId AS VARCHAR), 'NULL') + ', '\r\n" +
            "                + CAST(ISNULL(ValbeVanNum, 0) AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(ValbeVanDen, 0) AS VARCHAR) + ');'\r\n" +
            "              FROM Products";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            var sqlStatements = repo.GetList<string>(SelectQuery);

            // Returning before the wrapper is added keeps IDENTITY_INSERT statements out of an
            // empty script.
            if (sqlStatements.Count == 0)
            {
                return DataMigrationScript.Create(
                    DataMigrationType.Product,
                    string.Empty
                );
            }

            // The ON and OFF lines bracket the whole batch, so explicit ProductId values are
            // accepted for every insert between them.
            var sql = "SET IDENTITY_INSERT Products ON;\n"
                + string.Join("\n", sqlStatements)
                + "\nSET IDENTITY_INSERT Products OFF;";

            return DataMigrationScript.Create(DataMigrationType.Product, sql);
        }
    }
}
