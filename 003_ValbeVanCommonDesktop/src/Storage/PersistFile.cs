/*
 * Loads and saves one object of type T as a file at a fixed path through an injected file
 * provider. When the file is absent or cannot be read, it falls back to a default supplied by the
 * subclass. ConfigFile specializes this for StoreConfig. Its Update overloads read the current
 * config with Get, overwrite only the fields whose arguments are set and differ, and call Save
 * only when something actually changed.
 */
using ValbeVan.Common.Desktop.Models;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System;

namespace ValbeVan.Common.Desktop.Storage
{
    public abstract class PersistFile<T> where T : class
    {
        /// <summary>
        /// _path is the directory, kept apart so Save can create it; _filePath is that directory
        /// combined with the file name.
        /// </summary>
        private readonly string _path, _filePath;
        private readonly Abstractions.IFileProvider _fileProvider;

        public abstract T GetDefault();

        public PersistFile(string path, string filename, Abstractions.IFileProvider fileProvider)
        {
            _path = path;
            _filePath = Path.Combine(_path, filename);
            _fileProvider = fileProvider;
        }

        /// <summary>
        /// Returns the stored object when the file exists, otherwise GetDefault(). Any exception
        /// from the existence check or the read also yields GetDefault(), so callers cannot tell a
        /// missing file from an unreadable one.
        /// </summary>
        public T Get()
        {
            try
            {
                if (_fileProvider.FileExists(_filePath))
                {
                    return _fileProvider.Read<T>(_filePath);
                }
                return GetDefault();
            }
            catch
            {
                return GetDefault();
            }
        }

        public void Save(T settings)
        {
            // The directory is created first so the write has a folder to go into on the first
            // save.
            if (!_fileProvider.DirectoryExists(_path))
                _fileProvider.CreateDirectory(_path);

            _fileProvider.WriteObject(_filePath, false, settings);
        }
    }

    public class ConfigFile : PersistFile<StoreConfig>
    {
        public ConfigFile(string path, string filename, Abstractions.IFileProvider fileProvider) : base(path, filename, fileProvider) { }

        /// <summary>
        /// Builds a new config on every call with a fixed local connection string, a one-item
        /// DatabaseNames list and an empty Locations list. Splitting "storedb" on commas gives
        /// ["storedb"].
        /// </summary>
        public override StoreConfig GetDefault()
        {
            var config = new StoreConfig();
            config.LocalConnection = "Data Source=.;Initial Catalog=storedb;User Id=sa;Password=YOUR_PASSWORD;";
            config.DatabaseNames = "storedb".Split(new char[] { ',' }).ToList();
            config.Locations = new List<string>();
            return config;
        }

        public void Update(string connection)
        {
            Update(connection, null);
        }

        public void Update(string connection, List<string> databases)
        {
            Update(connection, databases, null);
        }

        /// <summary>
        /// Zero intervals, char.MinValue, a null or empty connection and null lists all mean "leave
        /// as is". For example, Update(null, null, null, 30) changes only BackupInterval, and only
        /// if it was not already 30. If no field differs, nothing is written.
        /// </summary>
        public void Update(string connection, List<string> databases, List<string> locations, int localInterval = 0, int cloudInterval = 0, char primaryDrive = char.MinValue)
        {
            var config = Get();
            bool isChanged = false;
            if (localInterval > 0 && config.BackupInterval != localInterval)
            {
                config.BackupInterval = localInterval;
                isChanged = true;
            }
            if (cloudInterval > 0 && config.CloudInterval != cloudInterval)
            {
                config.CloudInterval = cloudInterval;
                isChanged = true;
            }
            // The drive letter is stored and compared in lower case, so passing 'E' when 'e' is
            // stored counts as unchanged.
            if (primaryDrive != char.MinValue && config.PrimaryBackupDrive != char.ToLower(primaryDrive))
            {
                config.PrimaryBackupDrive = char.ToLower(primaryDrive);
                isChanged = true;
            }
            if (!string.IsNullOrEmpty(connection) && config.LocalConnection != connection)
            {
                config.LocalConnection = connection;
                isChanged = true;
            }
            if (databases != null && !AreListsEqual(config.DatabaseNames, databases))
            {
                config.DatabaseNames = databases;
                isChanged = true;
            }
            if (locations != null && !AreListsEqual(config.Locations, locations))
            {
                config.Locations = locations;
                isChanged = true;
            }
            if (isChanged)
            {
                Save(config);
            }
        }
        /// <summary>
        /// Two null lists count as equal, and order is ignored: lists match when their counts agree
        /// and neither holds a value absent from the other. Except works on distinct values, so
        /// ["a","a","b"] and ["a","b","b"] also compare equal.
        /// </summary>
        private bool AreListsEqual(List<string> list1, List<string> list2)
        {
            if (list1 == null && list2 == null)
            {
                return true;
            }
            if (list1 == null || list2 == null)
            {
                return false;
            }
            if (list1.Count != list2.Count)
            {
                return false;
            }
            if (list1.Except(list2).Any())
            {
                return false;
            }
            if (list2.Except(list1).Any())
            {
                return false;
            }
            return true;
        }
    }
}
