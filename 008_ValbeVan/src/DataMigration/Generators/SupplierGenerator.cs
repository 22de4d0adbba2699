/*
 * Produces a script copying suppliers and their product links. Supplier statements are added
 * before SupplierProducts statements, so each link follows the supplier rows when the script runs
 * in order.
 */
namespace ValbeVan.DataMigration.Generators
{
    using System.Collections.Generic;
    using ValbeVan.Common.DataMigration;
    using ValbeVan.Data;
    public static class SupplierGenerator
    {
        /// <summary>
        /// SupplierId is emitted as quoted text up to 36 characters and guards each insert, so a
        /// rerun skips rows already present. Quotes in Rep are doubled and a null Rep becomes an
        /// empty string.
        /// </summary>
        private const string SuppliersQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM Suppliers WHERE SupplierId = ''' + CAST(SupplierId AS VARCHAR(36)) + ''')' + CHAR(10)
                + '    INSERT INTO Suppliers (SupplierId, Rep) VALUES ('''
                + CAST(SupplierId AS VARCHAR(36)) + ''', '''
                + REPLACE(ISNULL(Rep, ''), '''', '''''') + ''');'
              FROM Suppliers";
        private const string SupplierProductsQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM SupplierProducts WHERE SupplierId = ''' + CAST(SupplierId AS VARCHAR(36)) + ''' AND ProductId = ' + CAST(ProductId AS VARCHAR) + ')' + CHAR(10)
                + '    INSERT INTO SupplierProducts (SupplierId, ProductId) VALUES ('''
                + CAST(SupplierId AS VARCHAR(36)) + ''', '
                + CAST(ProductId AS VARCHAR) + ');'
              FROM SupplierProducts";
        public static DataMigrationScript Generate(GenericRepository repo)
        {
            List<string> statements = new List<string>();
            statements.AddRange(repo.GetList<string>(SuppliersQuery));
            statements.AddRange(repo.GetList<string>(SupplierProductsQuery));
            string content = string.Join("\n", statements);
            return DataMigrationScript.Create(DataMigrationType.Supplier, content);
        }
    }
}
