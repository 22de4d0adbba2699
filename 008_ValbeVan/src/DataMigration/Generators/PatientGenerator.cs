/*
 * Produces a patient migration script from one query that renders each Patients row as an IF NOT
 * EXISTS guarded insert keyed by PatientId, with the statements joined by newlines.
 */
using ValbeVan.Common.DataMigration;
using ValbeVan.Data;
using System.Linq;

namespace ValbeVan.DataMigration.Generators
{
    public static class PatientGenerator
    {
        /// <summary>
        /// PatientId is written as quoted text of up to 36 characters, both in the existence check
        /// and in the values list. Nullable lookup ids default to 0, while null text and date
        /// columns become empty quoted strings; dates use style 120. For example, a row with
        /// GenderId NULL and NOKName O'Hara yields ..., 0, ... 'O''Hara', ...
        /// </summary>
        private const string SelectQuery =
            "SELECT 'IF NOT EXISTS (SELECT 1 FROM Patients WHERE PatientId = ''' + CAST(PatientId AS VARCHAR(36)) + ''')' + CHAR(10)\r\n" +
            "                + '    INSERT INTO Patients (PatientId, BirthDate, GenderId, MaritalId, BloodGroupId, GenotypeId, Insurrance, NOKName, NOKPhone, NOKRelationship, CreatedOn, UpdatedOn) VALUES ('''\r\n" +
            "                + CAST(PatientId AS VARCHAR(36)) + ''', '''\r\n" +
            "                + ISNULL(CONVERT(VARCHAR, BirthDate, 120), '') + ''', '\r\n" +
            "                + CAST(ISNULL(GenderId, 0) AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(MaritalId, 0) AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(BloodGroupId, 0) AS VARCHAR) + ', '\r\n" +
            "                + CAST(ISNULL(GenotypeId, 0) AS VARCHAR) + ', '''\r\n" +
            "                + REPLACE(ISNULL(Insurrance, ''), '''', '''''') + ''', '''\r\n" +
            "                + REPLACE(ISNULL(NOKName, ''), '''', '''''') + ''', '''\r\n" +
            "                + REPLACE(ISNULL(NOKPhone, ''), '''', '''''') + ''', '''\r\n" +
            "                + REPLACE(ISNULL(NOKRelationship, ''), '''', '''''') + ''', '''\r\n" +
            "                + ISNULL(CONVERT(VARCHAR, CreatedOn, 120), '') + ''', '''\r\n" +
            "                + ISNULL(CONVERT(VARCHAR, UpdatedOn, 120), '') + ''');'\r\n" +
            "              FROM Patients";

        public static DataMigrationScript Generate(GenericRepository repo)
        {
            var sqlStatements = repo.GetList<string>(SelectQuery);

            // No IDENTITY_INSERT wrapper is added here, and an empty result gives an empty script.
            var sql = string.Join("\n", sqlStatements);

            return DataMigrationScript.Create(
                DataMigrationType.Patient,
                sql
            );
        }
    }
}
