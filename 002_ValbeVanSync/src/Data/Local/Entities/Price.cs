/*
 * Maps a price row, with only its PriceId key mapped.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Price
{
    [Key]
    public int PriceId { get; set; }
}
