/*
 * Maps a staff member by StaffId, linked to its Transactor and User.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Staff
{
    [Key]
    public int StaffId { get; set; }

    public Transactor Transactor { get; set; }

    public User User { get; set; }
}
