/*
 * Exercises parts of the backup tool inside a temporary folder that each test gets new and Dispose
 * deletes. The tests cover zip and gzip compression of a backup file, copying full backups to a
 * local location with retention, an outlet's blob path, reading a hand-written config, the health
 * rating, and logging when a database backup fails. The gzip test links its archive path to
 * /dev/full, and the retention test sets folder times to suit Mono, so both depend on a Unix host.
 */
using System;
using System.IO;
using System.Linq;
using ValbeVan.Backup;
using ValbeVan.Backup.Services;
using ValbeVan.Common;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Desktop.Storage;
using ValbeVan.Common.Enums;
using Xunit;

namespace ValbeVan.Tests.ValbeVanBackup
{
    public class BackupTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name keeps parallel test instances from sharing files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "valbevan-backup-" + Guid.NewGuid().ToString("N"));

        public BackupTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private FileLogger NewLogger() => new FileLogger(Path.Combine(_folder, "logs"), "log");

        /// <summary>
        /// The compressor takes an Objects.Logger given the folder with a trailing separator, while
        /// NewLogger's FileLogger writes under a logs subfolder.
        /// </summary>
        private FileCompressor NewCompressor() => new FileCompressor(new Objects.Logger(_folder + Path.DirectorySeparatorChar, "log"));

        [Fact]
        public void CompressToZIP_ZipsAndRemovesTheBackup_DecompressGivesItBack()
        {
            var bak = Path.Combine(_folder, "storedb-20261213093000-full.bak");
            File.WriteAllText(bak, "backup data");
            var compressor = NewCompressor();

            // The archive takes the backup's name with .zip in place of .bak, and the .bak is
            // removed once it has been zipped.
            var zip = compressor.CompressToZIP(bak);

            Assert.Equal(Path.Combine(_folder, "storedb-20261213093000-full.zip"), zip);
            Assert.False(File.Exists(bak));
            var extracted = compressor.DecompressFromZIP(zip);
            // DecompressFromZIP returns a folder, and the original .bak name is restored inside
            // it.
            Assert.Equal("backup data", File.ReadAllText(Path.Combine(extracted, "storedb-20261213093000-full.bak")));
        }

        [Fact]
        public void CompressToGZ_DiskFullWhileWritingTheArchive_ReturnsTheBackupNotTheArchive()
        {
            var bak = Path.Combine(_folder, "storedb-20261213093000-full.bak");
            File.WriteAllText(bak, "backup data");
            // The archive's path leads to /dev/full, where every write fails as on a full disk.
            System.Diagnostics.Process.Start("ln", "-s /dev/full \"" + Path.Combine(_folder, "storedb-20261213093000-full.gz") + "\"").WaitForExit();

            // Writing into the linked archive fails, so CompressToGZ must return the untouched
            // .bak path and leave that file in place.
            var result = NewCompressor().CompressToGZ(bak);

            Assert.Equal(bak, result);
            Assert.True(File.Exists(bak));
        }

        [Fact]
        public void LocalCopies_TakeTheFullBackups_AndRetentionRemovesOldFoldersButLogs()
        {
            var source = Directory.CreateDirectory(Path.Combine(_folder, "store_backup", "2026-12-13"));
            File.WriteAllText(Path.Combine(source.FullName, "storedb-20261213093000-full.zip"), "full");
            // A differential backup sits beside the full one, and the copy must leave it out.
            File.WriteAllText(Path.Combine(source.FullName, "storedb-20261213094000-diff.zip"), "diff");
            var location = Path.Combine(_folder, "external");
            // A dated folder aged 20 days should be removed by retention; logs is given the same
            // age to show it is kept anyway.
            var old = Directory.CreateDirectory(Path.Combine(location, "2026-11-20"));
            File.WriteAllText(Path.Combine(old.FullName, "storedb-20261120093000-full.zip"), "old");
            var logs = Directory.CreateDirectory(Path.Combine(location, "logs"));
            foreach (var dir in new[] { old, logs })
            {
                // Mono reads a folder's creation time from its write time.
                Directory.SetCreationTime(dir.FullName, DateTime.Now.AddDays(-20));
                Directory.SetLastWriteTime(dir.FullName, DateTime.Now.AddDays(-20));
            }
            // A default StoreConfig and a null third argument are enough for the three calls made
            // below.
            var service = new LocalBackupService(NewLogger(), new StoreConfig(), null);
            var destination = Path.Combine(location, "2026-12-13");

            service.CheckDirectory(destination);
            // EnsureFullBackup returns true after copying only the full backup into the
            // destination.
            Assert.True(service.EnsureFullBackup(destination, source));
            service.CleanOldFiles(location);

            Assert.Equal(new[] { "storedb-20261213093000-full.zip" }, Directory.GetFiles(destination).Select(Path.GetFileName));
            Assert.False(Directory.Exists(old.FullName));
            Assert.True(Directory.Exists(logs.FullName));
        }

        [Fact]
        public void BlobPath_IsBusinessThenOutletThenDayFolderThenFile()
        {
            var outlet = new OutletLimit { Id = 3, Name = "Main Shop", BusinessId = "b1", BusinessName = "Acme" };

            var path = Helpers.GetFullBackupBlobPath(outlet.OutletStorageInfo, "2026-12-13", "storedb-20261213093000-full.zip");

            // Business and outlet names are lowercased with spaces turned into hyphens, each
            // followed by its id, and the parts are joined with backslashes whatever the platform.
            Assert.Equal(@"acme-b1\main-shop-3\2026-12-13\storedb-20261213093000-full.zip", path);
        }

        [Fact]
        public void ConfigFile_ReadsTheConfigWrittenByHand()
        {
            File.WriteAllText(Path.Combine(_folder, "config.stf"),
                "{\"LocalConnection\":\"Data Source=127.0.0.1,1;Initial Catalog=storedb\",\"DatabaseNames\":[\"storedb\"]," +
                "\"Locations\":[\"d:\\\\backups\",\"c:\\\\copies\"],\"PrimaryBackupDrive\":\"c\",\"BackupInterval\":10,\"CloudInterval\":2}");

            var config = new ConfigFile(_folder, "config.stf", new FileProvider()).Get();

            Assert.Equal("Data Source=127.0.0.1,1;Initial Catalog=storedb", config.LocalConnection);
            Assert.Equal(new[] { "storedb" }, config.DatabaseNames);
            Assert.Equal(10, config.BackupInterval);
            Assert.Equal(2, config.CloudInterval);
            // With PrimaryBackupDrive c, the location on d counts as external and the one on c
            // does not, in the order Locations lists them.
            Assert.Equal(new[] { true, false }, config.GetBackupLocations().Select(x => x.IsExternal));
        }

        [Fact]
        public void BackupHealth_RedWithoutACopy_YellowWhenADestinationFailed_GreenOtherwise()
        {
            // Read by the test's name, the first argument is copies made and the second is failed
            // destinations: no copy means Red whatever the second value, a failure alongside a
            // copy means Yellow, and copies with no failure mean Green.
            Assert.Equal(BackupHealth.Red, BackupTool.GetBackupHealth(0, 0));
            Assert.Equal(BackupHealth.Red, BackupTool.GetBackupHealth(0, 1));
            Assert.Equal(BackupHealth.Yellow, BackupTool.GetBackupHealth(1, 1));
            Assert.Equal(BackupHealth.Green, BackupTool.GetBackupHealth(2, 0));
        }

        [Fact]
        public void ExecuteBackup_ServerUnreachable_LogsAndRethrows()
        {
            var logger = NewLogger();
            // Port 1 on localhost is expected to refuse the connection, and Connect Timeout 5
            // limits how long the attempt can wait.
            var config = new StoreConfig { LocalConnection = "Data Source=127.0.0.1,1;Initial Catalog=storedb;User Id=sa;Password=x;Connect Timeout=5" };
            var service = new DatabaseBackupService(logger, NewCompressor(), config);

            // Any exception type passes, as long as one escapes ExecuteBackup.
            Assert.ThrowsAny<Exception>(() => service.ExecuteBackup(BackupType.Full, "storedb", Path.Combine(_folder, "storedb")));

            // The error naming the database must already be in the log when the exception reaches
            // the caller.
            Assert.Contains(logger.Logs, x => x.Contains("Error occurred while backing up database storedb"));
        }
    }
}
