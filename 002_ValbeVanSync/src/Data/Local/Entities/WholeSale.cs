/*
 * Maps a wholesale row, keyed by Id by EF convention.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class WholeSale
{
    public int Id { get; set; }
}
