/*
 * Maps an old cost amount, with a navigation to its Stock row.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class OldCost
{
    public int Id { get; set; }

    public decimal Cost { get; set; }

    public Stock Stock { get; set; }
}
