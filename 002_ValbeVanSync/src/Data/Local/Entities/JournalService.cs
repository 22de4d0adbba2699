/*
 * Maps a journal service row, keyed by Id by EF convention.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class JournalService
{
    public int Id { get; set; }
}
