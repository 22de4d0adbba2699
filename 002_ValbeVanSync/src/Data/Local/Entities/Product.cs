/*
 * Maps a product by ProductId, with its UniversalId string and decimal Cost.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Product
{
    [Key]
    public int ProductId { get; set; }

    public string UniversalId { get; set; }

    public decimal Cost { get; set; }
}
