/*
 * Local category entity; the [Key] attribute makes CategoryId the primary key.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Category
{
    [Key]
    public int CategoryId { get; set; }
}
