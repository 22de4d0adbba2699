/*
 * One row of a sales summary per item: stock movement and quantity, gross, discount and net sales,
 * total cost and profit, all set by whoever fills it.
 */
namespace ValbeVan.Entities
{
    public class SalesSummaryModel
    {
        public int Id { get; set; }
        public int ItemTypeId { get; set; }
        public string Description { get; set; }
        public double StockIn { get; set; }
        public double StockOut { get; set; }
        public double Quantity { get; set; }
        public decimal Gross { get; set; }
        public decimal Discount { get; set; }
        public decimal Net { get; set; }
        public decimal TotalCost { get; set; }
        public decimal Profit { get; set; }
    }
}
