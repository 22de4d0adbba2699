using System;
using System.Data;
using System.Data.Linq.Mapping;
using System.Data.Odbc;
using System.Linq;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class QueryResultReadTests
    {
        // Reads a query's result the way ExecuteQuery<T> does (DataContext.Translate, over the context's
        // mapping), with no server: the provider mode is fixed, so no server version is asked, and the
        // connection is no SqlConnection, so the compiled reader takes any DbDataReader.
        [Provider(typeof(System.Data.Linq.SqlClient.Sql2008Provider))]
        private class Reader : StoreDataContext
        {
            public Reader() : base(new OdbcConnection()) { }
        }

        private static DataTableReader Result(string[] columns, Type[] types, params object[][] rows)
        {
            var table = new DataTable();
            for (var i = 0; i < columns.Length; i++) table.Columns.Add(columns[i], types[i]);
            foreach (var row in rows) table.Rows.Add(row);
            return table.CreateDataReader();
        }

        [Fact]
        public void ServiceAndComboStocks_ReadTheirSummedLinesIntoServiceProduct()
        {
            // Shared.GetServiceStocks and both Shared.GetStocks of combos read "SELECT 0 AS ServiceId, ProductId,
            // CAST(SUM(Quantity) AS float) AS Quantity ... GROUP BY ProductId" into ServiceProduct: one line per product.
            var lines = new Reader().Translate<ServiceProduct>(Result(new[] { "ServiceId", "ProductId", "Quantity" },
                new[] { typeof(int), typeof(int), typeof(double) }, new object[] { 0, 5, 2d }, new object[] { 0, 6, 1.5d })).ToList();

            Assert.Equal(new[] { "5:2", "6:1.5" }, lines.Select(x => x.ProductId + ":" + x.Quantity));
        }

        [Fact]
        public void GiftPromo_ReadsItsGiftsWithTheirWholeQuantity()
        {
            // JournalFactory's gift promo reads "SELECT ProductId AS Id, Description, {qty} AS Quantity FROM Products
            // WHERE ..." into PromoGift, {qty} an int.
            var gift = new Reader().Translate<PromoGift>(Result(new[] { "Id", "Description", "Quantity" },
                new[] { typeof(int), typeof(string), typeof(int) }, new object[] { 5, "Mug", 2 })).Single();

            Assert.Equal((5, "Mug", 2d), (gift.Id, gift.Description, (double)gift.Quantity));
        }
    }
}
