/*
 * Maps a qualification row, keyed by Id by EF convention.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class Qualification
{
    public int Id { get; set; }
}
