using System;
using System.Linq;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class CartTests
    {
        // As the till builds it (006 Common.GetCart, Sales Index): the mode and rate come from
        // the stored sales settings.
        private static Cart Sale(AppConfig config, decimal price)
        {
            var mode = (TaxCalculationModes)config.TaxCalculationMode;
            var cart = new Cart(1, 0, new User(), new PointOfSale(), DateTime.Now, mode, config.TaxRate, false);
            cart.AddItem(new CartItem(5, "Item", 1, price, false, 50, 1, 10, 10, false, true, false, mode, config.TaxRate, CartItemType.Product, 0, 0, 0),
                Enumerable.Empty<Price>(), false, false, NegativeStockType.NegativeForAll);
            return cart;
        }

        [Fact]
        public void TotalWithTax_FollowsTheStoredTaxSetting()
        {
            // SalesSettingsDialog stores the index of its None / Inclusive / Exclusive choice.
            var exclusive = Sale(new AppConfig { TaxCalculationMode = 2, TaxRate = 10 }, 100);
            var inclusive = Sale(new AppConfig { TaxCalculationMode = 1, TaxRate = 10 }, 110);

            Assert.Equal(10m, exclusive.TotalTax);
            Assert.Equal(110m, exclusive.TotalWithTax);
            Assert.Equal(110m, exclusive.Items.Single().TotalWithTax);
            Assert.Equal(10m, Math.Round(inclusive.TotalTax, 2));
            Assert.Equal(110m, inclusive.TotalWithTax);
        }

        [Fact]
        public void GetStocks_BooksTheTillsLinesAsSales()
        {
            // JournalFactory saves these lines; Journal.AllItems, the receipt and vw_Sales read type Sales.
            var stocks = Sale(new AppConfig { TaxCalculationMode = 0 }, 100).GetStocks();

            Assert.Equal((int)StockTypes.Sales, Assert.Single(stocks).TypeId);
        }

        [Fact]
        public void TableTempJournal_HoldsWhatATablesLaterSaveCopiesToItsJournal()
        {
            // Stocks.UpdateTableSales copies from a later save's temporary journal the stocks of type Combo or
            // ServiceCombo: the cart's product lines, and its services' stock (Shared.GetServiceStocks, which needs SQL Server).
            var cart = Sale(new AppConfig { TaxCalculationMode = 0 }, 100);
            var journal = global::ValbeVan.JournalFactory.GetTableTempJournal(cart, cart.User, null, DateTime.Now, new AppConfig { NegativeStockType = NegativeStockType.NoWarn });

            Assert.Equal(StockTypes.Combo, Assert.Single(journal.Stocks).Type);
            Assert.Equal(StockTypes.ServiceOut, StockTypes.ServiceCombo);
        }

        [Fact]
        public void KeypadQuantity_ReplacesALinesQuantityWithinTheStock()
        {
            // The pre-sales screen's keypad sets the line's quantity (replaceQty) under the stock check:
            // 10 in stock, the line holds 6 and is set to 5.
            var cart = new Cart(1, 0, new User(), new PointOfSale(), DateTime.Now, TaxCalculationModes.None, 0, false);
            CartItem Line(double quantity) => new CartItem(5, "Item", quantity, 100, false, 50, 1, 10, 10, false, true, false, TaxCalculationModes.None, 0, CartItemType.Product, 0, 0, 0);
            cart.AddItem(Line(6), Enumerable.Empty<Price>(), false, true, NegativeStockType.NoWarn);

            cart.AddItem(Line(5), Enumerable.Empty<Price>(), true, true, NegativeStockType.NoWarn);

            Assert.Equal(5d, cart.Items.Single().Quantity);
        }
    }
}
