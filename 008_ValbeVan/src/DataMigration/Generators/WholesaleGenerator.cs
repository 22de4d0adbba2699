/*
 * Copies wholesale price entries with their original ids into a guarded-insert script wrapped in
 * IDENTITY_INSERT on and off. It returns an empty script when the source has no rows.
 */
namespace ValbeVan.DataMigration.Generators
{
    using System.Collections.Generic;
    using ValbeVan.Common.DataMigration;
    using ValbeVan.Data;
    public static class WholesaleGenerator
    {
        /// <summary>
        /// Active and Online are cast to INT so they emit as 0 or 1, and a null ProductId, Quantity
        /// or Price becomes 0. Quotes in text are doubled, and UpdatedOn uses style 120 or an empty
        /// literal. Each insert is skipped if its WholeSaleId already exists.
        /// </summary>
        private const string SelectQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM WholeSales WHERE WholeSaleId = ' + CAST(WholeSaleId AS VARCHAR) + ')' + CHAR(10)
                + '    INSERT INTO WholeSales (WholeSaleId, ProductId, Description, Quantity, Price, Active, UpdatedBy, UpdatedOn, Code, UniversalId, Online) VALUES ('
                + CAST(WholeSaleId AS VARCHAR) + ', '
                + CAST(ISNULL(ProductId, 0) AS VARCHAR) + ', '''
                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '
                + CAST(ISNULL(Quantity, 0) AS VARCHAR(50)) + ', '
                + CAST(ISNULL(Price, 0) AS VARCHAR(50)) + ', '
                + CAST(CAST(ISNULL(Active, 0) AS INT) AS VARCHAR) + ', '''
                + REPLACE(ISNULL(UpdatedBy, ''), '''', '''''') + ''', '''
                + ISNULL(CONVERT(VARCHAR, UpdatedOn, 120), '') + ''', '''
                + REPLACE(ISNULL(Code, ''), '''', '''''') + ''', '''
                + UniversalId + ''', '
                + CAST(CAST(ISNULL(Online, 0) AS INT) AS VARCHAR) + ');'
              FROM WholeSales";
        public static DataMigrationScript Generate(GenericRepository repo)
        {
            List<string> statements = repo.GetList<string>(SelectQuery);
            // Returning early avoids emitting IDENTITY_INSERT with nothing between the ON and OFF.
            if (statements.Count == 0)
            {
                return DataMigrationScript.Create(DataMigrationType.Wholesale, string.Empty);
            }
            string content = "SET IDENTITY_INSERT WholeSales ON;\n" + string.Join("\n", statements) + "\nSET IDENTITY_INSERT WholeSales OFF;";
            return DataMigrationScript.Create(DataMigrationType.Wholesale, content);
        }
    }
}
