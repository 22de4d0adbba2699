/*
 * Turns each account's net balance in the source ledger into an opening-balance journal for the
 * target. The query groups vw_Ledgers rows with NominalId 2, excluding accounts 2 and 3, by
 * account. It keeps only accounts whose Debit minus Credit sum is not zero and emits one T-SQL
 * block for each. Generate joins the blocks into a CashAccount migration script. Each block is
 * guarded by a journal whose UniqueReference equals the account's AccountUId, so accounts already
 * migrated are skipped on a rerun.
 */
using ValbeVan.Data;
using ValbeVan.Common.DataMigration;

namespace ValbeVan.DataMigration.Generators
{
    public static class CashAccountGenerator
    {
        private const string SelectQuery = @"DECLARE @OutletId INT = (SELECT OutletId FROM AppConfig);

-- Ensure a default PointOfSale exists with Id = 1
IF NOT EXISTS (SELECT 1 FROM PointOfSales WHERE PointOfSaleId = 1)
BEGIN
    SET IDENTITY_INSERT PointOfSales ON;
    INSERT INTO PointOfSales (PointOfSaleId, Description, UpdatedBy, UpdatedOn)
    VALUES (1, 'Default', 'admin', GETDATE());
    SET IDENTITY_INSERT PointOfSales OFF;
END;

SELECT
    'DECLARE @Key_' + CAST(AccountId AS VARCHAR) + ' VARCHAR(100) = ''' + AccountUId + ''';' + CHAR(10)
    + 'IF NOT EXISTS (SELECT 1 FROM Journals WHERE UniqueReference = @Key_' + CAST(AccountId AS VARCHAR) + ') AND (' + CAST(SUM(Debit - Credit) AS VARCHAR(50)) + ' <> 0)' + CHAR(10)
    + 'BEGIN' + CHAR(10)
    + '    DECLARE @Balance' + CAST(AccountId AS VARCHAR) + ' DECIMAL(18,4) = ' + CAST(ABS(SUM(Debit - Credit)) AS VARCHAR(50)) + ';' + CHAR(10)
    + '    DECLARE @JournalId' + CAST(AccountId AS VARCHAR) + ' INT;' + CHAR(10)
    +
    CASE
        WHEN SUM(Debit - Credit) > 0 THEN
            '    INSERT INTO Journals (TypeId, EnteredBy, Date, EnteredOn, ReceiptNo, PointOfSaleId, OutletId, TransactorId, StaffId, Remarks, UniqueReference)' + CHAR(10)
            + '    VALUES (5, ''admin'', GETDATE(), GETDATE(), ''IN-'' + FORMAT(GETDATE(), ''yyyyMMdd'') + ''-' + CAST(AccountId AS VARCHAR) + ''', 1, ' + CAST(@OutletId AS VARCHAR) + ', 2, 7, ''Migrated cash balance from Startup system'', @Key_' + CAST(AccountId AS VARCHAR) + ');' + CHAR(10)
            + '    SET @JournalId' + CAST(AccountId AS VARCHAR) + ' = SCOPE_IDENTITY();' + CHAR(10)
            + '    INSERT INTO Ledgers (JournalId, Credit, Debit, AccountId) VALUES (@JournalId' + CAST(AccountId AS VARCHAR) + ', @Balance' + CAST(AccountId AS VARCHAR) + ', 0, 0);' + CHAR(10)
            + '    INSERT INTO Ledgers (JournalId, Credit, Debit, AccountId) VALUES (@JournalId' + CAST(AccountId AS VARCHAR) + ', 0, @Balance' + CAST(AccountId AS VARCHAR) + ', dbo.GetLocalAccountId(''' + AccountUId + '''));'
        ELSE
            '    INSERT INTO Journals (TypeId, EnteredBy, Date, EnteredOn, ReceiptNo, PointOfSaleId, OutletId, TransactorId, StaffId, Remarks, UniqueReference)' + CHAR(10)
            + '    VALUES (15, ''admin'', GETDATE(), GETDATE(), ''EX-'' + FORMAT(GETDATE(), ''yyyyMMdd'') + ''-' + CAST(AccountId AS VARCHAR) + ''', 1, ' + CAST(@OutletId AS VARCHAR) + ', 2, 7, ''Migrated cash balance from Startup system'', @Key_' + CAST(AccountId AS VARCHAR) + ');' + CHAR(10)
            + '    SET @JournalId' + CAST(AccountId AS VARCHAR) + ' = SCOPE_IDENTITY();' + CHAR(10)
            + '    INSERT INTO Ledgers (JournalId, Credit, Debit, AccountId) VALUES (@JournalId' + CAST(AccountId AS VARCHAR) + ', @Balance' + CAST(AccountId AS VARCHAR) + ', 0, dbo.GetLocalAccountId(''' + AccountUId + '''));' + CHAR(10)
            + '    INSERT INTO Ledgers (JournalId, Credit, Debit, AccountId) VALUES (@JournalId' + CAST(AccountId AS VARCHAR) + ', 0, @Balance' + CAST(AccountId AS VARCHAR) + ', 10);'
    END + CHAR(10)
    + 'END;'
FROM vw_Ledgers
WHERE AccountId NOT IN (2, 3)
  AND NominalId = 2
GROUP BY AccountId, Account, NominalId, Nominal, AccountHeadId, AccountHead, AccountUId
HAVING SUM(Debit - Credit) <> 0
ORDER BY AccountHeadId, NominalId, AccountId";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            // Each row of the result is one guarded block. Variable names carry the AccountId, so
            // all blocks can run in one batch.
            var lines = repo.GetList<string>(SelectQuery);
            // If no account has a non-zero balance, the content is empty.
            var content = string.Join("\n", lines);
            return DataMigrationScript.Create(DataMigrationType.CashAccount, content);
        }
    }
}
