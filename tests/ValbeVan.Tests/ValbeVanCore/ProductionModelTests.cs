using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class ProductionModelTests
    {
        [Fact]
        public void ToProduction_GivesTheInputsAndOutputsAsTheRowsStocksSaves()
        {
            // As the Productions screen and the front desk's kitchen request build one from a formula.
            var production = new ProductionModel
            {
                BatchNo = "B1",
                Type = ProductionType.Core,
                Inputs = new List<ProductionItem> { new ProductionItem { ProductId = 7, Cost = 2.5M, Quantity = 4 } },
                Outputs = new List<ProductionItem> { new ProductionItem { ProductId = 9, Cost = 12M, Quantity = 2, IsOutput = true } }
            }.ToProduction();

            // Stocks.Save(Production) inserts these rows; StartProduction and FinalizeProduction read them.
            var rows = ((IEnumerable)typeof(Production).GetProperty("ProductionStocks").GetValue(production)).Cast<ProductionStock>().ToList();
            Assert.Equal(new[] { (7, false, 4.0, 2.5M), (9, true, 2.0, 12M) }, rows.Select(x => (x.ProductId, x.IsOutput, x.Quantity, x.Cost)));
        }
    }
}
