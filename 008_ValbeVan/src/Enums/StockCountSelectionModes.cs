/*
 * Lists the fixed set of stock-count selection modes as smart-enum instances. Each instance
 * carries a display name, an integer value taken from SelectionMode, a SelectionModeType group, a
 * refreshable flag and a ProductSelectMode. Static queries filter the complete set by group or by
 * the refreshable flag. Instance predicates tell which inputs a mode needs: a date range for
 * activity modes, a reference number for invoicing modes, and multi-select for grouping modes.
 * Activity selections are stored as a "from:to|stockType" string that the two helpers write and
 * read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Enums
{
    //Defines stock count selection mode and the underlying mechanism for how to enforce selection rules
    public class StockCountSelectionModes : SmartEnum<StockCountSelectionModes>
    {
        /// <summary>
        /// These members supply each instance's integer Value through the constructor cast.
        /// Reordering them changes those values and what Parse(int) returns.
        /// </summary>
        public enum SelectionMode
        {
            AllProducts,
            Department,
            Category,
            Manufacturer,
            SelectedProducts,
            PurchaseInvoice,
            PurchaseOrder,
            OutletTransfer,
            StoreTransfer,
            LayAwayItems,
            StockActivity
        }

        /// <summary>
        /// This is the grouping that GetByType and the Requires... predicates test.
        /// </summary>
        public enum SelectionModeType
        {
            AllProducts,
            ProductGrouping,
            Invoicing,
            Activities
        }

        public SelectionModeType Type { get; }
        public SelectionMode Mode { get; }
        public bool CanBeRefreshed { get; }
        public ProductSelectMode ProductSelectMode { get; }

        public static readonly StockCountSelectionModes AllProducts = new StockCountSelectionModes("All Products",
            SelectionMode.AllProducts, SelectionModeType.AllProducts, true, ProductSelectMode.AllProducts);

        public static readonly StockCountSelectionModes Department = new StockCountSelectionModes("Department",
            SelectionMode.Department, SelectionModeType.ProductGrouping, true, ProductSelectMode.Departments);

        public static readonly StockCountSelectionModes Category = new StockCountSelectionModes("Category",
            SelectionMode.Category, SelectionModeType.ProductGrouping, true, ProductSelectMode.Categories);

        public static readonly StockCountSelectionModes Manufacturer = new StockCountSelectionModes("Manufacturer",
            SelectionMode.Manufacturer, SelectionModeType.ProductGrouping, true, ProductSelectMode.Manufacturers);

        /// <summary>
        /// This mode and the ones below omit productSelectMode, so they get the constructor
        /// default, ProductSelectMode.SelectedProducts.
        /// </summary>
        public static readonly StockCountSelectionModes SelectedProducts = new StockCountSelectionModes(
            "Selected Products", SelectionMode.SelectedProducts, SelectionModeType.ProductGrouping, false);

        public static readonly StockCountSelectionModes PurchaseInvoice = new StockCountSelectionModes("Purchase Invoice",
            SelectionMode.PurchaseInvoice, SelectionModeType.Invoicing, false);

        public static readonly StockCountSelectionModes PurchaseOrder = new StockCountSelectionModes("Purchase Order",
            SelectionMode.PurchaseOrder, SelectionModeType.Invoicing, false);

        public static readonly StockCountSelectionModes OutletTransfer = new StockCountSelectionModes(
            "Outlet Transfer", SelectionMode.OutletTransfer, SelectionModeType.Invoicing, false);

        public static readonly StockCountSelectionModes StoreTransfer = new StockCountSelectionModes("Store Transfer",
            SelectionMode.StoreTransfer, SelectionModeType.Invoicing, false);

        public static readonly StockCountSelectionModes LayAwayItems = new StockCountSelectionModes("Lay Away Items",
            SelectionMode.LayAwayItems, SelectionModeType.Invoicing, false);

        /// <summary>
        /// The field is named GeneralActivity, but its display name and mode are StockActivity. It
        /// is the only mode in the Activities group.
        /// </summary>
        public static readonly StockCountSelectionModes GeneralActivity = new StockCountSelectionModes("Stock Activity",
            SelectionMode.StockActivity, SelectionModeType.Activities, true);

        private StockCountSelectionModes(string name, SelectionMode value, SelectionModeType type, bool canBeRefreshed,
            ProductSelectMode productSelectMode = ProductSelectMode.SelectedProducts)
            : base(name, (int)value)
        {
            Type = type;
            Mode = value;
            CanBeRefreshed = canBeRefreshed;
            ProductSelectMode = productSelectMode;
        }

        public static IEnumerable<StockCountSelectionModes> GetByType(SelectionModeType type)
        {
            // This filters the complete set from the base List() and is evaluated lazily on each
            // enumeration.
            return List().Where(sm => sm.Type == type);
        }

        public static IEnumerable<StockCountSelectionModes> GetProductGroupingSelectionModes()
        {
            return GetByType(SelectionModeType.ProductGrouping);
        }

        public static IEnumerable<StockCountSelectionModes> GetInvoicingSelectionModes()
        {
            return GetByType(SelectionModeType.Invoicing);
        }

        public static IEnumerable<StockCountSelectionModes> GetActivitySelectionModes()
        {
            return GetByType(SelectionModeType.Activities);
        }

        public static IEnumerable<StockCountSelectionModes> GetRefreshableSelectionModes()
        {
            // Five modes qualify: AllProducts, Department, Category, Manufacturer and
            // GeneralActivity.
            return List().Where(sm => sm.CanBeRefreshed);
        }

        public bool IsOfType(SelectionModeType type)
        {
            return Type == type;
        }

        public bool RequiresDateRange()
        {
            return Type == SelectionModeType.Activities;
        }

        public bool RequiresReferenceNumber()
        {
            return Type == SelectionModeType.Invoicing;
        }

        /// <summary>
        /// Among the ProductGrouping modes this is true for Department, Category and Manufacturer;
        /// SelectedProducts is excluded by its value.
        /// </summary>
        public bool RequiresMultiSelect()
        {
            return Type == SelectionModeType.ProductGrouping && Value != AllProducts.Value &&
                   Value != SelectedProducts.Value;
        }

        public static StockCountSelectionModes Parse(StockCountSelectionModes.SelectionMode selectionMode)
        {
            // The enum converts to the same integer passed to the base constructor, so the base
            // Parse(int) finds the matching instance.
            return Parse((int)selectionMode);
        }

        public static string SerializeActivityValue(DateRanges dateRange, DateTime referenceDate, StockTypes? stockType = null)
        {
            // The named range is turned into concrete bounds relative to referenceDate before
            // being formatted.
            var (from, to) = dateRange.GetDateRange(referenceDate);
            return SerializeActivityValue(from, to, stockType);
        }

        public static string SerializeActivityValue(DateTime from, DateTime to, StockTypes? stockType = null)
        {
            // This produces "dd-MMM-yyyy:dd-MMM-yyyy", adding "|" and the enum name when a stock
            // type is given. No culture is passed, so month abbreviations follow the current
            // culture.
            return $"{from:dd-MMM-yyyy}:{to:dd-MMM-yyyy}{(stockType == null ? "" : $"|{stockType.Value}")}";
        }

        public static (DateTime from, DateTime to, StockTypes? stockType) ParseActivityValue(string value)
        {
            // The part before "|" holds the date range. A missing second part, or one
            // Enum.TryParse rejects, leaves stockType null instead of throwing. A null value
            // throws on Split.
            var parts = value.Split('|');
            var (from, to) = DateRanges.ParseDateRange(parts[0]);
            StockTypes? stockType = null;
            if(parts.Length > 1 && Enum.TryParse(parts[1], out StockTypes parsedType))
            {
                stockType = parsedType;
            }
            return (from, to, stockType);
        }
    }
}
