/*
 * Maps a product tag row, keyed by Id by EF convention.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class ProductTag
{
    public int Id { get; set; }
}
