/*
 * Keeps a sale's lines in two lists: charged lines (products, services, combos, expenses) in
 * _items and promotional free products in _freeItems. Gross, Discount, TotalTax and Profit are
 * summed from the charged lines on every read, so free lines never reach those totals. When stock
 * is checked, a product's paid units and its free units are counted together against one available
 * quantity. Product lines are repriced through GetPackPrice as their quantity changes, unless the
 * price was adjusted by hand. The lines are turned into stock movements, journal services, combo
 * sales or a SimpleCart snapshot for saving and restoring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    public class Cart : BaseCart
    {
        /// <summary>
        /// Promotional lines, each with PercentDiscount 100. Only AddFreeItem adds to this list,
        /// and it accepts products only.
        /// </summary>
        private List<CartItem> _freeItems;
        /// <summary>
        /// Charged lines. StripOldItems and ClearExpenses replace this list with a filtered copy
        /// instead of editing it in place.
        /// </summary>
        private List<CartItem> _items;
        /// <summary>
        /// Only stored here. The setter pushes the value to the lines present at that moment, and
        /// lines added later keep their own discount.
        /// </summary>
        private decimal percentageDiscount;
        /// <summary>
        /// Starts with empty line, free-line, coupon and invoice-box lists. PickingItems and
        /// DeliveryInfo stay null until they are assigned.
        /// </summary>
        public Cart(int storeId, int profileId, User user, PointOfSale pos, DateTime date, TaxCalculationModes taxMode, decimal taxRate, bool addCostOfSales)
            : base(storeId, taxMode, taxRate)
        {
            ProfileId = profileId;
            User = user;
            POS = pos;
            Date = date;
            IncludeCostOfSales = addCostOfSales;
            _items = new List<CartItem>();
            _freeItems = new List<CartItem>();
            Coupons = new List<Coupon>();
            TaxMode = taxMode;
            TaxRate = taxRate;
            InvoiceBoxes = new List<ListItem>();
        }
        public User User { get; internal set; }
        public PointOfSale POS { get; internal set; }
        public List<Coupon> Coupons { get; set; }
        public decimal AmountTendered { get; set; }
        /// <summary>
        /// Net comes from the base class. It goes negative when more is tendered than owed: Net 100
        /// and AmountTendered 120 give -20.
        /// </summary>
        public decimal Balance => Net - AmountTendered;
        /// <summary>
        /// Sums charged lines only, so free promotional units add nothing here.
        /// </summary>
        public decimal Profit => _items.Sum(x => x.Profit);
        public string ProfitDisplay => $"[{Profit:N2}]";
        public int JournalId { get; set; }
        public int LayawayId { get; set; }
        public int InvoiceId { get; set; }
        public int ProfileId { get; set; }
        public string PreSaleCode { get; set; }
        public User Preseller { get; set; }
        public int DispenserId { get; set; }
        /// <summary>
        /// Comma-separated user ids, parsed by GetCheckerIds.
        /// </summary>
        public string CheckerIds { get; set; }
        public string Location { get; set; }
        public List<CartStaffPickItem> PickingItems { get; set; }
        public List<ListItem> InvoiceBoxes { get; set; }
        public User Discounter { get; set; }
        public User CreditAuthorizer { get; set; }
        public User WatchlistAuthorizer { get; set; }
        public string Comments { get; set; }
        public DateTime Date { get; set; }
        public bool IncludeCostOfSales { get; set; }
        public bool Delivered { get; set; }
        public bool PrintWaybill { get; set; }
        public bool IsModified { get; set; }
        public bool HasFreeItems()
        {
            return _freeItems.Any();
        }
        /// <summary>
        /// Read-only view of the current list object. After ClearFreeItems or ClearAutoFreeItems, a
        /// reference taken earlier still points to the old list.
        /// </summary>
        public IReadOnlyList<CartItem> FreeItems => _freeItems;
        /// <summary>
        /// Returns a new list. Since AddFreeItem stores only products, this matches every free
        /// line.
        /// </summary>
        public IReadOnlyList<CartItem> GetFreeProducts()
        {
            return _freeItems.Where(x => x.Type == CartItemType.Product).ToList();
        }
        /// <summary>
        /// Counts charged lines, not units, and leaves free lines out.
        /// </summary>
        public int ItemsCount => _items.Count;
        public bool HasItems()
        {
            return _items.Any();
        }
        public bool HasProducts()
        {
            return _items.Exists(x => x.Type == CartItemType.Product);
        }

        public bool HasServices()
        {
            return _items.Exists(x => x.Type == CartItemType.Service);
        }

        public bool HasCombos()
        {
            return _items.Exists(x => x.Type == CartItemType.Combo);
        }

        public bool HasExpenseItems()
        {
            return _items.Exists(x => x.Type == CartItemType.Expense);
        }
        public IReadOnlyList<CartItem> GetProducts()
        {
            return _items.Where(x => x.Type == CartItemType.Product).ToList();
        }
        public IReadOnlyList<CartItem> GetProductAndServices()
        {
            return _items.Where(x => x.Type == CartItemType.Product || x.Type == CartItemType.Service).ToList();
        }
        public IReadOnlyList<CartItem> GetServices()
        {
            return _items.Where(x => x.Type == CartItemType.Service).ToList();
        }

        public IReadOnlyList<CartItem> GetCombos()
        {
            return _items.Where(x => x.Type == CartItemType.Combo).ToList();
        }

        public IReadOnlyList<CartItem> GetExpenseItems()
        {
            return _items.Where(x => x.Type == CartItemType.Expense).ToList();
        }
        /// <summary>
        /// Same caveat as FreeItems: StripOldItems and ClearExpenses swap the list behind any
        /// reference held earlier.
        /// </summary>
        public IReadOnlyList<CartItem> Items => _items;
        public override decimal Gross => _items.Sum(x => x.Gross);
        /// <summary>
        /// Setting 10 sets PercentDiscount to 10 on each current charged line. Free lines are not
        /// touched and stay at 100.
        /// </summary>
        public decimal PercentageDiscount
        {
            get => percentageDiscount;
            set
            {
                percentageDiscount = value;
                foreach (var cartItem in _items)
                {
                    cartItem.PercentDiscount = value;
                }
            }
        }
        public override decimal Discount => _items.Sum(x => x.Discount);
        public override decimal TotalTax => _items.Sum(x => x.Tax);
        /// <summary>
        /// Each paid product becomes an outgoing stock movement under the cart's User and Date. A
        /// null User throws NullReferenceException here.
        /// </summary>
        public List<Stock> GetStocks()
        {
            return GetProducts().Select(x => x.ToStock(StockTypes.Out, User.UserId, User.Username, Date)).ToList();
        }
        /// <summary>
        /// Free units leave stock with their own movement type, separate from the paid movements of
        /// GetStocks.
        /// </summary>
        public List<Stock> GetFreeStocks()
        {
            return GetFreeProducts().Select(x => x.ToStock(StockTypes.InvoicedFreeAsPromo, User.UserId, User.Username, Date)).ToList();
        }
        /// <summary>
        /// Builds a new snapshot on every read. CustomerId falls back to 0 when the base Customer
        /// is null.
        /// </summary>
        public SimpleCart SimpleCart
        {
            get
            {
                return new SimpleCart()
                {
                    CustomerId = Customer?.Id ?? 0,
                    CustomerName = Customer?.Name,
                    LayawayId = LayawayId,
                    InvoiceId = InvoiceId,
                    PriceProfileId = ProfileId,
                    Items = _items.Select(x => x.SimpleCartItem).ToList() ?? new List<SimpleCartItem>(),
                    // The automatic free units are not kept: PromoHandler gives them again for the restored lines.
                    FreeItems = _freeItems.Where(x => !x.Auto).Select(x => x.SimpleCartItem).ToList() ?? new List<SimpleCartItem>()
                };
            }
        }
        /// <summary>
        /// One journal service per service line.
        /// </summary>
        public List<JournalService> GetJournalServices()
        {
            return GetServices().Select(x => x.ToJournalService()).ToList();
        }
        /// <summary>
        /// Each combo line becomes a combo sale stamped with the cart's User and Date.
        /// </summary>
        public List<ComboSale> GetComboSales()
        {
            return GetCombos().Select(x => x.ToComboSale(User, Date)).ToList();
        }
        /// <summary>
        /// Affects only lines already in the cart.
        /// </summary>
        public void SetShowProfit(bool value)
        {
            _items.ForEach(x => { x.ShowProfit = value; });
        }
        public void SetShowPriceButton(bool value)
        {
            _items.ForEach(x => { x.ShowPriceButton = value; });
        }
        public DeliveryModel DeliveryInfo { get; set; }
        public string TableName { get; set; }
        #region Cart Item methods
        /// <summary>
        /// Forces every charged line, of any type, to quantity 1 without repricing through
        /// GetPackPrice.
        /// </summary>
        public void SetLabMode()
        {
            _items.ForEach(x => { x.Quantity = 1; });
        }
        /// <summary>
        /// The copy must happen before the filter. A line with NewQuantity 0 first gets Quantity 0
        /// and is then dropped, while NewQuantity 3 keeps the line at 3.
        /// </summary>
        public void StripOldItems()
        {
            _items.ForEach(x => { x.Quantity = x.NewQuantity; });
            _items = _items.Where(x => x.Quantity > 0).ToList();
        }
        /// <summary>
        /// Adds or merges a product or service line by Key. Services skip the stock check.
        /// NegativeForAll turns the check off. NegativeForMainOnly on a product forces the check
        /// against TotalAvailableQty instead of AvailableQty. Units already given free for the same
        /// product Id count toward the limit. A quantity of zero or less throws before any check.
        /// </summary>
        public void AddItem(CartItem model, IEnumerable<Price> prices, bool replaceQuantity, bool checkQuantity, NegativeStockType negativeStockType)
        {
            if (model.Type == CartItemType.Service)
            {
                checkQuantity = false;
            }
            if (model.Quantity <= 0)
            {
                throw new InvalidOperationException("Quantity cannot be zero or less");
            }
            var totalAvailableQty = model.AvailableQty;
            if (negativeStockType == NegativeStockType.NegativeForAll)
            {
                checkQuantity = false;
            }

            if (negativeStockType == NegativeStockType.NegativeForMainOnly && model.Type == CartItemType.Product)
            {
                checkQuantity = true;
                totalAvailableQty = model.TotalAvailableQty;
            }
            CartItem cartItem;
            var quantityAdded = GetFreeQuantityAdded(model.Id);
            if (_items.Exists(x => x.Key == model.Key))
            {
                cartItem = _items.First(x => x.Key == model.Key);
                // The check uses model.Stock for the incoming units. Example: 2 in cart, Stock 3,
                // 1 free and a limit of 5 gives 2+3+1=6, which throws. With replaceQuantity the
                // existing 2 is ignored, giving 4, which passes.
                if (checkQuantity && (replaceQuantity ? 0 : cartItem.Quantity) + model.Stock + quantityAdded > totalAvailableQty)
                {
                    throw new InvalidOperationException("Available quantity exceeded for \n- " + model.Description);
                }
                // With replaceQuantity the line takes the model's quantity. Without it the two
                // quantities are added.
                cartItem.Quantity = replaceQuantity ? model.Quantity : cartItem.Quantity + model.Quantity;
                cartItem.Price = model.Price;
                cartItem.AvailableQty = totalAvailableQty;
            }
            else
            {
                // For a new line, the model's Stock plus the free units of the same product are
                // compared with the limit.
                if (checkQuantity)
                {
                    var availablQtysMoreThanThreshold = _items.Where(x => x.Key == model.Key).Sum(x => x.Stock);
                    if (availablQtysMoreThanThreshold + model.Stock + quantityAdded > totalAvailableQty)
                    {
                        throw new InvalidOperationException("Available quantity exceeded for \n- " + model.Description);
                    }
                }
                cartItem = new CartItem()
                {
                    Type = model.Type,
                    StoreId = model.StoreId,
                    Price = model.Price,
                    Cost = model.Cost,
                    Id = model.Id,
                    Quantity = model.Quantity,
                    Description = model.Description,
                    WholeSaleDescription = model.WholeSaleDescription,
                    WholeSaleId = model.WholeSaleId,
                    Threshold = model.Threshold,
                    AvailableQty = totalAvailableQty,
                    PriceAdjusted = model.PriceAdjusted,
                    Watched = model.Watched,
                    Taxable = model.Taxable,
                    TaxRate = model.TaxRate,
                    TaxMode = TaxMode,
                    ExistingId = model.ExistingId,
                    ManufacturerId = model.ManufacturerId,
                    CategoryId = model.CategoryId,
                    DepartmentId = model.DepartmentId,
                    SavedQuantity = model.SavedQuantity
                };
                _items.Add(cartItem);
            }
            // Runs after the quantity is final, so the merged quantity picks the pack tier.
            // model.Price is the fallback when no tier applies.
            cartItem.Price = GetPackPrice(cartItem, prices, model.Price);
        }
        /// <summary>
        /// Expense lines match on ItemId and type, not on Key. A quantity of zero or less becomes 1
        /// instead of throwing. A merge adds the quantity and overwrites cost, price and remarks
        /// but keeps the line's Taxable setting. Tax rate comes from the cart, not the expense.
        /// </summary>
        public void AddItem(Expense model, string remarks, bool isTaxable = false)
        {
            if (model.Quantity <= 0)
            {
                model.Quantity = 1;
            }
            if (_items.Exists(x => x.Id == model.ItemId && x.Type == CartItemType.Expense))
            {
                var cartItem = _items.First(x => x.Id == model.ItemId && x.Type == CartItemType.Expense);
                cartItem.Quantity += model.Quantity;
                cartItem.Cost = model.Cost;
                cartItem.Price = model.Amount;
                cartItem.Remarks = remarks;
            }
            else
            {
                var cartItem = new CartItem()
                {
                    Type = CartItemType.Expense,
                    Cost = model.Cost,
                    Price = model.Amount,
                    Id = model.ItemId,
                    Quantity = model.Quantity,
                    Description = model.Description,
                    Remarks = remarks,
                    Taxable = isTaxable,
                    TaxRate = TaxRate,
                    TaxMode = TaxMode
                };

                _items.Add(cartItem);
            }

        }
        /// <summary>
        /// Each call adds a new combo line and never merges. The stock check is done by the combo
        /// model for its component items under the given negativeStockType, and the exception lists
        /// every component that is out of stock.
        /// </summary>
        public void AddItem(ComboModel model, bool checkQuantity, NegativeStockType negativeStockType)
        {
            if (model.Quantity <= 0)
            {
                throw new InvalidOperationException("Quantity cannot be zero or less");
            }
            if (checkQuantity && model.HasOutOfStock(negativeStockType))
            {
                throw new InvalidOperationException("Available quantity exceeded for\n\n-" +
                    string.Join("\n- ", model.Items.Where(x => x.IsOutOfStock(negativeStockType)).Select(x => x.Description)));
            }
            // Id is the number of combo lines plus one, so a third combo gets 3. The line is
            // untaxed, and PriceAdjusted is true when the combo price differs from the sum of its
            // items.
            var cartItem = new CartItem()
            {
                Id = _items.Count(x => x.Type == CartItemType.Combo) + 1,
                Type = CartItemType.Combo,
                StoreId = model.StoreId,
                Price = model.Price,
                Cost = model.TotalCost,
                Quantity = model.Quantity,
                Description = model.Description,
                WholeSaleDescription = "",
                WholeSaleId = 0,
                Threshold = 1,
                AvailableQty = 1,
                PriceAdjusted = model.Price != model.TotalPrice,
                Watched = false,
                Taxable = false,
                TaxRate = 0m,
                TaxMode = TaxMode,
                ComboItems = model.Items,
                IsMeal = model.IsMeal,
                ExistingId = model.ExistingId,
                SavedQuantity = model.SavedQuantity
            };
            _items.Add(cartItem);
        }
        /// <summary>
        /// An unknown key is ignored. A blocked increase also returns silently, without an
        /// exception. Example: 4 paid, 1 free and availableQty 5 gives 4+1+1=6&gt;5, so nothing
        /// changes. Lines that are not products always increase.
        /// </summary>
        public void IncreaseQty(string key, IEnumerable<Price> prices, bool checkQuantity, NegativeStockType negativeStockType, double availableQty, double totalAvailableQty)
        {
            if (_items.Exists(x => x.Key == key))
            {
                var cartItem = _items.First(x => x.Key == key);
                var quantityAdded = GetFreeQuantityAdded(cartItem.Id);
                if (negativeStockType == NegativeStockType.NegativeForAll)
                {
                    checkQuantity = false;
                }

                if (negativeStockType == NegativeStockType.NegativeForMainOnly && cartItem.Type == CartItemType.Product)
                {
                    checkQuantity = true;
                    availableQty = totalAvailableQty;
                }

                if (!checkQuantity || cartItem.Type != CartItemType.Product || cartItem.Quantity + quantityAdded + 1 <= availableQty)
                {
                    cartItem.Quantity += 1;
                    // The line's current price is the fallback, so crossing a pack threshold
                    // lowers the price while staying under keeps it.
                    cartItem.Price = GetPackPrice(cartItem, prices, cartItem.Price);
                }
            }
        }
        /// <summary>
        /// The quantity never drops below 1; at 1 the call does nothing. retailPrice is the
        /// fallback, so falling below the smallest pack tier returns the line to retail.
        /// </summary>
        public void DecreaseQty(string key, decimal retailPrice, IEnumerable<Price> prices)
        {
            if (_items.Exists(x => x.Key == key))
            {
                var cartItem = _items.First(x => x.Key == key);
                if (cartItem.Quantity - 1 >= 1)
                {
                    cartItem.Quantity -= 1;
                    cartItem.Price = GetPackPrice(cartItem, prices, retailPrice);
                }
            }
        }
        /// <summary>
        /// A hand-adjusted price is always kept. Tiers apply only when WholeSaleId is 0 and prices
        /// is not empty. The tier with the largest Quantity not above the line quantity wins. With
        /// tiers 6 at 9.00 and 12 at 8.50, quantity 10 gets 9.00, and quantity 3 matches none and
        /// gets existingPrice.
        /// </summary>
        private decimal GetPackPrice(CartItem cartItem, IEnumerable<Price> prices, decimal existingPrice)
        {
            if (cartItem.PriceAdjusted)
            {
                return cartItem.Price;
            }
            if (cartItem.WholeSaleId == 0 && cartItem.PriceAdjusted == false && prices.Any())
            {
                var packPrice = prices.Where(x => cartItem.Quantity >= x.Quantity).OrderByDescending(x => x.Quantity);
                if (packPrice.Any())
                {
                    return packPrice.First().Value;
                }
            }
            return existingPrice;
        }
        /// <summary>
        /// A missing key is ignored. The given price is used only when no pack tier matches.
        /// </summary>
        public void UpdateItemPrice(string key, List<Price> prices, decimal price)
        {
            var cartItem = _items.FirstOrDefault(x => x.Key == key);
            if (cartItem != null)
            {
                cartItem.Price = GetPackPrice(cartItem, prices, price);
            }

        }
        /// <summary>
        /// Free lines have no tiers, so the price is set directly. Their 100 percent discount is
        /// left as it is.
        /// </summary>
        public void UpdateFreeItemPrice(string key, decimal price)
        {
            var cartItem = _freeItems.FirstOrDefault(x => x.Key == key);
            if (cartItem != null)
            {
                cartItem.Price = price;
            }

        }

        /// <summary>
        /// Index into Items. An out-of-range index throws ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveItem(int index)
        {
            _items.RemoveAt(index);
        }

        public void RemoveItem(string key)
        {
            // First throws InvalidOperationException when no line has this key.
            _items.Remove(_items.First(x => x.Key == key));
        }
        public void ClearExpenses()
        {
            // Keeps every non-expense line, in order, in a new list.
            _items = _items.Where(x => x.Type != CartItemType.Expense).ToList();
        }
        public List<int> GetCheckerIds()
        {
            if (!string.IsNullOrEmpty(CheckerIds))
            {
                // Duplicates are removed. An entry that is empty or not numeric, as in "3,,4",
                // makes Convert.ToInt32 throw FormatException.
                return CheckerIds.Split(',').Select(x => Convert.ToInt32(x)).Distinct().ToList();
            }
            return new List<int>();
        }
        public void SetUser(User user)
        {
            User = user;
        }
        #endregion
        #region Free Items
        /// <summary>
        /// Paid quantity of the first product line with this Id, or 0 if there is none. The
        /// free-item methods use it so that paid units count against the free limit.
        /// </summary>
        private double GetQuantityAdded(int id)
        {
            return _items.FirstOrDefault(x => x.Type == CartItemType.Product && x.Id == id)?.Quantity ?? 0;
        }
        /// <summary>
        /// Mirror of GetQuantityAdded over the free list. The paid-item methods use it.
        /// </summary>
        private double GetFreeQuantityAdded(int id)
        {
            return _freeItems.FirstOrDefault(x => x.Type == CartItemType.Product && x.Id == id)?.Quantity ?? 0;
        }
        /// <summary>
        /// Calls for anything other than a product return without adding. Stock rules match
        /// AddItem, with the same product's paid units counted in. A merge also resets
        /// PercentDiscount to 100 so the line stays free.
        /// </summary>
        public void AddFreeItem(CartItem model, bool replaceQuantity, bool checkQuantity, NegativeStockType negativeStockType)
        {
            if (model.Type != CartItemType.Product)
            {
                return;
            }
            if (model.Quantity <= 0)
            {
                throw new InvalidOperationException("Quantity cannot be zero or less");
            }
            var totalAvailableQty = model.AvailableQty;
            if (negativeStockType == NegativeStockType.NegativeForAll)
            {
                checkQuantity = false;
            }

            if (negativeStockType == NegativeStockType.NegativeForMainOnly)
            {
                checkQuantity = true;
                totalAvailableQty = model.TotalAvailableQty;
            }
            var quantityAdded = GetQuantityAdded(model.Id);
            if (_freeItems.Exists(x => x.Key == model.Key))
            {
                var cartItem = _freeItems.First(x => x.Key == model.Key);
                if (checkQuantity && (replaceQuantity ? 0 : cartItem.Quantity) + model.Stock + quantityAdded > totalAvailableQty)
                {
                    throw new InvalidOperationException("Available quantity exceeded for \n- " + model.Description);
                }
                cartItem.Quantity = replaceQuantity ? model.Quantity : cartItem.Quantity + model.Quantity;
                cartItem.Price = model.Price;
                cartItem.AvailableQty = totalAvailableQty;
                cartItem.PercentDiscount = 100m;
            }
            else
            {
                if (checkQuantity)
                {
                    var availablQtysMoreThanThreshold = _freeItems.Where(x => x.Key == model.Key).Sum(x => x.Stock);
                    if (availablQtysMoreThanThreshold + model.Stock + quantityAdded > totalAvailableQty)
                    {
                        throw new InvalidOperationException("Available quantity exceeded for \n- " + model.Description);
                    }
                }
                var cartItem = new CartItem()
                {
                    Type = model.Type,
                    StoreId = model.StoreId,
                    Price = model.Price,
                    Cost = model.Cost,
                    Id = model.Id,
                    Quantity = model.Quantity,
                    Description = model.Description,
                    WholeSaleDescription = model.WholeSaleDescription,
                    WholeSaleId = model.WholeSaleId,
                    Threshold = model.Threshold,
                    AvailableQty = totalAvailableQty,
                    PriceAdjusted = model.PriceAdjusted,
                    Watched = model.Watched,
                    Taxable = model.Taxable,
                    TaxRate = model.TaxRate,
                    TaxMode = TaxMode,
                    ExistingId = model.ExistingId,
                    SavedQuantity = model.SavedQuantity,
                    PercentDiscount = 100m,
                    Auto = model.Auto
                };
                _freeItems.Add(cartItem);
            }
        }
        /// <summary>
        /// Same rules as IncreaseQty, with paid units of the same product counted in and no
        /// repricing. A blocked increase is silent.
        /// </summary>
        public void IncreaseFreeQty(string key, bool checkQuantity, NegativeStockType negativeStockType, double availableQty, double totalAvailableQty)
        {
            if (_freeItems.Exists(x => x.Key == key))
            {
                var cartItem = _freeItems.First(x => x.Key == key);
                var quantityAdded = GetQuantityAdded(cartItem.Id);
                if (negativeStockType == NegativeStockType.NegativeForAll)
                {
                    checkQuantity = false;
                }

                if (negativeStockType == NegativeStockType.NegativeForMainOnly && cartItem.Type == CartItemType.Product)
                {
                    checkQuantity = true;
                    availableQty = totalAvailableQty;
                }

                if (!checkQuantity || cartItem.Type != CartItemType.Product || cartItem.Quantity + quantityAdded + 1 <= availableQty)
                {
                    cartItem.Quantity += 1;
                }
            }
        }
        /// <summary>
        /// The quantity stops at 1. Use RemoveFreeItem to drop the line.
        /// </summary>
        public void DecreaseFreeQty(string key)
        {
            if (_freeItems.Exists(x => x.Key == key))
            {
                var cartItem = _freeItems.First(x => x.Key == key);
                if (cartItem.Quantity - 1 >= 1)
                {
                    cartItem.Quantity -= 1;
                }
            }
        }
        public void RemoveFreeItem(string key)
        {
            // First throws InvalidOperationException when no free line has this key.
            _freeItems.Remove(_freeItems.First(x => x.Key == key));
        }
        public void ClearFreeItems()
        {
            _freeItems = new List<CartItem>();
        }
        /// <summary>
        /// Keeps hand-added free lines and drops the automatic ones, matching what SimpleCart
        /// saves.
        /// </summary>
        public void ClearAutoFreeItems()
        {
            _freeItems = _freeItems.Where(x => !x.Auto).ToList();
        }

        #endregion
    }
}
