/*
 * Checks two SQL generators: GetUniversalId refuses to build an id when no outlet is given, and
 * GlobalProductsSqlGenerator turns a product list into MERGE statements, with 1,001 products
 * giving two statements and quotes in text escaped.
 */
using System;
using System.Linq;
using ValbeVan.Common;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class SqlGeneratorTests
    {
        [Fact]
        public void GetUniversalId_WithoutOutletThrows()
        {
            Assert.Throws<InvalidOperationException>(() => global::ValbeVan.SyncSqlGenerator.GetUniversalId(12, null));
        }

        [Fact]
        public void GlobalProducts_AreMergedInBatchesOfAThousand()
        {
            var products = new GlobalProducts { Timestamp = new DateTime(2024, 1, 2) };
            // Product 1001 is the one row past the first thousand, so it lands in the second
            // statement; its apostrophe must appear doubled there.
            products.Products.AddRange(Enumerable.Range(1, 1001).Select(i => new GlobalProduct { Id = i, Code = "C" + i, Description = "O'Neil " + i }));

            var statements = global::ValbeVan.GlobalProductsSqlGenerator.Generate(products);

            Assert.Equal(2, statements.Count);
            Assert.All(statements, s => Assert.Contains("MERGE INTO ValbeVanGlobalProducts", s));
            Assert.Contains("'O''Neil 1001'", statements[1]);
        }
    }
}
