/*
 * Copies manufacturers as idempotent inserts that keep their source ManufacturerId. The inserts
 * are wrapped in IDENTITY_INSERT so the explicit ids can be written to the table's identity
 * column.
 */
using ValbeVan.Common.DataMigration;
using ValbeVan.Data;
using System.Linq;

namespace ValbeVan.DataMigration.Generators
{
    public static class ManufacturerGenerator
    {
        /// <summary>
        /// UpdatedBy becomes an empty string when NULL. UpdatedOn is written in style 120,
        /// yyyy-mm-dd hh:mi:ss, inside quotes. Names have their quotes doubled, so O'Brien becomes
        /// 'O''Brien'.
        /// </summary>
        private const string SelectQuery =
            "SELECT 'IF NOT EXISTS (SELECT 1 FROM Manufacturers WHERE ManufacturerId = ' + CAST(ManufacturerId AS VARCHAR) + ')' + CHAR(10)\r\n" +
            "                + '    INSERT INTO Manufacturers (ManufacturerId, Name, UpdatedBy, UpdatedOn, UniversalId) VALUES ('\r\n" +
            "                + CAST(ManufacturerId AS VARCHAR) + ', '''\r\n" +
            "                + REPLACE(Name, '''', '''''') + ''', '''\r\n" +
            "                + REPLACE(ISNULL(UpdatedBy, ''), '''', '''''') + ''', '''\r\n" +
            "                + CONVERT(VARCHAR, UpdatedOn, 120) + ''', ''' + UniversalId + ''');'\r\n" +
            "              FROM Manufacturers";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            var sqlStatements = repo.GetList<string>(SelectQuery);

            // The empty case returns before the IDENTITY_INSERT pair is added, so no ON/OFF
            // statements appear without inserts.
            if (sqlStatements.Count == 0)
            {
                return DataMigrationScript.Create(
                    DataMigrationType.Manufacturer,
                    string.Empty
                );
            }

            var sql = "SET IDENTITY_INSERT Manufacturers ON;\n"
                + string.Join("\n", sqlStatements)
                + "\nSET IDENTITY_INSERT Manufacturers OFF;";

            return DataMigrationScript.Create(DataMigrationType.Manufacturer, sql);
        }
    }
}
