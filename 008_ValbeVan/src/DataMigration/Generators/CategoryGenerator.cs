/*
 * Produces guarded inserts for departments and then categories, keeping their source Ids and
 * UniversalIds, and joins both sections into one Category migration script.
 */
using System.Collections.Generic;
using ValbeVan.Data;
using ValbeVan.Common.DataMigration;

namespace ValbeVan.DataMigration.Generators
{
    public static class CategoryGenerator
    {
        /// <summary>
        /// Taxable is cast to INT so it is written as 0 or 1. A null Margin is written as 0.
        /// </summary>
        private const string DepartmentsQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM Departments WHERE DepartmentId = ' + CAST(DepartmentId AS VARCHAR) + ')' + CHAR(10)
                + '    INSERT INTO Departments (DepartmentId, Description, Taxable, Margin, UniversalId) VALUES ('
                + CAST(DepartmentId AS VARCHAR) + ', '''
                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '
                + CAST(CAST(ISNULL(Taxable, 0) AS INT) AS VARCHAR) + ', '
                + CAST(ISNULL(Margin, 0) AS VARCHAR(50)) + ', '''
                + UniversalId + ''');'
              FROM Departments";

        /// <summary>
        /// A category with a null DepartmentId is written with DepartmentId 0.
        /// </summary>
        private const string CategoriesQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM Categories WHERE CategoryId = ' + CAST(CategoryId AS VARCHAR) + ')' + CHAR(10)
                + '    INSERT INTO Categories (CategoryId, Description, DepartmentId, Margin, UniversalId) VALUES ('
                + CAST(CategoryId AS VARCHAR) + ', '''
                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '
                + CAST(ISNULL(DepartmentId, 0) AS VARCHAR) + ', '
                + CAST(ISNULL(Margin, 0) AS VARCHAR(50)) + ', '''
                + UniversalId + ''');'
              FROM Categories";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            var depts = repo.GetList<string>(DepartmentsQuery);
            var cats = repo.GetList<string>(CategoriesQuery);
            var all = new List<string>();
            // A section is added only when its table has rows. SQL Server allows IDENTITY_INSERT
            // on only one table at a time per session, so each section turns it off before the
            // next turns it on.
            if (depts.Count > 0)
                all.Add("SET IDENTITY_INSERT Departments ON;\n" + string.Join("\n", depts) + "\nSET IDENTITY_INSERT Departments OFF;");
            if (cats.Count > 0)
                all.Add("SET IDENTITY_INSERT Categories ON;\n" + string.Join("\n", cats) + "\nSET IDENTITY_INSERT Categories OFF;");
            // Departments come first, so the DepartmentId each category refers to has already been
            // inserted. If both tables are empty, the content is an empty string.
            return DataMigrationScript.Create(DataMigrationType.Category, string.Join("\n", all));
        }
    }
}
