/*
 * Maps a service row, with only its ServiceId key mapped.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Service
{
    [Key]
    public int ServiceId { get; set; }
}
