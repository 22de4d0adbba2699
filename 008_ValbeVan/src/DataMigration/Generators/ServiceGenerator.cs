/*
 * Migrates services and the products attached to them. Services rows become guarded inserts
 * wrapped in IDENTITY_INSERT, ServiceProducts rows follow as guarded inserts keyed by service and
 * product, and the two parts are joined into one Service script.
 */
using ValbeVan.Common.DataMigration;
using ValbeVan.Data;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.DataMigration.Generators
{
    public static class ServiceGenerator
    {
        /// <summary>
        /// Active prints as 0 or 1 by way of INT, and nulls in DepartmentId, Cost and Price become
        /// 0. UpdatedOn uses style 120 inside quotes, or an empty string when NULL.
        /// </summary>
        private const string ServicesQuery =
            "SELECT 'IF NOT EXISTS (SELECT 1 FROM Services WHERE ServiceId = ' + CAST(ServiceId AS VARCHAR) + ')' + CHAR(10)\r\n" +
            "                + '    INSERT INTO Services (ServiceId, Code, Description, DepartmentId, Cost, Price, Active, UpdatedBy, UpdatedOn, UniversalId) VALUES ('\r\n" +
            "                + CAST(ServiceId AS VARCHAR) + ', '''\r\n" +
            "                + REPLACE(ISNULL(Code, ''), '''', '''''') + ''', '''\r\n" +
            "                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '\r\n" +
            "                + CAST(ISNULL(DepartmentId, 0) AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(Cost, 0) AS VARCHAR(50)) + ', '\r\n" +
            "                + CAST(ISNULL(Price, 0) AS VARCHAR(50)) + ', '\r\n" +
            "                + CAST(CAST(ISNULL(Active, 0) AS INT) AS VARCHAR) + ', '''\r\n" +
            "                + REPLACE(ISNULL(UpdatedBy, ''), '''', '''''') + ''', '''\r\n" +
            "                + ISNULL(CONVERT(VARCHAR, UpdatedOn, 120), '') + ''', '''\r\n" +
            "                + UniversalId + ''');'\r\n" +
            "              FROM Services";

        /// <summary>
        /// For example, a row linking service 8 to product 21 with Quantity NULL renders IF NOT
        /// EXISTS (SELECT 1 FROM ServiceProducts WHERE ServiceId = 8 AND ProductId = 21), then
        /// VALUES (8, 21, 0);.
        /// </summary>
        private const string ServiceProductsQuery =
            "SELECT 'IF NOT EXISTS (SELECT 1 FROM ServiceProducts WHERE ServiceId = ' + CAST(ServiceId AS VARCHAR) + ' AND ProductId = ' + CAST(ProductId AS VARCHAR) + ')' + CHAR(10)\r\n" +
            "                + '    INSERT INTO ServiceProducts (ServiceId, ProductId, Quantity) VALUES ('\r\n" +
            "                + CAST(ServiceId AS VARCHAR) + ', '\r\n" +
            "                + CAST(ProductId AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(Quantity, 0) AS VARCHAR(50)) + ');'\r\n" +
            "              FROM ServiceProducts";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            var serviceStatements = repo.GetList<string>(ServicesQuery);
            var serviceProductStatements = repo.GetList<string>(ServiceProductsQuery);

            var combined = new List<string>();

            // Each block is added only when its query returned rows, and the services block turns
            // IDENTITY_INSERT off before the link rows start.
            if (serviceStatements.Count > 0)
            {
                combined.Add(
                    "SET IDENTITY_INSERT Services ON;\n"
                    + string.Join("\n", serviceStatements)
                    + "\nSET IDENTITY_INSERT Services OFF;"
                );
            }

            if (serviceProductStatements.Count > 0)
            {
                combined.Add(string.Join("\n", serviceProductStatements));
            }

            // When neither list holds rows, the joined SQL is empty.
            var sql = string.Join("\n", combined);

            return DataMigrationScript.Create(DataMigrationType.Service, sql);
        }
    }
}
