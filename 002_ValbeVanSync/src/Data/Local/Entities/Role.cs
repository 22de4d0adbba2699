/*
 * Maps a role row, with only its RoleId key mapped.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Role
{
    [Key]
    public int RoleId { get; set; }
}
