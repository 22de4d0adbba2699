/*
 * Backup and database configuration stored by ConfigFile, with defaults of drive 'c',
 * BackupInterval 5 and CloudInterval 1. GetBackupLocations turns each location string into a
 * BackupLocation that knows the primary drive, so it can tell whether the path is on another drive
 * or on a network share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common;

namespace ValbeVan.Objects
{
    public class StoreConfig
    {
        public string LocalConnection { get; set; }

        public List<string> DatabaseNames { get; set; } = new List<string>();

        public List<string> Locations { get; set; } = new List<string>();

        public char PrimaryBackupDrive { get; set; } = 'c';

        public int BackupInterval { get; set; } = 5;

        public int CloudInterval { get; set; } = 1;


        public List<BackupLocation> GetBackupLocations()
        {
            return Locations.Select(x => new BackupLocation(x, PrimaryBackupDrive)).ToList();
        }
    }

    public class BackupLocation
    {
        private readonly char _primaryDrive = 'c';

        public BackupLocation(string location, char primaryDrive)
        {
            _primaryDrive = primaryDrive;
            Location = location;
        }

        public string Location { get; }

        public bool IsExternal
        {
            // The lowercased location is compared with the drive letter as stored. With primary
            // drive 'c', "D:\Backups" is external and "C:\Data" is not. A UNC path such as
            // "\\server\share" is both external and network.
            get { return (!Location.ToLower().StartsWith($"{_primaryDrive}:")); }
        }

        public bool IsNetwork
        {
            get { return Location.ToLower().StartsWith(@"\\"); }
        }
    }
}
