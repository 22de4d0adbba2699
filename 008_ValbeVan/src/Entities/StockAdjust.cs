/*
 * Models a stock count, or stock adjustment, as plain in-memory objects. AdjustItem and
 * StockCountItemModel compare a counted quantity with a reference stock. They split the difference
 * into a gain or a loss, each valued at unit cost, and Adjust and StockCountSessionModel add these
 * up over their item lists. StockCountSessionModel is built from a StockCountSessionComboModel of
 * data views: each item view is paired with the count records whose ItemId matches it. Each
 * StockCountItemModel then keeps its CountedStock and CurrentStock in step with its Counts list
 * through AddNewCount and UpdateCount.
 */
namespace ValbeVan.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class TempPurchaseItemModel
    {
        public int ProductId { get; set; }
        public double Quantity { get; set; }
        public DateTime? Expiry { get; set; }
    }

    public class TempAdjustItemModel
    {
        public int ProductId { get; set; }
        public double TimeStock { get; set; }
        public double TimeCount { get; set; }
        public double CurrentStock { get; set; }
        public DateTime? Expiry { get; set; }

        public double GetAdjustFactor()
        {
            // Change between the stock recorded at count time and the quantity counted then. For
            // example, TimeStock 10 and TimeCount 8 give -2.
            return this.TimeCount - this.TimeStock;
        }

        public double GetNewCount()
        {
            // Applies the count-time change to today's stock, so later movements are kept. For
            // example, CurrentStock 15 with a factor of -2 gives 13.
            return this.CurrentStock + this.GetAdjustFactor();
        }
    }

    public class Adjust
    {
        public Adjust()
        {
            Items = new List<AdjustItem>();
        }
        public Store Store { get; set; }
        public List<AdjustItem> Items { get; set; }
        /// <summary>
        /// Both totals are recomputed from Items on every read, so they follow any later edit to
        /// item counts.
        /// </summary>
        public decimal TotalGain { get { return Items.Sum(x => x.Gain); } }
        public decimal TotalLoss { get { return Items.Sum(x => x.Loss); } }
    }

    public class AdjustItem
    {
        private DateTime? expiryDate;

        /// <summary>
        /// ExistingStock and CountedStock both start at the product quantity, so a new item has
        /// Difference 0 and Status "None" until a count is entered.
        /// </summary>
        public AdjustItem(LocationProduct x)
        {
            this.ProductId = x.ProductId;
            this.Code = x.Code;
            this.Description = x.Description;
            this.Cost = x.CostPrice;
            this.Price = x.Price;
            this.ExistingStock = x.Quantity;
            this.CountedStock = x.Quantity;
            this.Unit = x.Unit;
            this.Tags = x.Tags;
        }

        public int Index { get; set; }
        public int ProductId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public double ExistingStock { get; set; }
        public double CountedStock { get; set; }
        public double Difference { get { return CountedStock - ExistingStock; } }
        public decimal ExistingValue { get { return (decimal)ExistingStock * Cost; } }
        public decimal NewValue { get { return (decimal)CountedStock * Cost; } }
        /// <summary>
        /// QuantityGain and QuantityLoss split Difference into two non-negative parts, and at most
        /// one of them is non-zero. For example, existing 5 and counted 8 give a gain of 3 and a
        /// loss of 0.
        /// </summary>
        public double QuantityGain { get { return CountedStock>ExistingStock ? CountedStock - ExistingStock: 0; } }
        public double QuantityLoss { get { return CountedStock<ExistingStock ? ExistingStock - CountedStock : 0; } }
        /// <summary>
        /// Valued at unit Cost. With the gain of 3 above and Cost 2.50, Gain is 7.50, Loss is 0 and
        /// Balance is 7.50.
        /// </summary>
        public decimal Gain { get { return (decimal)QuantityGain * Cost; } }
        public decimal Loss { get { return (decimal)QuantityLoss * Cost; } }
        public decimal Balance { get { return Gain-Loss; } }
        public decimal Cost { get; set; }
        public string Status { get { 
                if (Difference == 0) return "None";
                return Difference > 0?"Gain":"Loss";
            } }
        /// <summary>
        /// The stored date is returned only while the item shows a gain; otherwise it reads as
        /// null. The stored value is kept, so it reappears if the count rises again.
        /// </summary>
        public DateTime? ExpiryDate { get { return QuantityGain>0? expiryDate:null; } set { expiryDate = value; }  }
        public decimal Price { get; set; }
        public string Tags { get; set; }
        /// <summary>
        /// "No" covers both zero and negative cost.
        /// </summary>
        public string HasCostStatus { get { return Cost <= 0 ? "No" : "Yes"; } }
        public int CategoryId { get; set; }
        /// <summary>
        /// AdjustItem keeps no count records, so the caller supplies the Counted flag.
        /// </summary>
        public StockCountExportItemModel ToStockCountExportItemModel(bool counted = false)
        {
            return new StockCountExportItemModel
            {
                Code = Code,
                Description = Description,
                Price = Price,
                Unit = Unit,
                Count = CountedStock,
                Counted = counted
            };
        }

        public override string ToString()
        {
            return this.Description;
        }
    }

    public class StockCountSessionStoreModel
    {
        public StockCountSessionStoreModel(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }

        public string Name { get; }
    }

    public class StockCountSessionStockModel
    {
        /// <summary>
        /// Setters are internal, so code outside the assembly can only read these values.
        /// </summary>
        public int ProductId { get; internal set; }
        public decimal CostPrice { get; internal set; }
        public double Quantity { get; internal set; }
    }

    public class StockCountSessionModel
    {

        public StockCountSessionModel()
        {
            Items = new List<StockCountItemModel>();
        }

        /// <summary>
        /// Each item view gets the count views whose ItemId equals its Id. A null LocationId
        /// becomes the pseudo-location with Id -1 named "All Locations".
        /// </summary>
        public StockCountSessionModel(StockCountSessionComboModel sessionCombo)
        {
            Id = sessionCombo.Session.Id;
            Store = new StockCountSessionStoreModel(sessionCombo.Session.StoreId, sessionCombo.Session.Store);
            Items = sessionCombo.Items.Select(x => new StockCountItemModel(x, sessionCombo.Counts.Where(o => o.ItemId == x.Id))).ToList();
            SelectionMode = ValbeVan.Enums.StockCountSelectionModes.Parse(sessionCombo.Session.SelectionMode);
            SelectedItems = sessionCombo.Session.Selections;
            Location = sessionCombo.Session.LocationId.HasValue ? new StockCountSessionStoreModel(sessionCombo.Session.LocationId.Value, sessionCombo.Session.Location) : new StockCountSessionStoreModel(-1, "All Locations");
        }

        public int Id { get; set; }
        public StockCountSessionStoreModel Store { get; set; }
        public StockCountSessionStoreModel Location { get; set; }
        public ValbeVan.Enums.StockCountSelectionModes SelectionMode { get; set; }
        public string SelectedItems { get; set; }
        public List<StockCountItemModel> Items { get; set; }
        public decimal TotalGain { get { return Items.Sum(x => x.Gain); } }
        public decimal TotalLoss { get { return Items.Sum(x => x.Loss); } }

        public List<DisplaySummaryItem> SummaryItems
        {
            get
            {
                // The list is rebuilt on each read. Entry 4 counts every count record across all
                // items, not the number of items. Entries 5 to 7 round each item's value to 2
                // decimals before summing, using Math.Round's default midpoint-to-even rule, so
                // they can differ slightly from TotalLoss and TotalGain.
                return new List<DisplaySummaryItem>
                {
                    new DisplaySummaryItem { Id = 1, Description = "No of Products", Value = Items.Count },
                    new DisplaySummaryItem { Id = 2, Description = "No of Products Adjusted", Value = Items.Count(x=>x.Counted) },
                    new DisplaySummaryItem { Id = 3, Description = "No of Products Not Adjusted", Value = Items.Count(x=> !x.Counted) },
                    new DisplaySummaryItem { Id = 4, Description = "No of Adjustments", Value = Items.SelectMany(x=>x.Counts).Count() },
                    new DisplaySummaryItem { Id = 5, Description = "Estimated Loss", Value = Items.Sum(x=> Math.Round(x.Loss,2)) },
                    new DisplaySummaryItem { Id = 6, Description = "Estimated Gain", Value = Items.Sum(x=> Math.Round(x.Gain, 2)) },
                    new DisplaySummaryItem { Id = 7, Description = "Difference", Value = Items.Sum(x=> Math.Round(x.Balance, 2)) }
                };
            }
        }
    }

    public class StockCountExportItemModel
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public decimal Price { get; set; }
        public double Count { get; set; }
        public bool Counted { get; set; }
    }

    /// <summary>
    /// Holds one session view with all its item views and count views, ready for the
    /// StockCountSessionModel constructor to pair them.
    /// </summary>
    public class StockCountSessionComboModel
    {
        public StockCountSessionComboModel(Data.StockCountSessionView session, List<Data.StockCountItemView> items, List<Data.StockItemCountView> counts)
        {
            this.Session = session;
            this.Items = items;
            this.Counts = counts;
        }

        public Data.StockCountSessionView Session { get; }
        public List<Data.StockCountItemView> Items { get; }
        public List<Data.StockItemCountView> Counts { get; }

    }

    /// <summary>
    /// Pairs a single item view with its count views, for the StockCountItemModel constructor that
    /// chains to the view-based one.
    /// </summary>
    public class StockCountItemComboModel
    {
        public StockCountItemComboModel(Data.StockCountItemView item, List<Data.StockItemCountView> counts)
        {
            this.Item = item;
            this.Counts = counts;
        }

        public Data.StockCountItemView Item { get; }
        public List<Data.StockItemCountView> Counts { get; }


    }

    public class StockCountItemModel
    {
        private DateTime? expiryDate;
        /// <summary>
        /// Counts must never be null, because Counted, TypeId and the count methods all read it.
        /// </summary>
        public StockCountItemModel()
        {
            Counts = new List<StockCountItemCountModel>();
        }

        public StockCountItemModel(StockCountItemComboModel itemCombo):this(itemCombo.Item, itemCombo.Counts)
        {}

        /// <summary>
        /// Null LastCurrentStock, CountedStock and LocationId become 0, and an empty Location
        /// becomes "No Location".
        /// </summary>
        public StockCountItemModel(Data.StockCountItemView item, IEnumerable<Data.StockItemCountView> counts)
        {
            Id = item.Id;
            ProductId = item.ProductId;
            Code = item.Code;
            Description = item.Description;
            Unit = item.Unit;
            Cost = item.CostPrice;
            Price = item.Price;
            InitialStock = item.InitialStock;
            CurrentStock = item.LastCurrentStock.GetValueOrDefault();
            CountedStock = item.CountedStock.GetValueOrDefault();
            Counts = counts.Select(x => new StockCountItemCountModel(x)).ToList();
            LocationId = item.LocationId.GetValueOrDefault();
            Location = string.IsNullOrEmpty(item.Location)? "No Location" : item.Location;
            // Builds a space-separated search text from description, code, location, category,
            // department and manufacturer. string.Join writes null parts as empty strings.
            Tags = string.Join(" ", new[] {Description, Code, Location, item.Category, item.Department, item.Manufacturer});
        }
        public int Index { get; set; }
        public int Id { get; set; }
        public int ProductId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public decimal Cost { get; set; }
        public decimal Price { get; set; }
        public int LocationId { get; set; }
        public string Location { get; set; }
        public double InitialStock { get; set; }
        public double CurrentStock { get; set; }
        public double CountedStock { get; set; }
        public List<StockCountItemCountModel> Counts { get; set; }
        /// <summary>
        /// Stays 0 until at least one count exists. After that it measures the counted stock
        /// against CurrentStock, the stock snapshot taken with the latest count.
        /// </summary>
        public double Adjustment { get { return Counted ? this.CountedStock - this.CurrentStock : 0; } }
        /// <summary>
        /// Only positive values get an explicit "+", because a negative number already formats with
        /// its own minus sign. For example, 3 gives "+3", -2 gives "-2" and 0 gives "0".
        /// </summary>
        public string AdjustBy { get { return $"{(Adjustment > 0? "+" : "")}{Adjustment}"; } }
        public int TypeId
        {
            get
            {
                // Takes the type of the most recent count by Date. First cannot fail here, because
                // Counted guarantees the list is not empty.
                return Counted? Counts.OrderByDescending(x => x.Date).First().TypeId : 0;
            }
        }

         /// <summary>
         /// Measured against InitialStock, while Gain and Loss come from Adjustment against
         /// CurrentStock. Status and the gain or loss figures can therefore differ when stock has
         /// moved since the session began.
         /// </summary>
         public double Difference { get { return Counted ? CountedStock - InitialStock : 0; } }
        public decimal ExistingValue { get { return (decimal)InitialStock * Cost; } }
        public decimal NewValue { get { return (decimal)CountedStock * Cost; } }
        public double QuantityGain { get { return Adjustment >0 ? Adjustment : 0; } }
        public double QuantityLoss { get { return Adjustment<0? Math.Abs(Adjustment) : 0; } }
        public decimal Gain { get { return (decimal)QuantityGain * Cost; } }
        public decimal Loss { get { return (decimal)QuantityLoss * Cost; } }
        public decimal Balance { get { return Gain - Loss; } }
        public string Status
        {
            get
            {
                return Difference == 0 ? "None" : Difference> 0 ? "Gain" : "Loss";
            }
        }
        public DateTime? ExpiryDate { get { return QuantityGain > 0 ? expiryDate : null; } set { expiryDate = value; } }
        public bool Counted { get { return Counts.Count > 0; } }
        public string CountedString { get { return Counted ? "Yes" : "No"; } }
        public string Tags { get; set; }

        /// <summary>
        /// Counts are additive, so CountedStock is the sum of all count quantities. For example,
        /// counts of 4 and 3 give 7. CurrentStock takes the snapshot carried by the count just
        /// added.
        /// </summary>
        public void AddNewCount(StockCountItemCountModel count)
        {
            // Duplicates are detected by count Id only, and the list is left unchanged when one is
            // found.
            if (Counts.Any(x => x.Id == count.Id))
                throw new InvalidOperationException("This count already exists.");

            Counts.Add(count);
            CountedStock = Counts.Sum(x => x.Quantity);
            CurrentStock = count.CurrentStock;
        }

        /// <summary>
        /// Replaces the whole count list. CurrentStock comes from the count with the highest Id, or
        /// 0 when the new list is empty, which also leaves Counted false.
        /// </summary>
        public void UpdateCount(IEnumerable<StockCountItemCountModel> counts)
        {
            Counts = counts.ToList();
            CountedStock = Counts.Sum(x => x.Quantity);
            CurrentStock = counts.OrderByDescending(x => x.Id).FirstOrDefault()?.CurrentStock ?? 0;
        }

        public override string ToString()
        {
            return Description;
        }

        public StockCountExportItemModel ToStockCountExportItemModel()
        {
            return new StockCountExportItemModel
            {
                Code = Code,
                Description = Description,
                Price = Price,
                Unit = Unit,
                Count = CountedStock,
                Counted = Counted
            };
        }
    }

    /// <summary>
    /// One count record. Quantity is the amount counted in this entry, and CurrentStock is the
    /// stock level recorded alongside it.
    /// </summary>
    public class StockCountItemCountModel
    {


        public StockCountItemCountModel(Data.StockItemCountView itemCountView) : this(itemCountView.Id, itemCountView.ItemId, itemCountView.Date, itemCountView.TypeId, itemCountView.CountedStock, itemCountView.CurrentStock)
        { }

        public StockCountItemCountModel(int id, int itemId, DateTime date, int typeId, double quantity, double currentStock)
        {
            Id = id;
            ItemId = itemId;
            Date = date;
            TypeId = typeId;
            Quantity = quantity;
            CurrentStock = currentStock;
        }

        public int Id { get; set; }
        public int ItemId { get; set; }
        public DateTime Date { get; set; }
        public int TypeId { get; set; }
        public double Quantity { get; set; }
        public double CurrentStock { get; set; }
    }
}
