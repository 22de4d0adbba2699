/*
 * Maps a store row, with only its StoreId key mapped.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Store
{
    [Key]
    public int StoreId { get; set; }
}
