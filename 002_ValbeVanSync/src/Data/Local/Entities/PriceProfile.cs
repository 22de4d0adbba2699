/*
 * Maps a price profile row, keyed by Id by EF convention.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class PriceProfile
{
    public int Id { get; set; }
}
