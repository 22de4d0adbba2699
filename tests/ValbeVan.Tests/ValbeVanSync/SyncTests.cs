/*
 * Tests the sync services against fake data services for the local and cloud contexts. The fakes
 * are seeded with canned rows and record every SQL text they are asked to query or execute. Each
 * test builds its fakes, a file logger that writes into a per-instance temp folder, and a
 * SyncContext. It then runs one service operation and checks the recorded Queried and Executed
 * lists. Where exact text would be brittle, the captured SQL is parsed with TSql150Parser and its
 * tree is checked. Dispose deletes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Sync;
using ValbeVan.Sync.Cloud;
using ValbeVan.Sync.Cloud.Services;
using ValbeVan.Sync.Core;
using FileProvider = ValbeVan.Backup.FileProvider;
using ValbeVan.Sync.Data.Cloud;
using ValbeVan.Sync.Data.Local;
using ValbeVan.Sync.Data.Local.Entities;
using ValbeVan.Tests.ValbeVanCore;
using Xunit;

namespace ValbeVan.Tests.ValbeVanSync
{
    public class SyncTests : IDisposable
    {
        /// <summary>
        /// The folder name carries a fresh GUID. xUnit creates a new class instance for each test,
        /// so every test logs into its own folder.
        /// </summary>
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

        static SyncContext NewContext(bool cloudActive, DateTime? lastDate = null)
        {
            // cloudActive sets both the business's CloudActive flag and the multi-store argument.
            // Outlet 2 is the only other outlet listed, and lastDate defaults to seven days ago.
            var limit = new BusinessLimit { Name = "Shop", CloudActive = cloudActive, Outlets = new List<BusinessOutlet>() };
            var essentials = new BusinessEssentials(new SyncToolVersion("1.2.19.4"), limit, false, cloudActive, false);
            var config = new AppConfig { OutletId = 1, SyncMode = SyncMode.Enabled };
            // CloudSync passes the business's cloud flag (with SyncMode.Enabled) as multi-store.
            return new SyncContext(essentials, config, new ValbeVan.Sync.Data.Cloud.Entities.Config { Version = "19" }, cloudActive,
                DateTime.Now, lastDate ?? DateTime.Now.AddDays(-7), DateTime.Now.AddDays(-90), new List<int> { 2 }, 100, true, true);
        }

        [Fact]
        public async Task OtherOutletsStocksAreDownloadedOnlyWhenTheBusinessHasCloudSync()
        {
            // With cloud sync off, nothing may be queried or executed. With it on, exactly one
            // cloud query for outlet 2 is expected. That query is followed by two local
            // executions: the first names product 'A' and the second inserts into OutletStocks.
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
        public async Task ASecondLedgerBalanceDownloadOnTheSameDayReplacesTheOutletsRows()
        {
            var local = NewLocal();
            var cloud = NewCloud("INSERT INTO OutletLedgerBalances (OutletId, Id, Credit, Debit, Balance, ReverseBal, Date) VALUES (2, 'L1', 5, 0, 5, -5, '01-Jan-2026 10:00:00.000')");

            // lastDate is today, as after an earlier download the same day. The expected single
            // script deletes outlet 2's rows first and then runs the downloaded insert, so a
            // repeat download replaces rows instead of adding them twice.
            await new BalanceSyncService(local, cloud, NewLogger(), NewContext(true, DateTime.Today)).DownloadLedgerBalancesAsync();

            Assert.Equal(new[] { "DELETE FROM OutletLedgerBalances WHERE OutletId = 2;\n\n" + cloud.Rows.Single() }, local.Executed);
        }

        [Fact]
        public async Task ACloudDatabaseThatCannotBeReadIsNotTakenForANewOne()
        {
            // The cloud context has no database to reach, so the check fails.
            var service = new SyncMaintenanceService(NewLocal(), NewCloud(), NewLogger(), NewContext(true));

            // Any exception type passes, because the failure comes from the unreachable cloud
            // database, not from a specific check.
            await Assert.ThrowsAnyAsync<Exception>(() => service.IsExistingCloudDBAsync());
        }

        [Fact]
        public async Task BatchUploadGivesThePrependedScriptTheFirstSlotOfTheFirstBatch()
        {
            var cloud = NewCloud();

            // Five scripts in batches of two, with a prepended script. The prepended script takes
            // one of the two slots in the first batch, joined by "\n", which gives "DELETE FROM
            // X;\ns1", "s2\ns3" and "s4\ns5".
            await SyncUtilities.ExecuteCloudBatchScriptAndLog(cloud, NewLogger(), new[] { "s1", "s2", "s3", "s4", "s5" }, 2, "items", "DELETE FROM X;");

            Assert.Equal(new[] { "DELETE FROM X;\ns1", "s2\ns3", "s4\ns5" }, cloud.Executed);
        }

        [Fact]
        public async Task AChangeQueuedWithoutATargetRunsOnTheCloudAndLeavesTheQueue()
        {
            // 008 queues its changes without a target: a row takes the table's default, and the upload reads
            // the queue by the columns the table has.
            var columns = new SchemaScriptTests.ColumnDefinitionCollector();
            SchemaScriptTests.ParseSchema(out _).Accept(columns);
            // Reads the default of BatchQueries.Target from the parsed schema. The default is a
            // parenthesised literal, which is parsed as an int and cast to SyncTarget, so the
            // queued row carries whatever target the schema gives by default.
            var target = (SyncTarget)int.Parse(((Literal)((ParenthesisExpression)columns.Columns["BatchQueries.Target"].DefaultConstraint.Expression).Expression).Value);
            var local = NewLocal(new BatchQuery { Id = 5, Query = "UPDATE Products SET Cost = 2 WHERE Id = '1-4'", Target = target });
            var cloud = NewCloud();

            await new TransferSyncService(local, cloud, NewLogger(), NewContext(true), new BatchQueryService(1, local, 10), null, (q, e) => Task.CompletedTask).UploadChangesAsync();

            // The query reaches the cloud with a terminating semicolon, and the queued row is then
            // deleted locally by its Id.
            Assert.Equal(new[] { "UPDATE Products SET Cost = 2 WHERE Id = '1-4';" }, cloud.Executed);
            Assert.Equal(new[] { "DELETE FROM BatchQueries WHERE Id = 5;" }, local.Executed);
            // Every qualified column reference in the local read query must name a column that
            // BatchQueries has in the schema.
            var read = new ResetViewsScriptTests.Collector<ColumnReferenceExpression>();
            new TSql150Parser(true).Parse(new StringReader(local.Queried.Single()), out _).Accept(read);
            Assert.All(read.Items.Where(x => x.MultiPartIdentifier != null), x => Assert.Contains("BatchQueries." + x.MultiPartIdentifier.Identifiers.Last().Value, columns.Columns.Keys));
        }

        [Fact]
        public async Task AnOldLogScriptIsRewrittenIntoValidSql()
        {
            var cloud = NewCloud();
            await new SyncMaintenanceService(NewLocal(), cloud, NewLogger(), NewContext(true)).UpdateExistingLogCommandsInCloudAsync();
            var update = (UpdateStatement)((TSqlScript)new TSql150Parser(true).Parse(new StringReader(cloud.Executed.Single()), out _)).Batches[0].Statements[0];
            // Applies the statement's nested REPLACE calls to one stored script, as SQL Server does.
            string Apply(ScalarExpression e, string script)
            {
                // A non-function expression is the stored column itself, so the script passes
                // through unchanged. Each call is treated as REPLACE(inner, find, with). The inner
                // call is applied first, and an empty find string leaves the text as it is.
                if (!(e is FunctionCall call)) return script;
                var text = Apply(call.Parameters[0], script);
                var find = ((StringLiteral)call.Parameters[1]).Value;
                return find.Length == 0 ? text : text.Replace(find, ((StringLiteral)call.Parameters[2]).Value);
            }

            // A sample old log script. The expected result swaps StaffId and ItemId for StaffUId
            // and ItemUId, drops PointOfSaleId, and unwraps the function calls down to their
            // quoted arguments.
            var rewritten = Apply(((AssignmentSetClause)update.UpdateSpecification.SetClauses[0]).NewValue,
                "INSERT INTO Logs (Description, Date, StaffId, PointOfSaleId, ItemId, OutletId, TypeId) \n" +
                "VALUES ('Stock taken', GETDATE(), dbo.GetUserId('admin'), dbo.GetFirstPointOfSale(), dbo.GetLocalProductId('P-1'), 1, 39)");

            Assert.Equal("INSERT INTO Logs (Description, Date, StaffUId, ItemUId, OutletId, TypeId) \n" +
                "VALUES ('Stock taken', GETDATE(), 'admin', 'P-1', 1, 39)", rewritten);
        }
    }
}
