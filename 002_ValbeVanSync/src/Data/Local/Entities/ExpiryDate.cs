/*
 * Expiry date and batch of a stock item, linked to its Stock through StockId.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class ExpiryDate
{
    public int ExpiryDateId { get; set; }

    public DateTime Date { get; set; }

    public string Batch { get; set; }

    public int StockId { get; set; }

    public Stock Stock { get; set; }
}
