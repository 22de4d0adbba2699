using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Sales
{
    /// <summary>
    /// Shows a gift promo's free items in the cart while it is built, the same way the sale is
    /// posted: the net total of the qualifying items earns whole multiples of Threshold of each
    /// main gift, the rest of the cart multiples of RestThreshold of each rest gift. A buy-get-free
    /// promo's free units are put in the same way (JournalFactory.AddBuyGetFreeItems).
    /// </summary>
    public static class PromoHandler
    {
        public static Cart UpdatePromo(Cart cart, PromoModel promo, List<StoreSalesItem> salesItems)
        {
            cart.ClearAutoFreeItems();
            JournalFactory.AddBuyGetFreeItems(cart, promo, App.Config.NegativeStockType);
            if (promo?.Promo == null || !promo.Promo.Active || promo.Promo.Type != PromoType.Gift) return cart;

            var items = cart.GetProductAndServices();
            var total = items.Sum(x => x.Net);
            decimal main;
            switch (promo.Promo.SelectMode)
            {
                case ProductSelectMode.All:
                    main = total;
                    break;
                case ProductSelectMode.Department:
                    main = items.Where(x => promo.SelectIds.Contains(x.DepartmentId)).Sum(x => x.Net);
                    break;
                case ProductSelectMode.Category:
                    main = items.Where(x => promo.SelectIds.Contains(x.CategoryId)).Sum(x => x.Net);
                    break;
                case ProductSelectMode.Manufacturer:
                    main = items.Where(x => promo.SelectIds.Contains(x.ManufacturerId)).Sum(x => x.Net);
                    break;
                case ProductSelectMode.SelectedProducts:
                    main = items.Where(x => x.Type == CartItemType.Product && promo.SelectIds.Contains(x.Id)).Sum(x => x.Net);
                    break;
                default:
                    return cart;
            }
            var rest = promo.Promo.SelectMode == ProductSelectMode.All ? decimal.Zero : total - main;

            AddGifts(cart, promo.MainGiftIds, main, promo.Promo.Threshold, salesItems);
            if (promo.RestGiftIds.Count > 0) AddGifts(cart, promo.RestGiftIds, rest, promo.Promo.RestThreshold, salesItems);
            return cart;
        }

        private static void AddGifts(Cart cart, List<int> giftIds, decimal sum, decimal threshold, List<StoreSalesItem> salesItems)
        {
            if (threshold <= 0 || sum < threshold) return;
            var quantity = Math.Floor(sum / threshold);
            foreach (var itm in salesItems.Where(x => x.CartItemType == CartItemType.Product && giftIds.Contains(x.Id)))
            {
                var gift = new CartItem(itm.Id, itm.Description, (double)quantity, itm.Price, false, itm.CostPrice, itm.StoreId, itm.Quantity, itm.TotalStocks, itm.AllowFractions, itm.Taxable, itm.Watched, (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, itm.CartItemType, itm.ManufacturerId, itm.CategoryId, itm.DepartmentId, 0)
                {
                    Auto = true
                };
                cart.AddFreeItem(gift, true, false, App.Config.NegativeStockType);
            }
        }
    }
}
