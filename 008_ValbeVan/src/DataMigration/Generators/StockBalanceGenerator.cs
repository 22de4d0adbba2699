using ValbeVan.Data;
using ValbeVan.Common.DataMigration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.DataMigration.Generators
{
    /// <summary>
    /// Builds opening-stock scripts, one per source store, and resolves the store and products on
    /// the target by name and UniversalId.
    /// </summary>
    public static class StockBalanceGenerator
    {
        /// <summary>
        /// Expression that resolves the outlet-prefixed display name for a store row.
        /// If the store name already starts with "&lt;outlet&gt; - "
        /// it is used as-is, otherwise it is prefixed with the outlet description (falling back
        /// to the outlet id when the outlet has no description).
        /// </summary>
        private const string StoreNameExpression =
            "CASE\r\n" +
            "                WHEN s.Name LIKE ISNULL(o.Description, CAST(s.OutletId AS VARCHAR)) + ' - %'\r\n" +
            "                    THEN s.Name\r\n" +
            "                ELSE ISNULL(o.Description, CAST(s.OutletId AS VARCHAR)) + ' - ' + s.Name\r\n" +
            "              END";

        /// <summary>
        /// Only stores holding positive stock are listed. DISTINCT collapses stores that resolve to
        /// the same display name into one script.
        /// </summary>
        private const string StoresQuery =
            "SELECT StoreName\r\n" +
            "FROM (\r\n" +
            "    SELECT DISTINCT " + StoreNameExpression + " AS StoreName\r\n" +
            "    FROM vw_xStoreStocks v\r\n" +
            "    INNER JOIN Stores s ON v.StoreId = s.StoreId\r\n" +
            "    LEFT JOIN Outlets o ON s.OutletId = o.OutletId\r\n" +
            "    WHERE v.Quantity > 0\r\n" +
            ") src\r\n" +
            "ORDER BY StoreName";

        /// <summary>
        /// Store names are matched with the same expression used in StoresQuery. Example: for
        /// outlet "Main" and store "Shelf", both produce "Main - Shelf".
        /// </summary>
        private static string SelectQueryForStore(string storeName)
        {
            // ProductIds from the source system will not match products in another DB, so we
            // resolve each target product by UniversalId at insert time (dbo.GetLocalProductId).
            return
                "SELECT\r\n" +
                "    'INSERT INTO Stocks (StoreId, TypeId, ProductId, StockIn, StockOut, Price, PercentDiscount, StaffId, JournalId, EnteredBy, EnteredOn, MarginCost, Complete, Synced)' + CHAR(10)\r\n" +
                "    + 'VALUES (@MigrationStoreId, 6, '\r\n" +
                "        + 'dbo.GetLocalProductId(''' + UniversalId + '''), '\r\n" +
                "        + CAST(Quantity AS VARCHAR) + ', 0, '\r\n" +
                "        + CAST(Cost AS VARCHAR(50)) + ', 0, 7, NULL, @MigrationEnteredBy, GETDATE(), NULL, 0, 0);' + CHAR(10)\r\n" +
                "FROM (\r\n" +
                "    SELECT p.UniversalId, SUM(v.Quantity) AS Quantity, ISNULL(MAX(p.Cost), 0) AS Cost\r\n" +
                "    FROM vw_xStoreStocks v\r\n" +
                "    INNER JOIN Stores s ON v.StoreId = s.StoreId\r\n" +
                "    LEFT JOIN Outlets o ON s.OutletId = o.OutletId\r\n" +
                "    INNER JOIN Products p ON v.ProductId = p.ProductId\r\n" +
                "    WHERE v.Quantity > 0\r\n" +
                "      AND " + StoreNameExpression + " = '" + storeName.Replace("'", "''") + "'\r\n" +
                "    GROUP BY p.UniversalId\r\n" +
                ") src\r\n" +
                "ORDER BY UniversalId";
        }

        /// <summary>
        /// A holder shape so the repository can map the StoreName column.
        /// </summary>
        private struct StoreEntry
        {
            public string StoreName { get; set; }
        }

        /// <summary>
        /// Generates one stock-balance script per source store (Quantity &gt; 0) so that the
        /// opening stock of each store lands in the matching local store.
        /// </summary>
        public static List<DataMigrationScript> GenerateAll(GenericRepository repo)
        {
            var scripts = new List<DataMigrationScript>();

            var stores = repo.GetList<StoreEntry>(StoresQuery);

            foreach (var store in stores)
            {
                // One query per store. The name is quote-escaped inside SelectQueryForStore.
                var statements = repo.GetList<string>(SelectQueryForStore(store.StoreName));
                var sql = BuildScriptSql(statements, store.StoreName);

                scripts.Add(DataMigrationScript.Create(
                    DataMigrationType.StockBalance,
                    sql,
                    store.StoreName
                ));
            }

            return scripts;
        }

        private static string BuildScriptSql(List<string> statements, string storeName)
        {
            // Unique per generated script, so the rows inserted by it can be told apart.
            string migrationTag = "MIG-STOCK-" + Guid.NewGuid().ToString("N");
            // Doubles single quotes so the name can sit inside the literal. Example: O'Brien
            // becomes O''Brien.
            string storeNameLiteral = storeName.Replace("'", "''");

            // Resolved automatically on the target DB from the source store name, so no one
            // has to go digging for the local StoreId.
            string declarations =
                "DECLARE @MigrationEnteredBy VARCHAR(50) = '" + migrationTag + "';\n" +
                "DECLARE @MigrationStoreId INT = (SELECT TOP 1 StoreId FROM Stores WHERE Name = '" + storeNameLiteral + "');\n" +
                "DECLARE @MigrationRemarks VARCHAR(450) = 'Migrated stock balance from Startup system';\n";

            // If no target store matches the name, nothing in the block runs, including the
            // adjustment insert.
            const string guardOpen =
                "IF @MigrationStoreId IS NOT NULL\n" +
                "BEGIN\n";

            // Every migrated stock row gets an adjustment record with TypeId 0.
            const string adjustmentInsert =
                "INSERT INTO StockAdjustments (StockId, TypeId, Remarks)\n" +
                "SELECT st.StockId, 0, @MigrationRemarks\n" +
                "FROM Stocks st\n" +
                "WHERE st.EnteredBy = @MigrationEnteredBy\n" +
                "  AND NOT EXISTS (SELECT 1 FROM StockAdjustments sa WHERE sa.StockId = st.StockId);";

            const string guardClose = "END;";

            // The adjustment insert runs after the stock inserts so it can find them by the tag.
            // NOT EXISTS keeps reruns from duplicating adjustments.
            return declarations + "\n" + guardOpen + string.Join("\n", statements) + "\n" + adjustmentInsert + "\n" + guardClose;
        }
    }
}
