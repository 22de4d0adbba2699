/*
 * Copies transactors with their original ids into a script. Generate wraps the guarded inserts in
 * IDENTITY_INSERT on and off, because each statement supplies TransactorId explicitly.
 */
namespace ValbeVan.DataMigration.Generators
{
    using System.Collections.Generic;
    using ValbeVan.Common.DataMigration;
    using ValbeVan.Data;
    public static class TransactorGenerator
    {
        /// <summary>
        /// Quotes in text fields are doubled and nulls become empty strings. Dates use CONVERT
        /// style 120, the yyyy-mm-dd hh:mi:ss form, or an empty literal when null. Each insert is
        /// skipped if its TransactorId already exists on the target.
        /// </summary>
        private const string SelectQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM Transactors WHERE TransactorId = ' + CAST(TransactorId AS VARCHAR) + ')' + CHAR(10)
                + '    INSERT INTO Transactors (TransactorId, FirstName, LastName, Address, MobileNo, EmailAddress, UpdatedBy, UpdatedOn, UniversalId, LastActivityDate, TaxNumber) VALUES ('
                + CAST(TransactorId AS VARCHAR) + ', '''
                + REPLACE(ISNULL(FirstName, ''), '''', '''''') + ''', '''
                + REPLACE(ISNULL(LastName, ''), '''', '''''') + ''', '''
                + REPLACE(ISNULL(Address, ''), '''', '''''') + ''', '''
                + REPLACE(ISNULL(MobileNo, ''), '''', '''''') + ''', '''
                + REPLACE(ISNULL(EmailAddress, ''), '''', '''''') + ''', '''
                + REPLACE(ISNULL(UpdatedBy, ''), '''', '''''') + ''', '''
                + ISNULL(CONVERT(VARCHAR, UpdatedOn, 120), '') + ''', '''
                + UniversalId + ''', '''
                + ISNULL(CONVERT(VARCHAR, LastActivityDate, 120), '') + ''', '''
                + REPLACE(ISNULL(TaxNumber, ''), '''', '''''') + ''');'
              FROM Transactors";
        public static DataMigrationScript Generate(GenericRepository repo)
        {
            List<string> statements = repo.GetList<string>(SelectQuery);
            // With no rows, the script is empty rather than a bare IDENTITY_INSERT ON/OFF pair.
            if (statements.Count == 0)
            {
                return DataMigrationScript.Create(DataMigrationType.Transactor, string.Empty);
            }
            string content = "SET IDENTITY_INSERT Transactors ON;\n" + string.Join("\n", statements) + "\nSET IDENTITY_INSERT Transactors OFF;";
            return DataMigrationScript.Create(DataMigrationType.Transactor, content);
        }
    }
}
