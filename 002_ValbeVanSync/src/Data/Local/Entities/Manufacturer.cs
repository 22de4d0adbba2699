/*
 * Maps a manufacturer row, with only its ManufacturerId key mapped.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Manufacturer
{
    [Key]
    public int ManufacturerId { get; set; }
}
