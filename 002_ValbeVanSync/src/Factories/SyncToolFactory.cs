/*
 * Static factories that pass their arguments unchanged to the CloudSync and WebStoreSync
 * constructors, returning a new instance on each call.
 */
using ValbeVan.Common.Desktop.Abstractions;
using ValbeVan.Common.Desktop.Services;
using ValbeVan.Sync.Cloud;
using ValbeVan.Sync.Web;

namespace ValbeVan.Sync.Factories;

public static class SyncToolFactory
{
    public static CloudSync CreateCloudSync(
        BusinessEssentials businessEssentials,
        IFileProvider fileProvider,
        CloudApiService cloudApi)
    {
        return new CloudSync(businessEssentials, fileProvider, cloudApi);
    }

    /// <summary>
    /// Unlike the cloud variant, web store sync takes no CloudApiService.
    /// </summary>
    public static WebStoreSync CreateWebStoreSync(
        BusinessEssentials businessEssentials,
        IFileProvider fileProvider)
    {
        return new WebStoreSync(businessEssentials, fileProvider);
    }
}
