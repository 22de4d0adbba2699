/*
 * Builds a DataService for each of three SQL Server databases. The local one comes from
 * StoreConfig.LocalConnection; the cloud and web store ones come from BusinessLimit.CloudString
 * and WebString. Every path passes its connection string through
 * Helpers.EnsureTrustCertificateFlag first. It then builds the context from the shared Options
 * helper and hands the DataService both the context and that same adjusted string.
 */
using Microsoft.EntityFrameworkCore;
using ValbeVan.Common;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Sync.Data.Cloud;
using ValbeVan.Sync.Data.Local;
using ValbeVan.Sync.Data.Web;

namespace ValbeVan.Sync.Factories;

/// <summary>
/// Builds the data services of the local (config.stf), cloud and web-store (business limit)
/// databases.
/// </summary>
public static class ContextFactory
{
    public static DataService<LocalDbContext> CreateLocalDataService(StoreConfig config)
    {
        // The adjusted string, not the raw one, goes to both the context and the DataService, so
        // both connect with the same settings.
        var connectionString = Helpers.EnsureTrustCertificateFlag(config.LocalConnection);
        return new DataService<LocalDbContext>(new LocalDbContext(Options<LocalDbContext>(connectionString)), connectionString);
    }

    public static DataService<CloudDbContext> CreateCloudDataService(BusinessLimit businessLimit)
    {
        var connectionString = Helpers.EnsureTrustCertificateFlag(businessLimit.CloudString);
        return new DataService<CloudDbContext>(new CloudDbContext(Options<CloudDbContext>(connectionString)), connectionString);
    }

    public static DataService<WebDbContext> CreateWebStoreDataService(BusinessLimit businessLimit)
    {
        var connectionString = Helpers.EnsureTrustCertificateFlag(businessLimit.WebString);
        return new DataService<WebDbContext>(new WebDbContext(Options<WebDbContext>(connectionString)), connectionString);
    }

    /// <summary>
    /// Every context gets the SQL Server provider with a 900-second command timeout, fifteen
    /// minutes instead of the usual 30-second default, so long-running queries are not cut off.
    /// </summary>
    private static DbContextOptions<TContext> Options<TContext>(string connectionString) where TContext : DbContext
    {
        return new DbContextOptionsBuilder<TContext>()
            .UseSqlServer(connectionString, o => o.CommandTimeout(900))
            .Options;
    }
}
