/*
 * Checks that the zero-stocks script from Shared labels its two rows with stock types that agree
 * with vw_StockInTypes in the embedded reset-views script. The type used for stock coming in must
 * be listed there, and the type used for stock going out must not be.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class ZeroStocksScriptTests
    {
        [Fact]
        public void ZeroStocks_NegativeRowsComeInAndPositiveRowsGoOut_AsTheStockTypeViewsRead()
        {
            var assembly = typeof(global::ValbeVan.Shared).Assembly;
            var name = assembly.GetManifestResourceNames().First(x => x.ToLower() == "valbevan.scripts.resetviews.sql");
            string views;
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(name))) views = reader.ReadToEnd();
            // Captures the numbers inside that view's TypeId IN (...); the match cannot cross a
            // semicolon, so another view's list is never picked up.
            var inTypes = Regex.Match(views, @"CREATE VIEW dbo\.\[vw_StockInTypes\][^;]*TypeId IN \(([\d, ]+)\)").Groups[1].Value
                .Split(',').Select(x => int.Parse(x.Trim())).ToList();

            var script = global::ValbeVan.Shared.GetZeroStocksScript(1, new global::ValbeVan.Entities.User { UserId = 1 });
            var types = Regex.Matches(script, @"(\S+) AS StockIn, (\S+) AS StockOut, (\d+) AS TypeId").Cast<Match>().ToList();

            Assert.Equal(2, types.Count);
            Assert.Contains(int.Parse(types.Single(m => m.Groups[2].Value == "0").Groups[3].Value), inTypes);
            Assert.DoesNotContain(int.Parse(types.Single(m => m.Groups[1].Value == "0").Groups[3].Value), inTypes);
        }
    }
}
