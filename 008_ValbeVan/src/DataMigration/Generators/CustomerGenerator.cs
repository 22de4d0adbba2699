/*
 * Emits one insert per customer, guarded by CustomerId, and returns them as a Customer migration
 * script without IDENTITY_INSERT.
 */
using ValbeVan.Data;
using ValbeVan.Common.DataMigration;

namespace ValbeVan.DataMigration.Generators
{
    public static class CustomerGenerator
    {
        /// <summary>
        /// CustomerId is written as a quoted string of up to 36 characters. A null CreatedOn or
        /// Birthday becomes an empty quoted literal, while a null PriceProfileId becomes an
        /// unquoted NULL. Active and ExemptTax are written as 0 or 1.
        /// </summary>
        private const string SelectQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM Customers WHERE CustomerId = ''' + CAST(CustomerId AS VARCHAR(36)) + ''')' + CHAR(10)
                + '    INSERT INTO Customers (CustomerId, Active, Code, CreditLimit, DaysLimit, CreatedOn, Birthday, ExemptTax, PriceProfileId) VALUES ('''
                + CAST(CustomerId AS VARCHAR(36)) + ''', '
                + CAST(CAST(ISNULL(Active, 0) AS INT) AS VARCHAR) + ', '''
                + REPLACE(ISNULL(Code, ''), '''', '''''') + ''', '
                + CAST(ISNULL(CreditLimit, 0) AS VARCHAR(50)) + ', '
                + CAST(ISNULL(DaysLimit, 0) AS VARCHAR) + ', '''
                + ISNULL(CONVERT(VARCHAR, CreatedOn, 120), '') + ''', '''
                + ISNULL(CONVERT(VARCHAR, Birthday, 120), '') + ''', '
                + CAST(CAST(ISNULL(ExemptTax, 0) AS INT) AS VARCHAR) + ', '
                + ISNULL(CAST(PriceProfileId AS VARCHAR), 'NULL') + ');'
              FROM Customers";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            var lines = repo.GetList<string>(SelectQuery);
            var content = string.Join("\n", lines);
            return DataMigrationScript.Create(DataMigrationType.Customer, content);
        }
    }
}
