using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class ProductionModelTests
    {
        private static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

        private static object Get(object target, string property) =>
            target.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

        [Fact]
        public void SavedLines_TakeTheirProductionsId()
        {
            // As the Productions screen and the front desk's kitchen request build one for Stocks.Save(Production).
            var production = new ProductionModel
            {
                BatchNo = "B1",
                Type = ProductionType.Core,
                Inputs = new List<ProductionItem> { new ProductionItem { ProductId = 7, Cost = 2.5M, Quantity = 4 } },
                Outputs = new List<ProductionItem> { new ProductionItem { ProductId = 9, Cost = 12M, Quantity = 2, IsOutput = true } }
            }.ToProduction();

            // Save inserts the production; LINQ to SQL finds its lines through the set and, once the
            // production's IDENTITY Id is read back, copies it into each line before inserting it
            // (its tracked objects' SynchDependentData, run here without a server).
            var db = new StoreDataContext("Data Source=none");
            db.Productions.InsertOnSubmit(production);
            db.GetChangeSet();
            production.Id = 41;
            // (the context's own Services, not its table of that name)
            var services = typeof(System.Data.Linq.DataContext).GetProperty("Services", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(db);
            var tracker = Get(services, "ChangeTracker");
            var rows = production.ProductionStocks.ToList();
            foreach (var row in rows)
                Call(Call(tracker, "GetTrackedObject", row), "SynchDependentData");

            // StartProduction and FinalizeProduction read the lines by their ProductionId.
            Assert.Equal(new[] { (41, 7, false), (41, 9, true) }, rows.Select(x => (x.ProductionId, x.ProductId, x.IsOutput)));
        }
    }
}
