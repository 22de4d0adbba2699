using ValbeVan.Common;
using ValbeVan.Objects;
using System.Configuration;

namespace ValbeVan.Backup
{
    public class BackupFolders
    {
        /// <summary>
        /// Every path is rooted at the given drive, e.g. 'd' gives d:\store_backup\logs\.
        /// </summary>
        public BackupFolders(char driveLetter = 'c')
        {
            BackupFolder = $@"{driveLetter}:\store_backup\";
            LogFolder = $@"{driveLetter}:\store_backup\logs\";
            SummaryFile = $@"{driveLetter}:\store_backup\summary.json";
        }

        public string BackupFolder { get; }
        public string LogFolder { get; }
        public string SummaryFile { get; }
    }

    public static class Helpers
    {
        /// <summary>
        /// Days a backup is kept, locally and in the cloud, before the clean-up removes it.
        /// </summary>
        public const int RetentionPeriod = 10;
        public const string ErrorLogEmail = "backup-alerts@notify.example";
        public const bool FTPEnabled = true;

        /// <summary>
        /// The logs folder on drive c, where error logs go whatever the primary backup drive.
        /// </summary>
        public static string LogFolder => new BackupFolders().LogFolder;

        /// <summary>
        /// A new EmailSettings instance is created on every read, so changes to one copy do not
        /// carry over.
        /// </summary>
        public static EmailSettings EmailSettings => new EmailSettings
        {
            // The appSetting SmtpHost, when set, replaces the mail host.
            Host = ConfigurationManager.AppSettings["SmtpHost"] ?? "mail.vendor.example",
            SenderEmail = "sender@vendor.example",
            SenderName = "ValbeVan Backup",
            Username = "sender@vendor.example",
            Password = "<smtp-password>"
        };

        /// <summary>
        /// Joined with a backslash like the outlet's FullPath, e.g.
        /// "shop-b1\main-3\2024-05-01\storedb-20240501093000-full.zip".
        /// </summary>
        public static string GetFullBackupBlobPath(OutletStorageInfo outletStorageInfo, string folder, string fileName)
        {
            return $@"{outletStorageInfo.FullPath}\{folder}\{fileName}";
        }

        public static string BlobStorageConnectionString => "DefaultEndpointsProtocol=https;AccountName=<storage-account-name>;AccountKey=<storage-account-key>;EndpointSuffix=core.windows.net";
    }
}
