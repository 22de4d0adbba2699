/*
 * Builds a T-SQL script that recreates each asset still being depreciated as a journal, two ledger
 * lines, an asset row, an amortization header and a day-by-day amortization schedule. The query
 * runs against the source database. It first adds a default point of sale with id 1 there if none
 * exists, reads OutletId from AppConfig, then returns one generated block per vw_Assets row with
 * Pending above zero, ordered by Id. Generate joins the blocks into an AssetRegister migration
 * script. Each block checks Journals for its ReceiptNo with TypeId 24 first, so running the script
 * again skips assets already present.
 */
using ValbeVan.Data;
using ValbeVan.Common.DataMigration;

namespace ValbeVan.DataMigration.Generators
{
    public static class AssetRegisterGenerator
    {
        private const string SelectQuery = @"DECLARE @OutletId INT = (SELECT OutletId FROM AppConfig);

IF NOT EXISTS (SELECT 1 FROM PointOfSales WHERE PointOfSaleId = 1)
BEGIN
    SET IDENTITY_INSERT PointOfSales ON;
    INSERT INTO PointOfSales (PointOfSaleId, Description, UpdatedBy, UpdatedOn)
    VALUES (1, 'Default', 'admin', GETDATE());
    SET IDENTITY_INSERT PointOfSales OFF;
END;

SELECT
    'IF NOT EXISTS (SELECT 1 FROM Journals WHERE ReceiptNo = ''' + REPLACE(ISNULL(NULLIF(TagNo, ''), 'A' + CAST(Id AS VARCHAR)), '''', '''''') + ''' AND TypeId = 24)' + CHAR(10)
    + 'BEGIN' + CHAR(10)
    + '    DECLARE @JId_A' + CAST(Id AS VARCHAR) + ' INT;' + CHAR(10)
    + '    DECLARE @AmId_A' + CAST(Id AS VARCHAR) + ' INT;' + CHAR(10)
    + '    DECLARE @BaseDate_A' + CAST(Id AS VARCHAR) + ' DATE = CAST(GETDATE() AS DATE);' + CHAR(10)
    + '    DECLARE @Amt_A' + CAST(Id AS VARCHAR) + ' DECIMAL(18,4) = ' + CAST(CAST(CurrentValue - ScrapValue AS DECIMAL(18,4)) AS VARCHAR(50)) + ';' + CHAR(10)
    + '    DECLARE @SAmt_A' + CAST(Id AS VARCHAR) + ' DECIMAL(18,4) = ' + CAST(CAST(CurrentValue - ScrapValue AS DECIMAL(18,4)) / NULLIF(Pending, 0) AS VARCHAR(50)) + ';' + CHAR(10)
    + '    DECLARE @Day_A' + CAST(Id AS VARCHAR) + ' INT = 0;' + CHAR(10)
    + '    INSERT INTO Journals (TypeId, StaffId, ReceiptNo, EnteredBy, EnteredOn, Date, TransactorId, PointOfSaleId, OutletId, Remarks)' + CHAR(10)
    + '    VALUES (24, ' + CASE WHEN StaffUId IS NOT NULL THEN 'dbo.GetLocalTransactorId(''' + StaffUId + ''')' ELSE '7' END + ', ''' + REPLACE(ISNULL(NULLIF(TagNo, ''), 'A' + CAST(Id AS VARCHAR)), '''', '''''') + ''', ''' + REPLACE(ISNULL(EnteredBy, 'admin'), '''', '''''') + ''', GETDATE(), GETDATE(), ' + CASE WHEN TransactorUId IS NOT NULL THEN 'dbo.GetLocalTransactorId(''' + TransactorUId + ''')' ELSE '2' END + ', 1, ' + CAST(ISNULL(StoreId, @OutletId) AS VARCHAR) + ', ''' + REPLACE(ISNULL(Remarks, ''), '''', '''''') + ''');' + CHAR(10)
    + '    SET @JId_A' + CAST(Id AS VARCHAR) + ' = SCOPE_IDENTITY();' + CHAR(10)
    + '    INSERT INTO Ledgers (JournalId, AccountId, Credit, Debit) VALUES (@JId_A' + CAST(Id AS VARCHAR) + ', 0, ' + CAST(CurrentValue AS VARCHAR(50)) + ', 0);' + CHAR(10)
    + '    INSERT INTO Ledgers (JournalId, AccountId, Credit, Debit) VALUES (@JId_A' + CAST(Id AS VARCHAR) + ', ' + CAST(CreditId AS VARCHAR) + ', 0, ' + CAST(CurrentValue AS VARCHAR(50)) + ');' + CHAR(10)
    + '    INSERT INTO Assets (Id, Description, ScrapValue, PurchaseDate, StartDate, CategoryId, Existing)' + CHAR(10)
    + '    VALUES (@JId_A' + CAST(Id AS VARCHAR) + ', ''' + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', ' + CAST(ScrapValue AS VARCHAR(50)) + ', ''' + CONVERT(VARCHAR, ISNULL(PurchaseDate, GETDATE()), 120) + ''', @BaseDate_A' + CAST(Id AS VARCHAR) + ', ' + CAST(CategoryId AS VARCHAR) + ', 1);' + CHAR(10)
    + '    INSERT INTO Amortizations (Id, CreditId, DebitId, ItemId, Approved)' + CHAR(10)
    + '    VALUES (@JId_A' + CAST(Id AS VARCHAR) + ', ' + CAST(CreditId AS VARCHAR) + ', ' + CAST(DebitId AS VARCHAR) + ', 0, 1);' + CHAR(10)
    + '    SET @AmId_A' + CAST(Id AS VARCHAR) + ' = @JId_A' + CAST(Id AS VARCHAR) + ';' + CHAR(10)
    + '    WHILE @Day_A' + CAST(Id AS VARCHAR) + ' < ' + CAST(Pending AS VARCHAR) + CHAR(10)
    + '    BEGIN' + CHAR(10)
    + '        INSERT INTO AmortizationSchedules (AmortizationId, Amount, [Date])' + CHAR(10)
    + '        VALUES (@AmId_A' + CAST(Id AS VARCHAR) + ',' + CHAR(10)
    + '            CASE WHEN @Amt_A' + CAST(Id AS VARCHAR) + ' > @SAmt_A' + CAST(Id AS VARCHAR) + ' THEN @SAmt_A' + CAST(Id AS VARCHAR) + ' ELSE @Amt_A' + CAST(Id AS VARCHAR) + ' END,' + CHAR(10)
    + '            DATEADD(DAY, @Day_A' + CAST(Id AS VARCHAR) + ', @BaseDate_A' + CAST(Id AS VARCHAR) + '));' + CHAR(10)
    + '        SET @Amt_A' + CAST(Id AS VARCHAR) + ' = @Amt_A' + CAST(Id AS VARCHAR) + ' - @SAmt_A' + CAST(Id AS VARCHAR) + ';' + CHAR(10)
    + '        SET @Day_A' + CAST(Id AS VARCHAR) + ' = @Day_A' + CAST(Id AS VARCHAR) + ' + 1;' + CHAR(10)
    + '    END' + CHAR(10)
    + 'END;'
FROM vw_Assets
WHERE Pending > 0
ORDER BY Id";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            // Each returned string is one complete guarded block for a single asset.
            var lines = repo.GetList<string>(SelectQuery);
            // With no pending assets the content is an empty string.
            var content = string.Join("\n", lines);
            return DataMigrationScript.Create(DataMigrationType.AssetRegister, content);
        }
    }
}
