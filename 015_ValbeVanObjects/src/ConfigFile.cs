/*
 * Reads and writes the store configuration file, supplying a starting StoreConfig when no file
 * exists yet. The Update overloads all go through the last one, which loads the current config,
 * overwrites only the values given, and saves the result. A null list, an empty connection string,
 * a zero or negative interval, or a '\0' drive all mean "keep the stored value".
 */
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Objects
{
    public class ConfigFile : PersistFile<StoreConfig>
    {
        public ConfigFile(string path, string filename) : base(path, filename)
        {
        }

        public override StoreConfig GetDefault()
        {
            return new StoreConfig
            {
                LocalConnection = "Data Source=.;Initial Catalog=storedb;User Id=sa;Password=YOUR_PASSWORD;",
                DatabaseNames = "storedb".Split(',').ToList(),
                Locations = new List<string>()
            };
        }

        public void Update(string connection)
        {
            Update(connection, null);
        }

        public void Update(string connection, List<string> databases)
        {
            Update(connection, databases, null);
        }

        public void Update(string connection, List<string> databases, List<string> locations, int localInterval = 0, int cloudInterval = 0, char primaryDrive = '\0')
        {
            var store = Get();

            if (localInterval > 0) { store.BackupInterval = localInterval; }
            if (cloudInterval > 0) { store.CloudInterval = cloudInterval; }
            // The drive letter is lowercased because BackupLocation.IsExternal compares it against
            // the lowercased location text, so an uppercase letter would never match.
            if (primaryDrive != '\0') { store.PrimaryBackupDrive = char.ToLower(primaryDrive); }

            if (!string.IsNullOrEmpty(connection)) { store.LocalConnection = connection; }
            if (databases != null) { store.DatabaseNames = databases; }
            if (locations != null) { store.Locations = locations; }

            // Save writes the whole object back, so values not passed in keep what Get returned.
            Save(store);
        }
    }
}
