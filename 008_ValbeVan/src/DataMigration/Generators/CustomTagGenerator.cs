/*
 * Emits guarded inserts for custom tags, their items, product-tag links and transactor-tag links,
 * and joins them in that order into one CustomTag migration script.
 */
using ValbeVan.Data;
using ValbeVan.Common.DataMigration;

namespace ValbeVan.DataMigration.Generators
{
    public static class CustomTagGenerator
    {
        /// <summary>
        /// A null TypeId becomes 0, and Multi is cast to INT so it is written as 0 or 1.
        /// </summary>
        private const string TagsQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM CustomTags WHERE Id = ' + CAST(Id AS VARCHAR) + ')' + CHAR(10)
                + '    INSERT INTO CustomTags (Id, TypeId, Description, Multi, UniversalId) VALUES ('
                + CAST(Id AS VARCHAR) + ', '
                + CAST(ISNULL(TypeId, 0) AS VARCHAR) + ', '''
                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '
                + CAST(CAST(ISNULL(Multi, 0) AS INT) AS VARCHAR) + ', '''
                + UniversalId + ''');'
              FROM CustomTags";

        private const string ItemsQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM CustomTagItems WHERE Id = ' + CAST(Id AS VARCHAR) + ')' + CHAR(10)
                + '    INSERT INTO CustomTagItems (Id, TagId, Description, UniversalId) VALUES ('
                + CAST(Id AS VARCHAR) + ', '
                + CAST(ISNULL(TagId, 0) AS VARCHAR) + ', '''
                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '''
                + UniversalId + ''');'
              FROM CustomTagItems";

        /// <summary>
        /// Link rows have no Id of their own. Each is checked by its ProductId and TagItemId pair,
        /// so a pair already present is not inserted twice.
        /// </summary>
        private const string ProductTagsQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM ProductTags WHERE ProductId = ' + CAST(ProductId AS VARCHAR) + ' AND TagItemId = ' + CAST(TagItemId AS VARCHAR) + ')' + CHAR(10)
                + '    INSERT INTO ProductTags (ProductId, TagItemId) VALUES (' + CAST(ProductId AS VARCHAR) + ', ' + CAST(TagItemId AS VARCHAR) + ');'
              FROM ProductTags";

        private const string TransactorTagsQuery = @"SELECT 'IF NOT EXISTS (SELECT 1 FROM TransactorTags WHERE TransactorId = ' + CAST(TransactorId AS VARCHAR) + ' AND TagItemId = ' + CAST(TagItemId AS VARCHAR) + ')' + CHAR(10)
                + '    INSERT INTO TransactorTags (TransactorId, TagItemId) VALUES (' + CAST(TransactorId AS VARCHAR) + ', ' + CAST(TagItemId AS VARCHAR) + ');'
              FROM TransactorTags";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            var tags = repo.GetList<string>(TagsQuery);
            var items = repo.GetList<string>(ItemsQuery);
            var prodTags = repo.GetList<string>(ProductTagsQuery);
            var transTags = repo.GetList<string>(TransactorTagsQuery);
            // Sections are added in dependency order: tags, then the items that reference them,
            // then the links that reference items. Empty sections are left out.
            var all = new System.Collections.Generic.List<string>();
            if (tags.Count > 0)
                all.Add("SET IDENTITY_INSERT CustomTags ON;\n" + string.Join("\n", tags) + "\nSET IDENTITY_INSERT CustomTags OFF;");
            if (items.Count > 0)
                all.Add("SET IDENTITY_INSERT CustomTagItems ON;\n" + string.Join("\n", items) + "\nSET IDENTITY_INSERT CustomTagItems OFF;");
            // The link inserts give no identity value, so they are added without IDENTITY_INSERT
            // toggles.
            if (prodTags.Count > 0)
                all.Add(string.Join("\n", prodTags));
            if (transTags.Count > 0)
                all.Add(string.Join("\n", transTags));
            return DataMigrationScript.Create(DataMigrationType.CustomTag, string.Join("\n", all));
        }
    }
}
