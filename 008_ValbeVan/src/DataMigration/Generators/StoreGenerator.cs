/*
 * Builds a re-runnable script that recreates stores on another database. Generate runs SelectQuery
 * through the repository, which first sets every store's OutletId from AppConfig and then returns
 * one guarded INSERT text per distinct outlet-prefixed store name. The PointOfSales preamble is
 * placed ahead of those lines.
 */
namespace ValbeVan.DataMigration.Generators
{
    using System.Collections.Generic;
    using ValbeVan.Common.DataMigration;
    using ValbeVan.Data;
    public static class StoreGenerator
    {
        private const string StoreNameExpression = @"CASE
                WHEN Stores.Name LIKE ISNULL(Outlets.Description, CAST(Stores.OutletId AS VARCHAR)) + ' - %'
                    THEN Stores.Name
                ELSE ISNULL(Outlets.Description, CAST(Stores.OutletId AS VARCHAR)) + ' - ' + Stores.Name
              END";
        /// <summary>
        /// Emitted at the top of the script so that PointOfSaleId 1 exists on the target before any
        /// store rows. IDENTITY_INSERT is switched on only around this insert, because it supplies
        /// an explicit identity value.
        /// </summary>
        private const string Preamble = @"-- Ensure a default PointOfSale exists with Id = 1
IF NOT EXISTS (SELECT 1 FROM PointOfSales WHERE PointOfSaleId = 1)
BEGIN
    SET IDENTITY_INSERT PointOfSales ON;
    INSERT INTO PointOfSales (PointOfSaleId, Description, UpdatedBy, UpdatedOn)
    VALUES (1, 'Default', 'admin', GETDATE());
    SET IDENTITY_INSERT PointOfSales OFF;
END;";
        /// <summary>
        /// Names get the outlet description as a prefix, or the OutletId when the join finds no
        /// outlet, unless the prefix is already there. For example, outlet Main with store Bar
        /// gives "Main - Bar", while "Main - Bar" stays as it is. Rows are grouped by that name and
        /// flags take MAX, so if any merged row allows sales, the result does. Quotes are doubled,
        /// so Men's Wear becomes Men''s Wear in the literal, and each insert checks Name so a rerun
        /// skips existing stores.
        /// </summary>
        private const string SelectQuery = @"-- Ensure OutletId is current before migrating stores
UPDATE Stores SET OutletId = (SELECT OutletId FROM AppConfig);

SELECT
    'IF NOT EXISTS (SELECT 1 FROM Stores WHERE Name = ''' + REPLACE(StoreName, '''', '''''') + ''')' + CHAR(10)
    + '    INSERT INTO Stores (AllowSales, Name, Active, UpdatedOn, UpdatedBy, IsControlled, OutletId) VALUES ('
    + CAST(CAST(ISNULL(AllowSales, 0) AS INT) AS VARCHAR) + ', '''
    + REPLACE(StoreName, '''', '''''') + ''', '
    + CAST(CAST(ISNULL(Active, 0) AS INT) AS VARCHAR) + ', '''
    + ISNULL(CONVERT(VARCHAR, UpdatedOn, 120), '') + ''', '''
    + REPLACE(ISNULL(UpdatedBy, ''), '''', '''''') + ''', '
    + CAST(CAST(ISNULL(IsControlled, 0) AS INT) AS VARCHAR) + ', '
    + CAST(ISNULL(OutletId, 0) AS VARCHAR) + ');'
FROM (
    SELECT
        MAX(CAST(StoreRows.AllowSales AS INT)) AS AllowSales,
        StoreRows.StoreName,
        MAX(CAST(StoreRows.Active AS INT)) AS Active,
        MAX(StoreRows.UpdatedOn) AS UpdatedOn,
        MAX(StoreRows.UpdatedBy) AS UpdatedBy,
        MAX(CAST(StoreRows.IsControlled AS INT)) AS IsControlled,
        MAX(StoreRows.OutletId) AS OutletId
    FROM (
        SELECT Stores.AllowSales, CASE
                WHEN Stores.Name LIKE ISNULL(Outlets.Description, CAST(Stores.OutletId AS VARCHAR)) + ' - %'
                    THEN Stores.Name
                ELSE ISNULL(Outlets.Description, CAST(Stores.OutletId AS VARCHAR)) + ' - ' + Stores.Name
              END AS StoreName, Stores.Active, Stores.UpdatedOn, Stores.UpdatedBy, Stores.IsControlled, Stores.OutletId
        FROM Stores
        LEFT OUTER JOIN Outlets ON Stores.OutletId = Outlets.OutletId
    ) StoreRows
    GROUP BY StoreRows.StoreName
) src
ORDER BY StoreName";
        public static DataMigrationScript Generate(GenericRepository repo)
        {
            List<string> statements = repo.GetList<string>(SelectQuery);
            string content = Preamble + "\n" + string.Join("\n", statements);
            return DataMigrationScript.Create(DataMigrationType.Store, content);
        }
    }
}
