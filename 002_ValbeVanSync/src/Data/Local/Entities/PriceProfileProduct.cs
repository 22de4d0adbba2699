/*
 * Maps a price profile product row, keyed by Id by convention.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class PriceProfileProduct
{
    public int Id { get; set; }
}
