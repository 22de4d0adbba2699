/*
 * Records backup outcomes in the local AppConfig table over SQL Server and, for cloud backups, on
 * the business API. UpdateBackupHealthStatus stores the health enum as an integer.
 * UpdateBackupDate stamps a date column named after the given BackupDateType with the server's
 * time and, for LastCloudBackup only, also calls BusinessApiService with the outlet ID. Both
 * methods catch and log errors instead of throwing and save the log when done, so a failed update
 * shows only in the log.
 */
using Newtonsoft.Json;
using ValbeVan.Backup.Entities;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Desktop.Services;
using System;
using System.Data.SqlClient;
using System.Net.Http;
using System.Threading.Tasks;

namespace ValbeVan.Backup.Services
{
    public class BackupStatusService
    {
        private readonly FileLogger _logger;
        private readonly StoreConfig _config;
        private readonly BusinessApiService _businessApiService;
        private readonly AppConfig _localConfig;
        /// <summary>
        /// In seconds, so each statement may run for up to 30 minutes before the command times out.
        /// </summary>
        private readonly int _cmdTimeout = 1800;

        public BackupStatusService(FileLogger logger, StoreConfig config, BusinessApiService businessApiService, AppConfig localConfig)
        {
            _logger = logger;
            _config = config;
            _businessApiService = businessApiService;
            _localConfig = localConfig;
        }

        public void UpdateBackupHealthStatus(BackupHealth health)
        {
            try
            {
                _logger.LogLine($"Updating backup health status: {health}...", false);

                using(var conn = new SqlConnection(_config.LocalConnection))
                {
                    // No WHERE clause, so every row of AppConfig is set; the text holds the enum's
                    // numeric value, not its name.
                    var command = new SqlCommand(
                        $"UPDATE AppConfig SET BackupHealth = {(int)health};",
                        conn);
                    command.CommandTimeout = _cmdTimeout;

                    _logger.LogLine("Opening database connection...", false);
                    conn.Open();
                    _logger.LogLine("Executing...", false);
                    command.ExecuteNonQuery();
                    _logger.LogLine("Closing database connection...", false);
                    conn.Close();

                    _logger.LogLine("Backup health status update complete.", false);
                }
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while updating Backup health status:\n\n{ex.Message}.", false);
            }

            _logger.AddSpace();
            _logger.SaveLog();
        }

        public async Task UpdateBackupDate(BackupDateType type)
        {
            try
            {
                _logger.LogLine($"Updating {type.ToString().ToLower()} backup date locally...", false);

                using (var conn = new SqlConnection(_config.LocalConnection))
                {
                    // The enum member's name becomes the column name, so each member passed in
                    // must match a column of AppConfig. LastCloudBackup, for example, sets column
                    // LastCloudBackup to GETDATE(), the database server's clock.
                    var command = new SqlCommand(
                        $"UPDATE AppConfig SET {type} = GETDATE();",
                        conn);
                    command.CommandTimeout = _cmdTimeout;

                    _logger.LogLine("Opening database connection...", false);
                    conn.Open();
                    _logger.LogLine("Executing...", false);
                    command.ExecuteNonQuery();
                    _logger.LogLine("Closing database connection...", false);
                    conn.Close();

                    _logger.LogLine($"{type.ToString().ToLower()} backup date updated locally.", false);
                }
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while updating cloud backup date locally:\n\n{ex.Message}.", false);
                _logger.AddSpace();
            }

            _logger.AddSpace();

            // Runs whether or not the local update succeeded, and its own failure is likewise
            // logged and swallowed.
            if(type == BackupDateType.LastCloudBackup)
            {
                try
                {
                    _logger.LogLine($"Updating {type.ToString().ToLower()} backup date online...", false);
                    // The outlet ID comes from the AppConfig object passed in, not from the
                    // database row just updated.
                    await _businessApiService.UpdateBackup(_localConfig.OutletId, _logger);
                }
                catch (Exception ex)
                {
                    _logger.LogLine($"Error occurred while updating cloud backup date online:\n\n{ex.Message}.", false);
                    _logger.AddSpace();
                }
                _logger.AddSpace();
            }

            _logger.SaveLog();
        }
    }
}
