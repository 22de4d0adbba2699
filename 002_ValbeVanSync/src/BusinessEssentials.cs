/*
 * Immutable-style record holding what the sync tool needs to start: the tool version, the business
 * limit from the API, and which services are on. The three flags are computed before the record is
 * built, and the properties remain settable afterwards.
 */
namespace ValbeVan.Sync;

using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common;

public record BusinessEssentials
{
    /// <summary>
    /// The webSyncEnabled argument is stored as WebStoreSyncEnabled.
    /// </summary>
    public BusinessEssentials(
        SyncToolVersion version,
        BusinessLimit businessLimit,
        bool webSyncEnabled,
        bool cloudSyncEnabled,
        bool serviceBusEnabled
        )
    {
        Version = version;
        BusinessLimit = businessLimit;
        WebStoreSyncEnabled = webSyncEnabled;
        CloudSyncEnabled = cloudSyncEnabled;
        ServiceBusEnabled = serviceBusEnabled;
    }

    public SyncToolVersion Version { get; set; }

    public BusinessLimit BusinessLimit { get; set; }

    public bool WebStoreSyncEnabled { get; set; }

    public bool CloudSyncEnabled { get; set; }

    public bool ServiceBusEnabled { get; set; }
}
