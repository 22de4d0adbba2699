/*
 * Turns net balances from vw_Ledgers for accounts 2 and 3 into a script of opening journals.
 * Generate fetches one block per transactor and account with a non-zero net, then at most one
 * offset block for the combined net, and joins them in that order. Each block writes a Journals
 * row keyed by UniqueReference and balancing Ledgers rows, and per-transactor blocks add a
 * Payments row. A block skips itself when its key already exists, so the script can be rerun.
 */
namespace ValbeVan.DataMigration.Generators
{
    using System.Collections.Generic;
    using ValbeVan.Common.DataMigration;
    using ValbeVan.Data;
    public static class TransactorBalanceGenerator
    {
        /// <summary>
        /// Runs against the repository's database when fetched, so the leading DECLARE and
        /// PointOfSales insert act there and are not emitted. Each result row is one block. Its
        /// variables carry a _T{TransactorId}_A{AccountId} suffix because all blocks share one
        /// batch, where a repeated DECLARE name fails. Example: credits 500 and debits 200 net 300,
        /// so the account is credited 300 and account 1 debited 300; a net of -300 swaps the sides.
        /// Account 2 picks TypeId 3 and an RE- receipt number; the other account picks 10 and PO-.
        /// </summary>
        private const string PerTransactorQuery = @"DECLARE @OutletId INT = (SELECT OutletId FROM AppConfig);

IF NOT EXISTS (SELECT 1 FROM PointOfSales WHERE PointOfSaleId = 1)
BEGIN
    SET IDENTITY_INSERT PointOfSales ON;
    INSERT INTO PointOfSales (PointOfSaleId, Description, UpdatedBy, UpdatedOn)
    VALUES (1, 'Default', 'admin', GETDATE());
    SET IDENTITY_INSERT PointOfSales OFF;
END;

SELECT
    'DECLARE @Abs_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ' DECIMAL(18,4) = ' + CAST(ABS(SUM(Credit - Debit)) AS VARCHAR(50)) + ';' + CHAR(10)
    + 'DECLARE @JId_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ' INT;' + CHAR(10)
    + 'DECLARE @Key_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ' VARCHAR(100) = ''' + TransactorUId + '-' + AccountUId + ''';' + CHAR(10)
    + 'IF NOT EXISTS (SELECT 1 FROM Journals WHERE UniqueReference = @Key_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ')' + CHAR(10)
    + 'BEGIN' + CHAR(10)
    + '    INSERT INTO Journals (TypeId, EnteredBy, Date, EnteredOn, ReceiptNo, PointOfSaleId, OutletId, TransactorId, StaffId, Remarks, UniqueReference)' + CHAR(10)
    + '    VALUES ('
    + CASE WHEN AccountId = 2 THEN '3' ELSE '10' END
    + ', ''admin'', GETDATE(), GETDATE(), '
    + CASE WHEN AccountId = 2 THEN '''RE-''' ELSE '''PO-''' END
    + ' + FORMAT(GETDATE(), ''yyyyMMdd'') + ''-' + CAST(TransactorId AS VARCHAR) + ''', 1, '
    + CAST(@OutletId AS VARCHAR) + ', dbo.GetLocalTransactorId(''' + TransactorUId + '''), 7, ''Migrated transactor balance from Startup system'', @Key_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ');' + CHAR(10)
    + '    SET @JId_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ' = SCOPE_IDENTITY();' + CHAR(10)
    + CASE WHEN SUM(Credit - Debit) > 0 THEN
        '    INSERT INTO Ledgers (JournalId, Credit, Debit, AccountId) VALUES (@JId_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ', @Abs_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ', 0, dbo.GetLocalAccountId(''' + AccountUId + '''));' + CHAR(10)
        + '    INSERT INTO Ledgers (JournalId, Credit, Debit, AccountId) VALUES (@JId_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ', 0, @Abs_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ', 1);' + CHAR(10)
    ELSE
        '    INSERT INTO Ledgers (JournalId, Credit, Debit, AccountId) VALUES (@JId_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ', 0, @Abs_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ', dbo.GetLocalAccountId(''' + AccountUId + '''));' + CHAR(10)
        + '    INSERT INTO Ledgers (JournalId, Credit, Debit, AccountId) VALUES (@JId_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ', @Abs_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ', 0, 1);' + CHAR(10)
    END
    + '    INSERT INTO Payments (JournalId, TypeId, Amount, Cash, [Date], Description) VALUES (@JId_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ', 0, @Abs_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ', @Abs_T' + CAST(TransactorId AS VARCHAR) + '_A' + CAST(AccountId AS VARCHAR) + ', GETDATE(), ''Migrated transactor balance from Startup system'');' + CHAR(10)
    + 'END;'
FROM vw_Ledgers
WHERE AccountId IN (2, 3)
GROUP BY AccountId, Account, NominalId, Nominal, AccountHeadId, AccountHead, TransactorId, Transactor, TransactorUId, AccountUId
HAVING SUM(Credit - Debit) <> 0
ORDER BY AccountHeadId, NominalId, AccountId, TransactorId";
        /// <summary>
        /// Aggregates all account 2 and 3 rows with no GROUP BY, so it yields one row, or none when
        /// HAVING finds a zero combined net; with at most one block, the variables need no suffix.
        /// The key is the OutletId plus -RECV_PAY_OFFSET, giving one offset per outlet. A positive
        /// net writes TypeId 5 with an IN- number, crediting account 0 and debiting account 1.
        /// Otherwise it writes TypeId 15 with EX-, crediting account 1 and debiting account 10;
        /// both cases use TransactorId 2 and StaffId 7.
        /// </summary>
        private const string CompensatingQuery = @"DECLARE @OutletId INT = (SELECT OutletId FROM AppConfig);

SELECT
    'DECLARE @OffsetAbs DECIMAL(18,4) = ' + CAST(ABS(SUM(Credit - Debit)) AS VARCHAR(50)) + ';' + CHAR(10)
    + 'DECLARE @OffsetKey VARCHAR(100) = ''' + CAST(@OutletId AS VARCHAR) + '-RECV_PAY_OFFSET'';' + CHAR(10)
    + 'DECLARE @OffsetJId INT;' + CHAR(10)
    + 'IF NOT EXISTS (SELECT 1 FROM Journals WHERE UniqueReference = @OffsetKey)' + CHAR(10)
    + 'BEGIN' + CHAR(10)
    + CASE
        WHEN SUM(Credit - Debit) > 0 THEN
            '    INSERT INTO Journals (TypeId, EnteredBy, Date, EnteredOn, ReceiptNo, PointOfSaleId, OutletId, TransactorId, StaffId, Remarks, UniqueReference)' + CHAR(10)
            + '    VALUES (5, ''admin'', GETDATE(), GETDATE(), ''IN-'' + FORMAT(GETDATE(), ''yyyyMMdd'') + ''-RECVPAY'', 1, ' + CAST(@OutletId AS VARCHAR) + ', 2, 7, ''Migrated transactor balance offset from Startup system'', @OffsetKey);' + CHAR(10)
            + '    SET @OffsetJId = SCOPE_IDENTITY();' + CHAR(10)
            + '    INSERT INTO Ledgers (JournalId, Credit, Debit, AccountId) VALUES (@OffsetJId, @OffsetAbs, 0, 0);' + CHAR(10)
            + '    INSERT INTO Ledgers (JournalId, Credit, Debit, AccountId) VALUES (@OffsetJId, 0, @OffsetAbs, 1);'
        ELSE
            '    INSERT INTO Journals (TypeId, EnteredBy, Date, EnteredOn, ReceiptNo, PointOfSaleId, OutletId, TransactorId, StaffId, Remarks, UniqueReference)' + CHAR(10)
            + '    VALUES (15, ''admin'', GETDATE(), GETDATE(), ''EX-'' + FORMAT(GETDATE(), ''yyyyMMdd'') + ''-RECVPAY'', 1, ' + CAST(@OutletId AS VARCHAR) + ', 2, 7, ''Migrated transactor balance offset from Startup system'', @OffsetKey);' + CHAR(10)
            + '    SET @OffsetJId = SCOPE_IDENTITY();' + CHAR(10)
            + '    INSERT INTO Ledgers (JournalId, Credit, Debit, AccountId) VALUES (@OffsetJId, @OffsetAbs, 0, 1);' + CHAR(10)
            + '    INSERT INTO Ledgers (JournalId, Credit, Debit, AccountId) VALUES (@OffsetJId, 0, @OffsetAbs, 10);'
    END + CHAR(10)
    + 'END;'
FROM vw_Ledgers
WHERE AccountId IN (2, 3)
HAVING SUM(Credit - Debit) <> 0";
        public static DataMigrationScript Generate(GenericRepository repo)
        {
            List<string> statements = new List<string>();
            // The journal key is TransactorUId-AccountUId, so a rerun skips balances already
            // migrated. FORMAT(GETDATE()) is emitted as text, so the receipt date is the day the
            // script runs. Payments records the absolute balance as both Amount and Cash.
            statements.AddRange(repo.GetList<string>(PerTransactorQuery));
            // Appended after the per-transactor blocks, so the offset journal is written last.
            statements.AddRange(repo.GetList<string>(CompensatingQuery));
            string content = string.Join("\n", statements);
            return DataMigrationScript.Create(DataMigrationType.TransactorBalance, content);
        }
    }
}
