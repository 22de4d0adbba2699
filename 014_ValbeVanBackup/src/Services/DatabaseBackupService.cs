/*
 * Makes a SQL Server backup of one database to a .bak file, then zips it and returns the zip's
 * path. ExecuteBackup names the file by backup type and builds a BACKUP DATABASE or BACKUP LOG
 * statement. The database name is bracket-quoted, the path is quote-escaped, and the statement is
 * sent in one command with an update of AppConfig.LastBackup. Only after that command returns is
 * the file handed to FileCompressor.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace ValbeVan.Backup.Services
{
    public class DatabaseBackupService
    {
        private readonly FileLogger _logger;
        private readonly FileCompressor _fileCompressor;
        private readonly Common.Desktop.Models.StoreConfig _config;
        private readonly int _cmdTimeout = 1800;

        public DatabaseBackupService(FileLogger logger, FileCompressor fileCompressor, Common.Desktop.Models.StoreConfig config)
        {
            _logger = logger;
            _fileCompressor = fileCompressor;
            _config = config;
        }

        public string ExecuteBackup(BackupType type, string database, string fileName)
        {
            try
            {
                _logger.LogLine($"Processing database - {database}...", false);

                var sbQuery = new StringBuilder();

                var backupFileName = BuildBackupFileName(type, fileName);
                sbQuery.Append(BuildBackupQuery(type, database, backupFileName));
                // Appended to the backup statement so both run in one command on one connection.
                sbQuery.Append("\nUPDATE AppConfig SET LastBackup = GETDATE();");

                string compressedFile;
                using (var conn = new SqlConnection(_config.LocalConnection))
                {
                    var command = new SqlCommand(sbQuery.ToString(), conn);
                    // 1800 seconds, so a backup may run for up to 30 minutes before the command
                    // times out.
                    command.CommandTimeout = _cmdTimeout;
                    _logger.LogLine("Opening database connection...", false);
                    conn.Open();
                    _logger.LogLine($"Creating backup file - {backupFileName}...", false);
                    // BACKUP TO DISK writes the file where SQL Server runs, and the compressor
                    // below opens the same path from this process, so that path must reach the
                    // same file from both.
                    command.ExecuteNonQuery();
                    _logger.LogLine("Closing database connection...", false);
                    conn.Close();
                }

                _logger.LogLine($"Compressing backup file - {backupFileName}...", false);
                // CompressToZIP returns the path of the zip, which becomes this method's result.
                compressedFile = _fileCompressor.CompressToZIP(backupFileName);

                _logger.LogLine($"Backup file compressed - {compressedFile}...", false);
                return compressedFile;
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while backing up database {database}:\n{ex.Message}.", false);
                _logger.AddSpace();
                // Rethrown after logging, and the log is not saved here, so the caller decides how
                // the failure ends.
                throw;
            }
        }

        /// <summary>
        /// The suffix marks the type: base name pos with Differential gives pos-diff.bak, with Full
        /// gives pos-full.bak.
        /// </summary>
        private string BuildBackupFileName(BackupType type, string baseFileName)
        {
            switch (type)
            {
                case BackupType.Full:
                    return $"{baseFileName}-full.bak";
                case BackupType.Differential:
                    return $"{baseFileName}-diff.bak";
                case BackupType.TransactionLog:
                    return $"{baseFileName}-tlog.bak";
                default:
                    return $"{baseFileName}.bak";
            }
        }

        private string BuildBackupQuery(BackupType type, string database, string fileName)
        {
            var sbQuery = new StringBuilder();
            // Both values are placed into the statement as text, so they are escaped first.
            var quotedDatabase = QuoteIdentifier(database);
            var escapedFileName = EscapeLiteral(fileName);

            switch (type)
            {
                case BackupType.Full:
                    sbQuery.Append($"BACKUP DATABASE {quotedDatabase}");
                    sbQuery.Append($" TO DISK = '{escapedFileName}'");
                    break;
                case BackupType.Differential:
                    sbQuery.Append($"BACKUP DATABASE {quotedDatabase}");
                    sbQuery.Append($" TO DISK = '{escapedFileName}' WITH DIFFERENTIAL");
                    break;
                case BackupType.TransactionLog:
                    sbQuery.Append($"BACKUP LOG {quotedDatabase}");
                    sbQuery.Append($" TO DISK = '{escapedFileName}'");
                    break;
            }

            return sbQuery.ToString();
        }

        private static string QuoteIdentifier(string name)
        {
            // Wraps the name in brackets and doubles any closing bracket: my]db becomes [my]]db],
            // and null becomes [].
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        private static string EscapeLiteral(string value)
        {
            // Doubles single quotes for a T-SQL string literal: O'Neil's becomes O''Neil''s, and
            // null becomes an empty string.
            return (value ?? "").Replace("'", "''");
        }
    }
}
