/*
 * Manages the on-disk backup store: it creates the backup folder when needed, copies full backups
 * to a second location, and removes dated backup folders past the retention period.
 * EnsureFullBackup and CleanOldFiles log and swallow their errors, and of the three methods only
 * CleanOldFiles saves the log itself.
 */
using ValbeVan.Common;
using System;
using System.IO;
using System.Linq;

namespace ValbeVan.Backup.Services
{
    public class LocalBackupService
    {
        private readonly FileLogger _logger;
        private readonly Common.Desktop.Models.StoreConfig _config;
        private readonly OutletLimit _outletLimit;

        public LocalBackupService(FileLogger logger, Common.Desktop.Models.StoreConfig config, OutletLimit outletLimit)
        {
            _logger = logger;
            _config = config;
            _outletLimit = outletLimit;
        }

        public void CheckDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                _logger.LogLine($"Creating backup folder...", false);
                // Directory.CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// Returns true when at least one *-full.zip from the source is at the destination
        /// afterwards, whether it was already there or copied now. Returns false when the source
        /// has none or the first file fails. An error stops the loop but keeps a true already set.
        /// </summary>
        public bool EnsureFullBackup(string destinationLocation, DirectoryInfo sourceDirectory)
        {
            var exists = false;
            try
            {
                _logger.LogLine($"Fetching full backup files from {sourceDirectory.FullName}...", false);

                var files = sourceDirectory.GetFiles("*-full.zip");

                foreach (var file in files)
                {
                    var destinationFile = new FileInfo(Path.Combine(destinationLocation, file.Name));
                    // Presence by name is enough; size and content are not compared.
                    if (destinationFile.Exists)
                    {
                        exists = true;
                        _logger.LogLine($"Backup file already exits, no need to copy {file.Name}...", false);
                        continue;
                    }

                    // copy file to different destination
                    _logger.LogLine($"Copying full backup file - {file.Name} to {destinationFile.Directory.FullName}...", false);
                    // File.Copy without overwrite; the existence check above keeps it from hitting
                    // an existing file.
                    File.Copy(file.FullName, destinationFile.FullName);
                    exists = true;
                    _logger.LogLine($"{file.FullName} was successfully copied to {destinationLocation}", false);
                    _logger.AddSpace();
                }
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while uploading full backup file to {destinationLocation}:\n{ex.Message}.", false);
                _logger.AddSpace();
            }
            return exists;
        }

        public void CleanOldFiles(string folder)
        {
            try
            {
                _logger.LogLine($"Preparing to clean up old files from {folder}...", false);

                var directory = new DirectoryInfo(folder);

                // Fetching old backup folders...
                _logger.LogLine("Fetching old backup folders...", false);
                // Only direct subfolders are considered, a folder named logs in any casing is
                // always kept, and dates are compared by day. With a retention of 7 days, a folder
                // created 8 days ago at any hour is removed and one created 7 days ago is kept.
                // Loose files in the root are never touched.
                var folders = directory.GetDirectories()
                    .Where(x => x.Name.ToLower() != "logs" && x.CreationTime.Date < DateTime.Now.AddDays(-Helpers.RetentionPeriod).Date)
                    .ToList();

                
                foreach (var dir in folders)
                {
                    _logger.LogLine($"Fetching files from backup folder - {dir.FullName}...", false);

                    var files = dir.GetFiles();

                    foreach (var file in files)
                    {
                        _logger.LogLine($"Removing backup file - {file.FullName}...", false);

                        // Files are removed one by one because DirectoryInfo.Delete() without
                        // recursion needs an empty folder.
                        file.Delete();
                    }

                    _logger.LogLine($"Removing backup folder - {dir.FullName}...", false);

                    // A folder that still holds subfolders makes this throw, which ends the whole
                    // clean-up in the catch below.
                    dir.Delete();

                    _logger.LogLine($"Backup folder - {dir.FullName} successfully removed.", false);
                    _logger.AddSpace();
                }

                _logger.LogLine("Clean-up of old files complete.", false);
                _logger.AddSpace();
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while clearing stale files:\n{ex.Message}.", false);
                _logger.AddSpace();
            }

            // Saved after the catch as well, so the log is kept even when the clean-up failed.
            _logger.SaveLog();
        }
    }
}
