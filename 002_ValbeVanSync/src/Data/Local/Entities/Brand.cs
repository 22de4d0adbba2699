/*
 * Local brand entity; the [Key] attribute makes BrandId the primary key.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Brand
{
    [Key]
    public int BrandId { get; set; }
}
