/*
 * Pairs a StoreId with its store Name as a plain result row.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class StoresWithTransit
{
    public int StoreId { get; set; }

    public string Name { get; set; }
}
