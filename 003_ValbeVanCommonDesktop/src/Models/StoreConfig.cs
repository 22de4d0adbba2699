/*
 * Holds local store settings with preset defaults: a connection string, database names, backup
 * paths, two intervals and the primary backup drive letter.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Common.Desktop.Models
{
    public class StoreConfig
    {
        public string LocalConnection { get; set; }

        public List<BackupLocation> GetBackupLocations()
        {
            // Builds a new BackupLocation for each stored path using the current
            // PrimaryBackupDrive, so a later change to the drive shows up in the next call.
            return Locations
                .Select(x => new BackupLocation(x, PrimaryBackupDrive))
                .ToList();
        }

        #region Defaults

        public char PrimaryBackupDrive { get; set; } = 'c';

        public int BackupInterval { get; set; } = 5;

        public int CloudInterval { get; set; } = 1;

        public List<string> DatabaseNames { get; set; } = new List<string>();

        public List<string> Locations { get; set; } = new List<string>();

        #endregion
    }
}
