/*
 * Cloud row of a product's quantity and daily rate at an outlet.
 */
namespace ValbeVan.Sync.Data.Cloud.Entities;

public class OutletStock
{
    public int OutletId { get; set; }

    public string ProductId { get; set; }

    public decimal Quantity { get; set; }

    public decimal DailyRate { get; set; }
}
