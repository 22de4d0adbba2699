/*
 * Maps a point-of-sale row, with only its PointOfSaleId key mapped.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class PointOfSale
{
    [Key]
    public int PointOfSaleId { get; set; }
}
