using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ValbeVan.Common;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Sync;
using ValbeVan.Sync.Cloud;
using ValbeVan.Sync.Cloud.Services;
using ValbeVan.Sync.Core;
using FileProvider = ValbeVan.Backup.FileProvider;
using ValbeVan.Sync.Data.Cloud;
using ValbeVan.Sync.Data.Local;
using ValbeVan.Sync.Data.Local.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanSync
{
    public class SyncTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "valbevan-sync-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        FileLogger NewLogger() => new FileLogger(folder, "log", new FileProvider());

        static RecordingDataService<LocalDbContext> NewLocal(params object[] rows) =>
            new RecordingDataService<LocalDbContext>(RecordingDataService<LocalDbContext>.NewContext(o => new LocalDbContext(o)), rows);

        static RecordingDataService<CloudDbContext> NewCloud(params object[] rows) =>
            new RecordingDataService<CloudDbContext>(RecordingDataService<CloudDbContext>.NewContext(o => new CloudDbContext(o)), rows);

        static SyncContext NewContext(bool cloudActive)
        {
            var limit = new BusinessLimit { Name = "Shop", CloudActive = cloudActive, Outlets = new List<BusinessOutlet>() };
            var essentials = new BusinessEssentials(new SyncToolVersion("1.2.19.4"), limit, false, cloudActive, false);
            var config = new AppConfig { OutletId = 1, SyncMode = SyncMode.Enabled };
            // CloudSync passes the business's cloud flag (with SyncMode.Enabled) as multi-store.
            return new SyncContext(essentials, config, new ValbeVan.Sync.Data.Cloud.Entities.Config { Version = "19" }, cloudActive,
                DateTime.Now, DateTime.Now.AddDays(-7), DateTime.Now.AddDays(-90), new List<int> { 2 }, 100, true, true);
        }

        [Fact]
        public async Task OtherOutletsStocksAreDownloadedOnlyWhenTheBusinessHasCloudSync()
        {
            var local = NewLocal();
            var cloud = NewCloud("DELETE FROM OutletStocks WHERE OutletId = 2 AND ProductId = 'A'; INSERT ...");
            await new BalanceSyncService(local, cloud, NewLogger(), NewContext(false)).DownloadStocksAsync();
            Assert.Empty(cloud.Queried);
            Assert.Empty(local.Executed);

            await new BalanceSyncService(local, cloud, NewLogger(), NewContext(true)).DownloadStocksAsync();
            Assert.Single(cloud.Queried);
            Assert.Contains("WHERE OutletId = 2 GROUP BY OutletId, ProductId", cloud.Queried[0]);
            Assert.Equal(2, local.Executed.Count);
            Assert.Contains("ProductId = 'A'", local.Executed[0]);
            Assert.Contains("INSERT INTO OutletStocks", local.Executed[1]);
        }

        [Fact]
        public async Task BatchUploadGivesThePrependedScriptTheFirstSlotOfTheFirstBatch()
        {
            var cloud = NewCloud();

            await SyncUtilities.ExecuteCloudBatchScriptAndLog(cloud, NewLogger(), new[] { "s1", "s2", "s3", "s4", "s5" }, 2, "items", "DELETE FROM X;");

            Assert.Equal(new[] { "DELETE FROM X;\ns1", "s2\ns3", "s4\ns5" }, cloud.Executed);
        }
    }
}
