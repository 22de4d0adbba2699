/*
 * Maps a user group keyed by Id, with its users.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class UserGroup
{
    public int Id { get; set; }

    public List<User> Users { get; set; }
}
