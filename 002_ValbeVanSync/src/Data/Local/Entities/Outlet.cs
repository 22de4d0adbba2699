/*
 * Maps an outlet row, with only its OutletId key mapped.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Outlet
{
    [Key]
    public int OutletId { get; set; }
}
