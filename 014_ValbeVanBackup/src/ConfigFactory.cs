using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Desktop.Storage;
using System;
using System.IO;

namespace ValbeVan.Backup
{
    public static class ConfigFactory
    {
        public static StoreConfig GetConfig()
        {
            var internalPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Reads config.stf from a ValbeVan folder under the machine-wide application data
            // folder, so every Windows user on the machine shares one configuration.
            var configFile = new ConfigFile(Path.Combine(internalPath, "ValbeVan"), "config.stf", new FileProvider());
            return configFile.Get();
        }
    }
}
