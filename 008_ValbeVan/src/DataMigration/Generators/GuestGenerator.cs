/*
 * Builds a replay script for guest records: one SQL Server query turns every source Guests row
 * into an idempotent IF NOT EXISTS guarded insert, and Generate joins those statements with
 * newlines into a Guest-typed migration script.
 */
using ValbeVan.Common.DataMigration;
using ValbeVan.Data;
using System.Linq;

namespace ValbeVan.DataMigration.Generators
{
    public static class GuestGenerator
    {
        /// <summary>
        /// Each result row is one statement. For Id 5, IdTypeId NULL and IdNo A'1, the statement
        /// starts IF NOT EXISTS (SELECT 1 FROM Guests WHERE Id = 5), then a line feed, then VALUES
        /// (5, 0, 'A''1', ... Null ids become 0, and null text and date columns become empty quoted
        /// strings. Dates use style 120, yyyy-mm-dd hh:mi:ss.
        /// </summary>
        private const string SelectQuery =
            "SELECT 'IF NOT EXISTS (SELECT 1 FROM Guests WHERE Id = ' + CAST(Id AS VARCHAR) + ')' + CHAR(10)\r\n" +
            "                + '    INSERT INTO Guests (Id, IdTypeId, IdNo, IssueDate, ExpiryDate, LicencePlate, Nationality, GenderId, IdFileName) VALUES ('\r\n" +
            "                + CAST(Id AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(IdTypeId, 0) AS VARCHAR) + ', '''\r\n" +
            "                + REPLACE(ISNULL(IdNo, ''), '''', '''''') + ''', '''\r\n" +
            "                + ISNULL(CONVERT(VARCHAR, IssueDate, 120), '') + ''', '''\r\n" +
            "                + ISNULL(CONVERT(VARCHAR, ExpiryDate, 120), '') + ''', '''\r\n" +
            "                + REPLACE(ISNULL(LicencePlate, ''), '''', '''''') + ''', '''\r\n" +
            "                + REPLACE(ISNULL(Nationality, ''), '''', '''''') + ''', '\r\n" +
            "                + CAST(ISNULL(GenderId, 0) AS VARCHAR) + ', '''\r\n" +
            "                + REPLACE(ISNULL(IdFileName, ''), '''', '''''') + ''');'\r\n" +
            "              FROM Guests";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            var sqlStatements = repo.GetList<string>(SelectQuery);

            // When there are no guest rows, the script carries an empty SQL string.
            if (sqlStatements.Count == 0)
            {
                return DataMigrationScript.Create(
                    DataMigrationType.Guest,
                    string.Empty
                );
            }

            var sql = string.Join("\n", sqlStatements);

            return DataMigrationScript.Create(
                DataMigrationType.Guest,
                sql
            );
        }
    }
}
