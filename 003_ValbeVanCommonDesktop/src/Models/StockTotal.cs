/*
 * Holds a stock count with projected and current values. EstimatedProfit subtracts current from
 * projected, so 150 and 100 give 50.
 */
namespace ValbeVan.Common.Desktop.Models
{
    public class StockTotal
    {
        public int Count { get; set; }

        public decimal Projected { get; set; }
        public decimal Current { get; set; }
        public decimal EstimatedProfit => Projected - Current;
    }
}
