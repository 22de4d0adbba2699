using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    // A row of the pivot of Report.GetStockSummary: a query result, not a table (ExecuteQuery reads it by member name).
    // The movement members are named as the StockTypes descriptions the pivot makes its columns of (Schema.sql);
    // a product with no line of a type, or no earlier stock, reads NULL there.
    public class InventorySummary
    {
        public int ProductId { get; set; }
        public int StoreId { get; set; }
        public string Store { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public string Category { get; set; }
        public string Department { get; set; }
        public string Manufacturer { get; set; }
        public string Tags { get; set; }
        public double? Opening { get; set; }
        public double? Closing { get; set; }
        public double? Supply { get; set; }
        public double? Supply_Refund { get; set; }
        public double? Stock_Out { get; set; }
        public double? Stock_In { get; set; }
        public double? Sales { get; set; }
        public double? Sales_Refund { get; set; }
        public double? Adjust_In { get; set; }
        public double? Adjust_Out { get; set; }
        public double? Transfer_In { get; set; }
        public double? Transfer_Out { get; set; }
        public double? Production_Out { get; set; }
        public double? Service_Out { get; set; }
        public double? Incentive_In { get; set; }
        public double? Incentive_Out { get; set; }
        public double? Production_In { get; set; }
        public double? Packing_In { get; set; }
        public double? Packing_Out { get; set; }
        public double? Unpacking_In { get; set; }
        public double? Unpacking_Out { get; set; }
        public double? Gift_Out { get; set; }
        public double? Gift_In { get; set; }
        public double? Service_In { get; set; }
        public double? Combo_Out { get; set; }
        public double? Combo_In { get; set; }
        public double? ForwardingBalance { get; set; }
        public double? Samples_In { get; set; }
        public double? Samples_Out { get; set; }
        public double? ExpenseConsumableOut { get; set; }
        public double? ExpenseConsumableIn { get; set; }
        public double? Stock { get; set; }
        public double? Adjustment { get; set; }
        public double? Adjusted { get; set; }
    }
}
