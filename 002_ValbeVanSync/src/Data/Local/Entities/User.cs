/*
 * Maps a login user by UserId and Username, with its Staff and an optional group through GroupId
 * and UserGroup.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class User
{
    [Key]
    public int UserId { get; set; }

    public string Username { get; set; }

    public int? GroupId { get; set; }

    public Staff Staff { get; set; }

    public UserGroup UserGroup { get; set; }
}
