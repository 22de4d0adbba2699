using System.Linq;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class PendingTransferTests
    {
        [Fact]
        public void PendingMovement_HandsItsLinesToReceiveStocks()
        {
            // Stocks.MoveProducts saves a pending movement with one stock-out line per product; GetPendingTransfers
            // lists it through ToGeneralPendingTransfer, and ReceiveStocksDialog shows that transfer's Items.
            var movement = new Movement { MoveId = 3, MovementNo = "M000003", StatusId = 0 };
            movement.MovementItems.Add(new MovementItem { Stock = new Stock { Product = new Product { ProductId = 5, Description = "Sugar" }, StockOut = 2, Price = 1.5m } });
            movement.MovementItems.Add(new MovementItem { Stock = new Stock { Product = new Product { ProductId = 6, Description = "Salt" }, StockOut = 4, Price = 0.5m } });

            var items = movement.ToGeneralPendingTransfer().Items;

            Assert.Equal(new[] { (5, "Sugar", 2d, 1.5m, true), (6, "Salt", 4d, 0.5m, true) },
                items.Select(x => (x.ProductId, x.Product, x.Quantity, x.Price, x.CanReceive)));
        }
    }
}
