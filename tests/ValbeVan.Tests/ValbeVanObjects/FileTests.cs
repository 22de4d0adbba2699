/*
 * Exercises ConfigFile and Logger in a unique temporary folder that Dispose removes after each
 * test. ConfigFile is written by one instance and read by a fresh one, so the values have to
 * survive the file itself.
 */
using System;
using System.IO;
using System.Linq;
using ValbeVan.Objects;
using Xunit;

namespace ValbeVan.Tests.ValbeVanObjects
{
    public class FileTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "valbevan-objects-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // A recursive delete clears whatever files a test left; the existence check covers a
            // test that never created the folder.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void ConfigFileSavesAndReadsBack()
        {
            new ConfigFile(folder, "config.stf").Update("Data Source=shop;Initial Catalog=storedb", null,
                new[] { @"\\nas\backups" }.ToList(), localInterval: 15, primaryDrive: 'D');

            var config = new ConfigFile(folder, "config.stf").Get();

            Assert.Equal("Data Source=shop;Initial Catalog=storedb", config.LocalConnection);
            // The database name is taken from the Initial Catalog of the saved connection string.
            Assert.Equal(new[] { "storedb" }, config.DatabaseNames);
            Assert.Equal(15, config.BackupInterval);
            // The drive saved as 'D' is read back in lowercase.
            Assert.Equal('d', config.PrimaryBackupDrive);
            // The single location is a UNC path starting with two backslashes, and it is reported
            // as a network location.
            Assert.True(config.GetBackupLocations().Single().IsNetwork);
        }

        [Fact]
        public void LoggerWritesLinesAndClearsStaleLogs()
        {
            Directory.CreateDirectory(folder);
            var stale = Path.Combine(folder, "old.txt");
            File.WriteAllText(stale, "old");
            // Mono on Linux reports the last write time as the creation time.
            File.SetCreationTime(stale, DateTime.Now.AddDays(-2));
            File.SetLastWriteTime(stale, DateTime.Now.AddDays(-2));
            var logger = new Logger(folder + Path.DirectorySeparatorChar, "sync");

            logger.ClearStaleLog();
            logger.LogLine("Sync started", true);
            logger.SaveLog();

            // ClearStaleLog deletes the two-day-old file, while the log saved afterwards keeps its
            // single line and empties Logs.
            Assert.False(File.Exists(stale));
            Assert.EndsWith(" - Sync started", File.ReadAllLines(Path.Combine(folder, "sync.txt")).Single());
            Assert.Empty(logger.Logs);
        }
    }
}
