/*
 * Maps a stock item row, with only its ItemId key mapped.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class StockItem
{
    [Key]
    public int ItemId { get; set; }
}
