using System;
using System.Data;
using System.Data.Linq.Mapping;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Reflection;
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

        // Answers every command with the next of the given results, as SQL Server would answer the query.
        private class Answering : System.Data.Common.DbConnection
        {
            public readonly System.Collections.Generic.Queue<DataTableReader> Results = new System.Collections.Generic.Queue<DataTableReader>();
            public readonly System.Collections.Generic.List<System.Data.Common.DbCommand> Executed = new System.Collections.Generic.List<System.Data.Common.DbCommand>();
            private class Command : System.Data.Common.DbCommand
            {
                public Answering Answers;
                public override string CommandText { get; set; }
                public override int CommandTimeout { get; set; }
                public override CommandType CommandType { get; set; }
                public override UpdateRowSource UpdatedRowSource { get; set; }
                public override bool DesignTimeVisible { get; set; }
                protected override System.Data.Common.DbConnection DbConnection { get; set; }
                protected override System.Data.Common.DbTransaction DbTransaction { get; set; }
                protected override System.Data.Common.DbParameterCollection DbParameterCollection { get; } = new OdbcCommand().Parameters;
                protected override System.Data.Common.DbParameter CreateDbParameter() => new OdbcParameter();
                protected override System.Data.Common.DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => Answers.Results.Dequeue();
                public override int ExecuteNonQuery() { Answers.Executed.Add(this); return 0; }
                public override object ExecuteScalar() => null;
                public override void Cancel() { }
                public override void Prepare() { }
            }
            protected override System.Data.Common.DbCommand CreateDbCommand() => new Command { Answers = this };
            public override string ConnectionString { get; set; } = "";
            public override string Database => "storedb";
            public override string DataSource => "";
            public override string ServerVersion => "10.0";
            public override ConnectionState State => ConnectionState.Open;
            public override void ChangeDatabase(string databaseName) { }
            public override void Open() { }
            public override void Close() { }
            protected override System.Data.Common.DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotSupportedException();
        }

        [Fact]
        public void AttendanceGroup_DeletedFromItsScreen_IsRemoved()
        {
            // AttendanceGroups' Delete hands its AttendanceGroup row to Payrolls.Delete; no payroll staff is in the group.
            var connection = new Answering();
            connection.Results.Enqueue(Result(new[] { "Count" }, new[] { typeof(int) }, new object[] { 0 }));

            new ValbeVan.Repository.Payrolls().Delete(new AttendanceGroup { GroupId = 7, Description = "Day" }, new StoreDataContext(connection));

            var command = connection.Executed.Single();
            Assert.Equal(("DELETE FROM AttendanceGroups WHERE GroupId = @p0", (object)7),
                (command.CommandText, command.Parameters[0].Value));
        }

        [Fact]
        public void ComboStocks_OfOneSaleEachTakeTheirOwnSummedQuantity()
        {
            // JournalFactory reads each combo's component stocks through Shared.GetStocks on the sale's one context:
            // "SELECT 0 AS ServiceId, ProductId, CAST(SUM(Quantity) AS float) AS Quantity ... GROUP BY ProductId".
            // Two combos holding the same product each take their own quantity of it.
            var connection = new Answering();
            var db = new StoreDataContext(connection);
            var user = new User { UserId = 7, Username = "admin" };
            foreach (var quantity in new[] { 2d, 3d })
                connection.Results.Enqueue(Result(new[] { "ServiceId", "ProductId", "Quantity" }, new[] { typeof(int), typeof(int), typeof(double) }, new object[] { 0, 5, quantity }));

            var first = new[] { new ComboItemModel { ProductId = 5, Quantity = 1 } }.GetStocks(2, 1, DateTime.Today, user, db).Single();
            var second = new[] { new ComboItemModel { ProductId = 5, Quantity = 1 } }.GetStocks(3, 1, DateTime.Today, user, db).Single();

            Assert.Equal((5, 2d, 5, 3d), (first.ProductId, first.StockOut, second.ProductId, second.StockOut));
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

        [Fact]
        public void StockSummary_PivotFillsTheMovementsAndOpeningTheScreenBinds()
        {
            // Report.GetStockSummary reads its pivot ("SELECT *, (...) AS Opening, (...) AS Closing FROM (...) PIVOT
            // (SUM(Quantity) FOR [Type] IN ([Adjust_In],[Sales])) AS P", one column per seeded StockTypes description)
            // into InventorySummary; a product with no sales line has NULL there. The screen binds members by name.
            var connection = new Answering();
            connection.Results.Enqueue(Result(new[] { "ProductId", "StoreId", "Store", "Code", "Description", "Unit", "Category", "Department", "Manufacturer", "Tags", "Adjust_In", "Sales", "Opening", "Closing" },
                new[] { typeof(int), typeof(int), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(double), typeof(double), typeof(double), typeof(double) },
                new object[] { 5, 1, "Main", "P1", "Mug", "pc", "Cups", "Home", "Acme", "P1 Mug", 3d, DBNull.Value, 10d, 13d }));

            var row = new StoreDataContext(connection).ExecuteQuery<InventorySummary>("SELECT * FROM vw_Stocks PIVOT (SUM(Quantity) FOR [Type] IN ([Adjust_In],[Sales])) AS P").Single();

            Assert.Equal(new object[] { "P1", 3d, null, 10d }, new[] { "Code", "Adjust_In", "Sales", "Opening" }.Select(x => typeof(InventorySummary).GetProperty(x)?.GetValue(row)));
        }

        [Fact]
        public void PaymentJournals_ReadEveryColumnTheListBinds()
        {
            // Account.GetPaymentJournals reads "SELECT * FROM vw_Transactions WHERE ..." into Transaction; the Payments
            // list binds (and its headers sort by) these members.
            var date = new DateTime(2024, 5, 2);
            var row = new Reader().Translate<Transaction>(Result(new[] { "JournalId", "ReceiptNo", "Remarks", "Date", "EnteredBy", "Amount", "Tags", "Transactor", "Type" },
                new[] { typeof(int), typeof(string), typeof(string), typeof(DateTime), typeof(string), typeof(decimal), typeof(string), typeof(string), typeof(string) },
                new object[] { 9, "PV-9", "rent", date, "admin", 150m, "PV-9 Ade", "Ade", "Supplier Payment" })).Single();

            Assert.Equal(new object[] { date, "PV-9", "Ade", "Supplier Payment", 150m, "rent", "admin" },
                new[] { "Date", "ReceiptNo", "Transactor", "Type", "Amount", "Remarks", "EnteredBy" }.Select(x => typeof(Transaction).GetProperty(x)?.GetValue(row)));
        }

        [Fact]
        public void DashboardMonthlySales_OfAMidMonthDateEndEachMonthOnItsLastDay()
        {
            // Report.GetBIDashboard totals twelve months of vw_Sales for today's date; each month's BETWEEN range
            // is the month itself, whatever day of it today is.
            var connection = new Answering();
            connection.Results.Enqueue(Result(new[] { "IndexNo", "Id", "NValue" }, new[] { typeof(int), typeof(string), typeof(decimal) }));
            var db = new StoreDataContext(connection) { Log = new StringWriter() };

            typeof(ValbeVan.Repository.Report).GetMethod("GetMonthlySales", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new DateTime(2024, 3, 15), db });

            Assert.Contains("BETWEEN '01/Mar/2024' AND '31/Mar/2024 23:59:59'", db.Log.ToString());
        }

        [Fact]
        public void StoreStock_ReadsTheLastSuppliersUniversalId()
        {
            // vw_Products gives LastSupplierUId as the last supplier's transactor UniversalId, a text like every UId column.
            var stock = new Reader().Translate<ValbeVan.Data.StoreStockModel>(Result(new[] { "ProductId", "LastSupplierId", "LastSupplierUId" },
                new[] { typeof(int), typeof(int), typeof(string) }, new object[] { 5, 3, "5d1c6a2e-0b7f-4c59-9a51-3f2e8d0c7b11" })).Single();

            Assert.Equal(new object[] { 3, "5d1c6a2e-0b7f-4c59-9a51-3f2e8d0c7b11" },
                new[] { "LastSupplierId", "LastSupplierUId" }.Select(x => typeof(ValbeVan.Data.StoreStockModel).GetProperty(x).GetValue(stock)));
        }
    }
}
