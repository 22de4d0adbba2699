/*
 * Emits one guarded insert per customer loyalty balance, keyed by outlet and customer, so the
 * script can be run again without duplicating balances.
 */
using ValbeVan.Common.DataMigration;
using ValbeVan.Data;
using System.Linq;

namespace ValbeVan.DataMigration.Generators
{
    public static class LoyaltyBalanceGenerator
    {
        /// <summary>
        /// The cross join pairs each balance from vw_LoyalBalances with the outlet id from
        /// vw_ThisOutletId, and UniversalId serves as the customer key. Rows whose key is NULL are
        /// dropped, because concatenating NULL would leave the whole statement NULL. Ordering by
        /// outlet and customer gives the same statement order for the same data.
        /// </summary>
        private const string SelectQuery =
            "SELECT\r\n" +
            "    'IF NOT EXISTS (' + CHAR(10)\r\n" +
            "    + '    SELECT 1 FROM OutletLoyalBalances' + CHAR(10)\r\n" +
            "    + '    WHERE OutletId = ' + CAST(OutletId AS VARCHAR) + CHAR(10)\r\n" +
            "    + '      AND CustomerId = ''' + REPLACE(CustomerId, '''', '''''') + ''')' + CHAR(10)\r\n" +
            "    + 'BEGIN' + CHAR(10)\r\n" +
            "    + '    INSERT INTO OutletLoyalBalances (OutletId, CustomerId, Balance)' + CHAR(10)\r\n" +
            "    + '    VALUES (' + CAST(OutletId AS VARCHAR) + ', '''\r\n" +
            "        + REPLACE(CustomerId, '''', '''''') + ''', '\r\n" +
            "        + CAST(Balance AS VARCHAR(50)) + ');' + CHAR(10)\r\n" +
            "    + 'END;'\r\n" +
            "FROM (\r\n" +
            "    SELECT OutletId, UniversalId AS CustomerId, Balance\r\n" +
            "    FROM vw_LoyalBalances\r\n" +
            "    CROSS JOIN vw_ThisOutletId\r\n" +
            ") src\r\n" +
            "WHERE CustomerId IS NOT NULL\r\n" +
            "ORDER BY OutletId, CustomerId";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            var sqlStatements = repo.GetList<string>(SelectQuery);

            // When no balances exist, the join yields an empty string, so the script is empty.
            var sql = string.Join("\n", sqlStatements);

            return DataMigrationScript.Create(
                DataMigrationType.LoyaltyBalance,
                sql
            );
        }
    }
}
