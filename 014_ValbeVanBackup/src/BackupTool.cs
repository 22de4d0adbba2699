using ValbeVan.Backup.Services;
using ValbeVan.Common;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Desktop.Services;
using ValbeVan.Common.Enums;
using ValbeVan.Desktop.Common.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ValbeVan.Backup
{
    /// <summary>
    /// Backs up each database into a folder for the day on the primary drive, copies the day's full
    /// backups to the configured locations, uploads to the cloud when the cloud interval has passed,
    /// and records the backup dates and health.
    /// </summary>
    public class BackupTool
    {
        private readonly StoreConfig _config;
        private readonly BackupFolders _folders;
        private readonly FileLogger _logger;
        private readonly Objects.Logger _compressorLogger;
        private readonly DatabaseBackupService _databaseBackupService;
        private readonly BusinessApiService _businessApiService;

        public BackupTool(StoreConfig config)
        {
            _config = config;
            _folders = new BackupFolders(config.PrimaryBackupDrive);
            var logName = $"log-{DateTime.Now:yyyyMMdd}";
            _logger = new FileLogger(_folders.LogFolder, logName);
            _compressorLogger = new Objects.Logger(_folders.LogFolder, logName);
            _databaseBackupService = new DatabaseBackupService(_logger, new FileCompressor(_compressorLogger), config);
            _businessApiService = new BusinessApiService(new HttpService(HttpFactory.Instance));
        }

        public async Task RunBackup()
        {
            var folder = DateTime.Now.ToString("yyyy-MM-dd");
            var backupFolder = Path.Combine(_folders.BackupFolder, folder);
            Directory.CreateDirectory(backupFolder);
            Directory.CreateDirectory(Helpers.LogFolder);

            var files = new List<string>();
            var failed = false;
            foreach (var database in _config.DatabaseNames)
            {
                // The first backup in the day's folder is full; the later ones are differential.
                var type = Directory.GetFiles(backupFolder, $"{database}-*-full.zip").Any() ? BackupType.Differential : BackupType.Full;
                try
                {
                    files.Add(_databaseBackupService.ExecuteBackup(type, database, Path.Combine(backupFolder, $"{database}-{DateTime.Now:yyyyMMddHHmmss}")));
                }
                catch (Exception ex)
                {
                    // Each database is tried in turn; a failed one is recorded and the others go on.
                    ErrorHandler.AddToErrorLog(ex, type);
                    failed = true;
                }
            }
            // With no backup made there is nothing to copy; one that was made is copied below.
            if (failed && files.Count == 0)
            {
                new BackupStatusService(_logger, _config, _businessApiService, null).UpdateBackupHealthStatus(BackupHealth.Red);
                _compressorLogger.SaveLog();
                return;
            }

            var localConfig = new DataService(_config.LocalConnection).GetConfig();
            var statusService = new BackupStatusService(_logger, _config, _businessApiService, localConfig);

            OutletLimit outletLimit = null;
            try
            {
                outletLimit = await _businessApiService.GetOutletLimit(localConfig.OutletId, _logger);
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while fetching the outlet limit:\n{ex.Message}.", false);
                _logger.AddSpace();
            }

            // Copies off the primary drive, and destinations that failed, decide the health.
            var copies = 0;
            var failures = 0;

            var localBackupService = new LocalBackupService(_logger, _config, outletLimit);
            foreach (var location in _config.GetBackupLocations())
            {
                try
                {
                    var destination = Path.Combine(location.Location, folder);
                    localBackupService.CheckDirectory(destination);
                    if (!localBackupService.EnsureFullBackup(destination, new DirectoryInfo(backupFolder)))
                    {
                        failures++;
                    }
                    else if (location.IsExternal)
                    {
                        copies++;
                    }
                    localBackupService.CleanOldFiles(location.Location);
                }
                catch (Exception ex)
                {
                    _logger.LogLine($"Error occurred while copying backup files to {location.Location}:\n{ex.Message}.", false);
                    _logger.AddSpace();
                    failures++;
                }
            }
            localBackupService.CleanOldFiles(_folders.BackupFolder);

            if (copies > 0)
            {
                await statusService.UpdateBackupDate(BackupDateType.LastExternalBackup);
            }

            if (outletLimit != null && outletLimit.BackupActive)
            {
                // Within the cloud interval the last upload still counts as a copy.
                if (localConfig.LastCloudBackup > DateTime.Now.AddHours(-_config.CloudInterval))
                {
                    copies++;
                }
                else
                {
                    var azureBackupService = new AzureBackupService(_logger, outletLimit);
                    try
                    {
                        foreach (var file in files)
                        {
                            await azureBackupService.UploadToAzure(file, folder);
                        }
                        await statusService.UpdateBackupDate(BackupDateType.LastCloudBackup);
                        azureBackupService.CleanOldFilesFromAzure();
                        copies++;
                    }
                    catch (Exception)
                    {
                        // UploadToAzure has logged it.
                        failures++;
                    }
                }
            }

            // A database that failed keeps the health Red whatever was copied.
            statusService.UpdateBackupHealthStatus(failed ? BackupHealth.Red : GetBackupHealth(copies, failures));
            _compressorLogger.SaveLog();
        }

        /// <summary>
        /// Full backups of each database into the given folder. Errors reach the caller. Returns
        /// the log lines.
        /// </summary>
        public async Task<List<string>> BackupToDisk(string path)
        {
            foreach (var database in _config.DatabaseNames)
            {
                _databaseBackupService.ExecuteBackup(BackupType.Full, database, Path.Combine(path, $"{database}-{DateTime.Now:yyyyMMddHHmmss}"));
            }

            var logs = _logger.Logs.ToList();
            if (new BackupLocation(path, _config.PrimaryBackupDrive).IsExternal)
            {
                await new BackupStatusService(_logger, _config, _businessApiService, null).UpdateBackupDate(BackupDateType.LastExternalBackup);
            }
            _logger.SaveLog();
            _compressorLogger.SaveLog();
            return logs;
        }

        /// <summary>
        /// With no copy off the primary drive the data is at risk; with a copy but a destination
        /// that failed it is a warning.
        /// </summary>
        internal static BackupHealth GetBackupHealth(int copies, int failures)
        {
            if (copies == 0)
            {
                return BackupHealth.Red;
            }
            return failures > 0 ? BackupHealth.Yellow : BackupHealth.Green;
        }
    }
}
