/*
 * Holds a product's identifier, description and quantity on hand.
 */
namespace ValbeVan.Entities
{
    public class StockModel
    {
        public int ProductId { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
    }
}
