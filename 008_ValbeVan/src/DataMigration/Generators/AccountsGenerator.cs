/*
 * Reads the Accounts, AccountItems and AssetCategories tables through queries that build one T-SQL
 * statement per row, then joins those statements into a single script tagged as an Accounts
 * migration. Each generated statement inserts its row only when no row with that key exists, so
 * running the script again leaves existing rows alone. The tables are handled in a fixed order,
 * and each table's block is wrapped in IDENTITY_INSERT ON and OFF so the explicit key values can
 * be written.
 */
using ValbeVan.Common.DataMigration;
using ValbeVan.Data;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.DataMigration.Generators
{
    public static class AccountsGenerator
    {
        /// <summary>
        /// REPLACE doubles single quotes inside Description, so O'Brien is written as 'O''Brien'
        /// and the literal stays valid. ISNULL turns a null Description into an empty string and
        /// null NominalId or TypeId into 0.
        /// </summary>
        private const string AccountsQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM Accounts WHERE AccountId = ' + CAST(AccountId AS VARCHAR) + ')' + CHAR(10)
                + '    INSERT INTO Accounts (AccountId, Description, NominalId, UniversalId, TypeId) VALUES ('
                + CAST(AccountId AS VARCHAR) + ', '''
                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '
                + CAST(ISNULL(NominalId, 0) AS VARCHAR) + ', '''
                + UniversalId + ''', '
                + CAST(ISNULL(TypeId, 0) AS VARCHAR) + ');'
              FROM Accounts";

        private const string AccountItemsQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM AccountItems WHERE ItemId = ' + CAST(ItemId AS VARCHAR) + ')' + CHAR(10)
                + '    INSERT INTO AccountItems (ItemId, Description, TypeId, UniversalId) VALUES ('
                + CAST(ItemId AS VARCHAR) + ', '''
                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '
                + CAST(ISNULL(TypeId, 0) AS VARCHAR) + ', '''
                + UniversalId + ''');'
              FROM AccountItems";

        private const string AssetCategoriesQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM AssetCategories WHERE Id = ' + CAST(Id AS VARCHAR) + ')' + CHAR(10)
                + '    INSERT INTO AssetCategories (Id, Description) VALUES ('
                + CAST(Id AS VARCHAR) + ', '''
                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''');'
              FROM AssetCategories";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            // Each query returns one ready-made statement string per source row.
            var accounts = repo.GetList<string>(AccountsQuery);
            var accountItems = repo.GetList<string>(AccountItemsQuery);
            var assetCategories = repo.GetList<string>(AssetCategoriesQuery);

            var sections = new List<string>();

            // An empty table adds no section, so no IDENTITY_INSERT switch is emitted for it. If
            // all three tables are empty, the combined script is an empty string.
            if (accounts.Count > 0)
            {
                // SQL Server allows IDENTITY_INSERT to be ON for only one table per session, so
                // each block turns it off before the next block turns it on.
                sections.Add("SET IDENTITY_INSERT Accounts ON;\n" + string.Join("\n", accounts) + "\nSET IDENTITY_INSERT Accounts OFF;");
            }
            if (accountItems.Count > 0)
            {
                sections.Add("SET IDENTITY_INSERT AccountItems ON;\n" + string.Join("\n", accountItems) + "\nSET IDENTITY_INSERT AccountItems OFF;");
            }
            if (assetCategories.Count > 0)
            {
                sections.Add("SET IDENTITY_INSERT AssetCategories ON;\n" + string.Join("\n", assetCategories) + "\nSET IDENTITY_INSERT AssetCategories OFF;");
            }

            var combinedScript = string.Join("\n", sections);
            return DataMigrationScript.Create(DataMigrationType.Accounts, combinedScript);
        }
    }
}
