/*
 * These tests follow the buy-two-get-one-free promo from a cart through
 * JournalFactory.AddBuyGetFreeItems to Cart.GetFreeStocks, the stock lines booked for free units.
 * Each builds a cart with one line of product 5 at price 100 and applies a PromoModel that lists
 * product 5. It then checks the single free stock line. The cases vary the bought quantity, the
 * stock and the NegativeStockType, and one round-trips the cart through SimpleCart and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class PromoTests
    {
        [Fact]
        public void BuyGetFree_PutsItsFreeUnitsInTheCartThatTheSaleBooks()
        {
            // BuyGetFreeDialog's promo: buy 2 of product 5, get one more free. The till applies it to
            // the cart (PromoHandler) and the sale books the cart's free items (GetFreeStocks).
            var cart = new Cart(1, 0, new User { UserId = 4, Username = "ann" }, new PointOfSale(), DateTime.Now, TaxCalculationModes.None, 0, false);
            // Five units are bought with 10 in stock under NegativeForAll. Two complete pairs give
            // 2 free units, as the assertion at 420 expects, and the odd fifth unit earns none.
            cart.AddItem(new CartItem(5, "Item", 5, 100, false, 50, 1, 10, 10, false, false, false, TaxCalculationModes.None, 0, CartItemType.Product, 0, 0, 0),
                Enumerable.Empty<Price>(), false, false, NegativeStockType.NegativeForAll);
            var promo = Promo.CreateBuyGetFreePromo("Buy 2 get 1 free", ProductSelectMode.SelectedProducts, 2, new List<string> { "1-5" });

            global::ValbeVan.JournalFactory.AddBuyGetFreeItems(cart, new PromoModel(promo, new List<int> { 5 }, new List<int>(), new List<int>()), NegativeStockType.NegativeForAll);

            var free = cart.GetFreeStocks().Single();
            Assert.Equal(5, free.ProductId);
            Assert.Equal(2d, free.StockOut);
            // A free unit is booked as a full-discount stock line of its own type rather than as
            // an ordinary sale line.
            Assert.Equal(100m, free.PercentDiscount);
            Assert.Equal((int)StockTypes.InvoicedFreeAsPromo, free.TypeId);
        }

        [Fact]
        public void BuyGetFree_GivesItsUnitWhenNegativeStockIsMainOnly()
        {
            // NegativeStockType Limited checks every unit against the stock the cart line holds.
            var cart = Sale(2, 10, NegativeStockType.Limited);

            // Two units are bought with 10 in stock under Limited. One pair earns one free unit,
            // and the line's stock is enough to supply it.
            global::ValbeVan.JournalFactory.AddBuyGetFreeItems(cart, BuyTwoGetOne(), NegativeStockType.Limited);

            Assert.Equal(1d, cart.GetFreeStocks().Single().StockOut);
        }

        [Fact]
        public void BuyGetFree_HeldCartComesBackWithItsFreeUnit()
        {
            // The till holds Cart.SimpleCart; its recall (Sales Index RetrieveSimpleCart) adds each held
            // line and free line back with its own quantity as available, then runs PromoHandler.
            var held = Sale(2, 10, NegativeStockType.None);
            global::ValbeVan.JournalFactory.AddBuyGetFreeItems(held, BuyTwoGetOne(), NegativeStockType.None);

            // The recalled line takes the held quantity as its only stock, matching how the recall
            // adds each held line with its own quantity as available.
            var recalled = Sale(held.SimpleCart.Items.Single().Quantity, held.SimpleCart.Items.Single().Quantity, NegativeStockType.None);
            foreach (var x in held.SimpleCart.FreeItems)
                recalled.AddFreeItem(new CartItem(x.ProductId, x.Description, x.Quantity, x.Price, false, 50, 1, x.Quantity, x.Quantity, false, false, false, TaxCalculationModes.None, 0, CartItemType.Product, 0, 0, 0),
                    false, true, NegativeStockType.None);
            // The free line restored from the held cart is cleared before the promo runs again.
            // The assertion then expects a single free stock of 1, not two.
            recalled.ClearAutoFreeItems();
            global::ValbeVan.JournalFactory.AddBuyGetFreeItems(recalled, BuyTwoGetOne(), NegativeStockType.None);

            Assert.Equal(1d, recalled.GetFreeStocks().Single().StockOut);
        }

        /// <summary>
        /// The helper passes the stock value in both stock positions of CartItem and true as
        /// AddItem's fourth argument, where the first test passes false.
        /// </summary>
        private static Cart Sale(double quantity, double stock, NegativeStockType negativeStockType)
        {
            var cart = new Cart(1, 0, new User { UserId = 4, Username = "ann" }, new PointOfSale(), DateTime.Now, TaxCalculationModes.None, 0, false);
            cart.AddItem(new CartItem(5, "Item", quantity, 100, false, 50, 1, stock, stock, false, false, false, TaxCalculationModes.None, 0, CartItemType.Product, 0, 0, 0),
                Enumerable.Empty<Price>(), false, true, negativeStockType);
            return cart;
        }

        /// <summary>
        /// Each call builds a new PromoModel, so the held and recalled runs share no promo object.
        /// </summary>
        private static PromoModel BuyTwoGetOne()
        {
            return new PromoModel(Promo.CreateBuyGetFreePromo("Buy 2 get 1 free", ProductSelectMode.SelectedProducts, 2, new List<string> { "1-5" }), new List<int> { 5 }, new List<int>(), new List<int>());
        }
    }
}
