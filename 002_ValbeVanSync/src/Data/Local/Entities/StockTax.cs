/*
 * Maps a stock tax row keyed by Id, linked to its Stock.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class StockTax
{
    public int Id { get; set; }

    public Stock Stock { get; set; }
}
