/*
 * Models one line of a sales cart (a product, service or combo) and works out its money figures
 * each time they are read. Gross is Price times Quantity, Discount comes from PercentDiscount, Net
 * subtracts the discount, and Tax and TotalWithTax build on Net. Wholesale packs are carried by
 * WholeSaleId and Threshold, the units per pack, which turn pack quantities into unit Stock and
 * pack prices into a unit RetailPrice. The line can be reduced to a SimpleCartItem copy. Each of
 * the three To* methods builds the record for its own item type and throws
 * InvalidOperationException when called on a line of another type.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Entities
{
    public class CartItem
    {
        /// <summary>
        /// These defaults make a plain single-unit line. WholeSaleId 0 means no pack, and Threshold
        /// 1 keeps Stock equal to Quantity and RetailPrice equal to Price.
        /// </summary>
        public CartItem()
        {
            WholeSaleId = 0;
            Threshold = 1;
        }
        /// <summary>
        /// Builds a line with no pack. existingId defaults to 0, and ToStock, ToJournalService and
        /// ToComboSale pass it on as the record id.
        /// </summary>
        public CartItem(int id, string description, double quantity, decimal price, bool priceAdjusted, decimal cost,
            int storeId, double availableQty, double totalAvailableQty, bool allowFraction, bool taxable, bool watched, TaxCalculationModes taxMode,
            decimal taxRate, CartItemType type, int manufacturerId, int categoryId, int departmentId, int existingId = 0)
        {
            Id = id;
            Description = description;
            Quantity = quantity;
            Price = price;
            Cost = cost;
            PercentDiscount = 0;
            StoreId = storeId;
            PriceAdjusted = priceAdjusted;
            AvailableQty = availableQty;
            TotalAvailableQty = totalAvailableQty;
            AllowFraction = allowFraction;
            Taxable = taxable;
            Watched = watched;
            TaxMode = taxMode;
            TaxRate = taxRate;
            Type = type;
            ManufacturerId = manufacturerId;
            CategoryId = categoryId;
            DepartmentId = departmentId;
            Threshold = 1;
            WholeSaleId = 0;
            ExistingId = existingId;
        }

        /// <summary>
        /// Builds a wholesale-pack line. threshold is the units per pack and price is the pack
        /// price, so RetailPrice and Stock convert back to single units.
        /// </summary>
        public CartItem(int id, string description, double quantity, decimal price, bool priceAdjusted, decimal cost,
            int storeId, double availableQty, double totalAvailableQty, bool allowFraction, bool taxable, bool watched, TaxCalculationModes taxMode,
            decimal taxRate, CartItemType type, int manufacturerId, int categoryId, int departmentId, double threshold, int wholeSaleId, string wholeSaleDescription, int existingId = 0)
        {
            Id = id;
            Description = description;
            Quantity = quantity;
            Price = price;
            Cost = cost;
            PercentDiscount = 0;
            StoreId = storeId;
            PriceAdjusted = priceAdjusted;
            AvailableQty = availableQty;
            TotalAvailableQty = totalAvailableQty;
            AllowFraction = allowFraction;
            Taxable = taxable;
            Watched = watched;
            TaxMode = taxMode;
            TaxRate = taxRate;
            Type = type;
            ManufacturerId = manufacturerId;
            CategoryId = categoryId;
            DepartmentId = departmentId;
            Threshold = threshold;
            WholeSaleId = wholeSaleId;
            WholeSaleDescription = wholeSaleDescription;
            ExistingId = existingId;
        }

        public CartItemType Type { get; set; }
        public int Id { get; set; }
        public int StoreId { get; set; }
        public int WholeSaleId { get; set; }
        public string Description { get; set; }
        public string WholeSaleDescription { get; set; }
        public int ExistingId { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// Uses the same format as CartStaffPickItem.Key, so the two can be matched. For Id 42 with
        /// no pack the key ends in "-42-0", led by the numeric value of Type, so one product sold
        /// loose and sold by pack gets two separate keys.
        /// </summary>
        public string Key => $"{(int)Type}-{Id}-{WholeSaleId}";//key = Type-ProductId-WholeSaleId

        public int ManufacturerId { get; set; }
        public int CategoryId { get; set; }
        public int DepartmentId { get; set; }
        public bool AllowFraction { get; set; }
        public bool Watched { get; set; }
        public bool Taxable { get; set; }
        public double Quantity { get; set; }
        public double AvailableQty { get; set; }
        public double TotalAvailableQty { get; set; }
        public double Threshold { get; set; }
        /// <summary>
        /// Units leaving stock: 2 packs with Threshold 12 give 24.
        /// </summary>
        public double Stock => Threshold * Quantity;
        public double SavedQuantity { get; set; }
        /// <summary>
        /// Quantity added since the last save: with SavedQuantity 3 and Quantity 5 this is 2.
        /// </summary>
        public double NewQuantity => Quantity - SavedQuantity;
        public decimal Cost { get; set; }
        public decimal Price { get; set; }

        public decimal Profit => Net - TotalCost;
        public string ProfitDisplay => $"[{Profit:N2}]";
        public decimal RetailPrice
        {
            get
            {
                // Gives the per-unit price of a pack: Price 120 over Threshold 12 gives 10. A
                // Threshold of 0 makes the decimal division throw DivideByZeroException, and a
                // Threshold beyond decimal's range makes the cast throw OverflowException. Both
                // are caught, and the pack price is returned unchanged.
                try
                {
                    return Price / (decimal)Threshold;
                }
                catch (Exception)
                {
                    return Price;
                }
            }
        }
        public decimal PercentDiscount { get; set; }
        public decimal TotalCost => Cost * (decimal)Quantity;
        public decimal Gross => Price * (decimal)Quantity;
        /// <summary>
        /// Math.Round with no digits rounds the discount to a whole amount, with halves going to
        /// the even number. Gross 105 at 10 percent is 10.5 and becomes 10, while Gross 115 at 10
        /// percent is 11.5 and becomes 12.
        /// </summary>
        public decimal Discount => PercentDiscount > 0 ? Math.Round(Gross * (PercentDiscount / 100)) : 0;
        public decimal Net => Gross - Discount;

        public decimal TaxRate { get; set; }
        public TaxCalculationModes TaxMode { get; set; }
        public decimal EnteredTax { get; set; }
        /// <summary>
        /// Worked out from Net on every read, so a change in price, quantity or discount also
        /// changes the tax.
        /// </summary>
        public decimal Tax => Shared.CalculateSalesTax(Taxable, TaxMode, TaxRate, Net);
        public decimal TotalWithTax
        {
            get
            {
                // Only IncludedOutright adds the tax on top of Net; in every other mode the total
                // is Net itself.
                if (TaxMode == TaxCalculationModes.IncludedOutright)
                {
                    return Net + Tax;
                }

                return Net;
            }
        }

        public bool ShowProfit { get; set; }
        public bool ShowPriceButton { get; set; }
        public bool Auto { get; set; }

        /// <summary>
        /// Builds a new, smaller copy on each read, keeping only the fields needed to rebuild the
        /// line later; Type is stored as its short number in TypeId.
        /// </summary>
        public SimpleCartItem SimpleCartItem
        {
            get
            {
                return new SimpleCartItem
                {
                    ProductId = Id,
                    WholeSaleId = WholeSaleId,
                    Description = Description,
                    Quantity = Quantity,
                    Price = Price,
                    TypeId = (short)Type,
                    PriceAdjusted = PriceAdjusted,
                    ComboString = ComboString,
                    PercentDiscount = PercentDiscount
                };
            }
        }

        public bool PriceAdjusted { get; set; }
        public string Code { get; set; }
        public string ComboString { get; set; }
        /// <summary>
        /// ComboString is the only storage. Each read parses a new list, so editing that list
        /// changes nothing until it is assigned back through the setter.
        /// </summary>
        public List<ComboItemModel> ComboItems
        {
            get
            {
                if (!string.IsNullOrEmpty(ComboString))
                    return Shared.StringToCombo(ComboString);

                return new List<ComboItemModel>();
            }
            set => ComboString = Shared.ComboToString(value);
        }

        public bool IsMeal { get; set; }

        /// <summary>
        /// Turns a product line into a stock-out record. StockId takes ExistingId, Price is the
        /// unit RetailPrice, and StockOut is the unit Stock, so a pack sale is written in single
        /// units while the pack itself is kept in StockWholeSale.
        /// </summary>
        public Stock ToStock(StockTypes type, int staffId, string username, DateTime date)
        {
            if (Type != CartItemType.Product)
                throw new InvalidOperationException("You are trying to do the impossible!");

            var stock = new Stock
            {
                StockId = ExistingId,
                StoreId = StoreId,
                Price = RetailPrice,
                StaffId = staffId,
                EnteredBy = username,
                EnteredOn = date,
                ProductId = Id,
                StockOut = Stock,
                StockIn = 0,
                TypeId = (int)type,
                PercentDiscount = PercentDiscount
            };

            // Pack details are attached only for wholesale lines, keeping the pack price and units
            // per pack beside the unit figures above.
            if (WholeSaleId > 0)
            {
                stock.StockWholeSale = new StockWholeSale
                {
                    WholeSaleId = WholeSaleId,
                    Price = Price,
                    Quantity = Threshold,
                    Description = WholeSaleDescription
                };
            }
            // A line whose tax is not above zero gets no StockTax record.
            if (Tax > 0)
            {
                stock.StockTax = new StockTax
                {
                    Tax = Tax,
                    TaxMode = TaxMode
                };
            }

            return stock;
        }

        /// <summary>
        /// Turns a service line into a journal entry. The cast to int drops any fraction of
        /// Quantity, so 2.7 becomes 2.
        /// </summary>
        public JournalService ToJournalService()
        {
            if (Type != CartItemType.Service)
                throw new InvalidOperationException("You are trying to do the impossible!");

            return new JournalService
            {
                Id = ExistingId,
                ServiceId = Id,
                Cost = Cost,
                Price = Price,
                Quantity = (int)Quantity,
                PercentDiscount = PercentDiscount,
                StoreId = StoreId
            };
        }

        /// <summary>
        /// Turns a combo line into a ComboSale, with one ComboOut stock record for each component
        /// parsed from ComboString. The sale's own Quantity is cut to an int, but the components
        /// use the full Quantity.
        /// </summary>
        public ComboSale ToComboSale(User user, DateTime date)
        {
            if (Type != CartItemType.Combo)
                throw new InvalidOperationException("You are trying to do the impossible!");

            var sale = new ComboSale
            {
                Id = ExistingId,
                Description = Description,
                Price = Price,
                Quantity = (int)Quantity,
                PercentDiscount = PercentDiscount,
                StoreId = StoreId
            };

            // Each component's StockOut is its per-combo quantity times the combos sold: 2 units
            // per combo and 3 combos give 6. Component stock is priced at the component's Cost,
            // not at a share of the combo price.
            if (!string.IsNullOrEmpty(ComboString))
                sale.ComboStocks.AddRange(ComboItems.Select(x => (new ComboStock()
                {
                    Stock = new Stock
                    {
                        StoreId = StoreId,
                        Price = x.Cost,
                        StaffId = user.UserId,
                        EnteredBy = user.Username,
                        EnteredOn = date,
                        ProductId = x.ProductId,
                        StockOut = x.Quantity * Quantity, //compute for the total
                        StockIn = 0,
                        TypeId = (int)StockTypes.ComboOut,
                        PercentDiscount = PercentDiscount
                    }
                })));

            // Meal lines also get a Meal record that starts as Pending.
            if (IsMeal)
                sale.Meal = new Meal
                {
                    Status = MealStatus.Pending,
                };

            return sale;
        }
    }
}
