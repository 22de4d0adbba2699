/*
 * Migrates price profiles and their per-product prices as one script. Profiles are fetched and
 * wrapped in IDENTITY_INSERT, product links follow without a wrapper, and each part is added only
 * when its query returns rows. Every statement is guarded by IF NOT EXISTS, so rerunning the
 * script skips rows already present.
 */
using ValbeVan.Common.DataMigration;
using ValbeVan.Data;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.DataMigration.Generators
{
    public static class PriceProfileGenerator
    {
        /// <summary>
        /// IsManual is cast through INT so it prints as 0 or 1, with NULL treated as 0. Rate and
        /// Pricing use VARCHAR(50), and their nulls become 0.
        /// </summary>
        private const string ProfilesQuery =
            "SELECT 'IF NOT EXISTS (SELECT 1 FROM PriceProfiles WHERE ProfileId = ' + CAST(ProfileId AS VARCHAR) + ')' + CHAR(10)\r\n" +
            "                + '    INSERT INTO PriceProfiles (ProfileId, Description, ModeId, CorrespondingId, Rate, UpdatedOn, UpdatedBy, Pricing, UniversalId, IsManual) VALUES ('\r\n" +
            "                + CAST(ProfileId AS VARCHAR) + ', '''\r\n" +
            "                + REPLACE(ISNULL(Description, ''), '''', '''''') + ''', '\r\n" +
            "                + CAST(ISNULL(ModeId, 0) AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(CorrespondingId, 0) AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(Rate, 0) AS VARCHAR(50)) + ', '''\r\n" +
            "                + ISNULL(CONVERT(VARCHAR, UpdatedOn, 120), '') + ''', '''\r\n" +
            "                + REPLACE(ISNULL(UpdatedBy, ''), '''', '''''') + ''', '\r\n" +
            "                + CAST(ISNULL(Pricing, 0) AS VARCHAR(50)) + ', '''\r\n" +
            "                + UniversalId + ''', '\r\n" +
            "                + CAST(CAST(ISNULL(IsManual, 0) AS INT) AS VARCHAR) + ');'\r\n" +
            "              FROM PriceProfiles";

        /// <summary>
        /// Link rows are keyed by the ProfileId and ProductId pair, so the existence check tests
        /// both; a link from profile 3 to product 40 emits WHERE ProfileId = 3 AND ProductId = 40.
        /// </summary>
        private const string ProfileProductsQuery =
            "SELECT 'IF NOT EXISTS (SELECT 1 FROM PriceProfileProducts WHERE ProfileId = ' + CAST(ProfileId AS VARCHAR) + ' AND ProductId = ' + CAST(ProductId AS VARCHAR) + ')' + CHAR(10)\r\n" +
            "                + '    INSERT INTO PriceProfileProducts (ProfileId, ProductId, PreferredPrice, UpdatedBy, UpdatedOn) VALUES ('\r\n" +
            "                + CAST(ProfileId AS VARCHAR) + ', '\r\n" +
            "                + CAST(ProductId AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(PreferredPrice, 0) AS VARCHAR(50)) + ', '''\r\n" +
            "                + REPLACE(ISNULL(UpdatedBy, ''), '''', '''''') + ''', '''\r\n" +
            "                + ISNULL(CONVERT(VARCHAR, UpdatedOn, 120), '') + ''');'\r\n" +
            "              FROM PriceProfileProducts";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            var profileStatements = repo.GetList<string>(ProfilesQuery);
            var profileProductStatements = repo.GetList<string>(ProfileProductsQuery);

            var combined = new List<string>();

            // IDENTITY_INSERT is switched off again inside the profile block, before the links
            // start, because SQL Server lets only one table per session have it on.
            if (profileStatements.Count > 0)
            {
                combined.Add(
                    "SET IDENTITY_INSERT PriceProfiles ON;\n"
                    + string.Join("\n", profileStatements)
                    + "\nSET IDENTITY_INSERT PriceProfiles OFF;"
                );
            }

            // Links are appended after profiles, so in the combined text the profiles are inserted
            // before any link that names them.
            if (profileProductStatements.Count > 0)
            {
                combined.Add(string.Join("\n", profileProductStatements));
            }

            // If both lists are empty, combined is empty and the script SQL is an empty string.
            var sql = string.Join("\n", combined);

            return DataMigrationScript.Create(DataMigrationType.PriceProfile, sql);
        }
    }
}
