using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Desktop.Storage;

namespace ValbeVan.Sync.Core;

public static class ConfigFactory
{
    /// <summary>
    /// Reads config.stf from the ValbeVan folder under the machine-wide application data folder.
    /// </summary>
    public static StoreConfig GetConfig()
    {
        var internalPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
        var configFile = new ConfigFile(Path.Combine(internalPath, "ValbeVan"), "config.stf", new FileProvider());
        return configFile.Get();
    }
}
