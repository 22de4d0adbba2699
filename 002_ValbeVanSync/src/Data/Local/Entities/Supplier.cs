/*
 * Maps a supplier keyed by SupplierId, linked to its Transactor.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Supplier
{
    [Key]
    public int SupplierId { get; set; }

    public Transactor Transactor { get; set; }
}
