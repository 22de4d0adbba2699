/*
 * Entity row for the AllPrices set, with Id as primary key through the Key attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class AllPrice
{
    [Key]
    public int Id { get; set; }
    public string Description { get; set; }
    public decimal Price { get; set; }
    public int TypeId { get; set; }
    public string Type { get; set; }
}
