/*
 * Holds one generated SQL data migration and renders it as a file name, a comment header and a
 * script body. Instances come only from Create, which stamps a fresh GUID and the current UTC
 * time. All setters are private, so a script does not change once made.
 */
using System;
using System.IO;
using System.Linq;
using ValbeVan.Common.Enums;

namespace ValbeVan.Common.DataMigration
{
    public class DataMigrationScript
    {
        private DataMigrationScript() { }

        public string Id { get; private set; }
        
        public DataMigrationType Type { get; private set; }

        public string Label { get; private set; }

        /// <summary>
        /// Read through Type, so a null Type fails here and in every method below.
        /// </summary>
        public MigrationGroup Group => Type.Group;

        public DateTime DateGenerated { get; private set; }

        public string SqlScript { get; private set; }

        public static DataMigrationScript Create(DataMigrationType type, string sqlScript)
        {
            return Create(type, sqlScript, null);
        }

        public static DataMigrationScript Create(DataMigrationType type, string sqlScript, string label)
        {
            return new DataMigrationScript()
            {
                Id = Guid.NewGuid().ToString(),
                Type = type,
                Label = label,
                DateGenerated = DateTime.UtcNow,
                SqlScript = sqlScript,
            };
        }

        public string GetFileName()
        {
            var invalid = Path.GetInvalidFileNameChars();
            // Only Label is cleaned: each character listed by Path.GetInvalidFileNameChars becomes
            // an underscore. A null or empty label drops the label part entirely.
            var sanitizedLabel = string.IsNullOrEmpty(Label)
                ? Type.Name
                : Type.Name + "-" + new string(Label.Select(c => invalid.Contains(c) ? '_' : c).ToArray());

            // Type.Value is padded to two digits, so 3 gives "03-Name-label-yyyyMMdd-HHmmss.sql",
            // while values of 100 or more print wider.
            return $"{Type.Value:00}-{sanitizedLabel}-{DateGenerated:yyyyMMdd-HHmmss}.sql";
        }

        public string GetSqlFileHeader()
        {
            var header = "-- ValbeVan Data Migration Script" + Environment.NewLine +
                         $"-- Type: {Type.Name}" + Environment.NewLine;

            if (!string.IsNullOrEmpty(Label))
            {
                header += $"-- Label: {Label}" + Environment.NewLine;
            }

            // The date is the UTC value set by Create but is printed without a zone marker.
            header += $"-- Group: {Group}" + Environment.NewLine +
                      $"-- Date Generated: {DateGenerated:yyyy-MM-dd HH:mm:ss}" + Environment.NewLine +
                      $"-- Source: ValbeVan Local" + Environment.NewLine +
                      $"-- Target: ValbeVan Cloud" + Environment.NewLine;

            return header;
        }

        public string GetDownloadScript()
        {
            // Starts with a newline, so when appended after the header, which ends in one, it
            // leaves a blank line.
            return Environment.NewLine + SqlScript;
        }
    }
}
