/*
 * Checks the SQL text from two generators: the web product upload, fed preset rows through
 * RecordingDataService, and the cloud stock download, built from OutletStock entities. The
 * assertions match exact fragments, newline characters included.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValbeVan.Sync.Cloud;
using ValbeVan.Sync.Data.Cloud.Entities;
using ValbeVan.Sync.Data.Local;
using ValbeVan.Sync.Web.SqlGenerators;
using Xunit;

namespace ValbeVan.Tests.ValbeVanSync
{
    public class SqlGeneratorTests
    {
        [Fact]
        public async Task WebProductUploadSplitsRowsIntoBatchesOfAThousandThenDeactivatesUnstampedProducts()
        {
            // 1001 rows is one past a thousand, so the second batch holds only row 1001.
            var rows = Enumerable.Range(1, 1001).Select(i => $"({i}, 'P{i}')").ToArray<object>();
            var local = new RecordingDataService<LocalDbContext>(RecordingDataService<LocalDbContext>.NewContext(o => new LocalDbContext(o)), rows);

            // The arguments 7 and 2 appear in the scripts as the outlet id and as @safeQty.
            var scripts = await ProductUploadSqlGenerator.Generate(local, 7, 2);

            // The generator reads the online products view exactly once, however many batches
            // follow.
            Assert.Single(local.Queried);
            Assert.Contains("FROM vw_OnlineProducts", local.Queried[0]);
            // Three scripts come back: rows 1 to 1000 in @TempProducts_1, row 1001 in
            // @TempProducts_2, and then the update that deactivates products.
            Assert.Equal(3, scripts.Count);
            Assert.Contains("DECLARE @safeQty int = 2;", scripts[0]);
            Assert.Contains("INSERT INTO @TempProducts_1", scripts[0]);
            Assert.Contains("(1000, 'P1000')", scripts[0]);
            Assert.DoesNotContain("(1001, 'P1001')", scripts[0]);
            Assert.Contains("AND target.OutletId = 7;", scripts[0]);
            Assert.Contains("INSERT INTO @TempProducts_2", scripts[1]);
            Assert.Contains("VALUES\n(1001, 'P1001')\n", scripts[1]);
            Assert.Contains("UPDATE Products\nSET Active = 0", scripts[2]);
        }

        [Fact]
        public void CloudStockDownloadReplacesEachOutletProductRowWithQuotesDoubled()
        {
            var sql = SqlGenerator.GenerateQuery(new List<OutletStock>
            {
                new OutletStock { OutletId = 3, ProductId = "O'Neil-1", Quantity = 12.5m, DailyRate = 0.5m }
            });

            // Each stock row becomes a DELETE and then an INSERT keyed on outlet and product. The
            // apostrophe in O'Neil-1 is doubled, and the decimals print as 12.5 and 0.5.
            Assert.Equal("DELETE FROM OutletStocks WHERE OutletId = 3 AND ProductId = 'O''Neil-1';\n" +
                         "INSERT INTO OutletStocks (OutletId, ProductId, Quantity, DailyRate) VALUES (3, 'O''Neil-1', 12.5, 0.5);\n", sql);
        }
    }
}
