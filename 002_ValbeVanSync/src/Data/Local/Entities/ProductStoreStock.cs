/*
 * Stock of a product in one store, as decimal quantity and cost price, naming the product by both
 * int id and UniversalId.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class ProductStoreStock
{
    public int ProductId { get; set; }

    public string UniversalId { get; set; }

    public int StoreId { get; set; }

    public decimal Quantity { get; set; }

    public decimal CostPrice { get; set; }
}
