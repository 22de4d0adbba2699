/*
 * Emits one guarded insert per brand that keeps the source Id, UniversalId and audit fields, and
 * wraps them as a Brand migration script.
 */
using ValbeVan.Data;
using ValbeVan.Common.DataMigration;

namespace ValbeVan.DataMigration.Generators
{
    public static class BrandGenerator
    {
        /// <summary>
        /// A null ManufacturerId or CategoryId is written as 0, and quotes in text fields are
        /// doubled. UpdatedOn uses style 120, yyyy-mm-dd hh:mi:ss.
        /// </summary>
        private const string SelectQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM Brands WHERE Id = ' + CAST(Id AS VARCHAR) + ')' + CHAR(10)
                + '    INSERT INTO Brands (Id, Code, Description, ManufacturerId, CategoryId, UniversalId, UpdatedBy, UpdatedOn) VALUES ('
                + CAST(Id AS VARCHAR) + ', '''
                + REPLACE(ISNULL(Code, ''), '''', '''''') + ''', '''
                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '
                + CAST(ISNULL(ManufacturerId, 0) AS VARCHAR) + ', '
                + CAST(ISNULL(CategoryId, 0) AS VARCHAR) + ', '''
                + UniversalId + ''', '''
                + REPLACE(ISNULL(UpdatedBy, ''), '''', '''''') + ''', '''
                + CONVERT(VARCHAR, UpdatedOn, 120) + ''');'
              FROM Brands";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            var lines = repo.GetList<string>(SelectQuery);
            // With no brands, the script is left empty instead of holding only the IDENTITY_INSERT
            // toggles.
            if (lines.Count == 0)
                return DataMigrationScript.Create(DataMigrationType.Brand, string.Empty);

            // The inserts supply explicit Id values, so IDENTITY_INSERT must be on for Brands
            // around them and turned off afterwards.
            var content = "SET IDENTITY_INSERT Brands ON;\n" + string.Join("\n", lines) + "\nSET IDENTITY_INSERT Brands OFF;";
            return DataMigrationScript.Create(DataMigrationType.Brand, content);
        }
    }
}
