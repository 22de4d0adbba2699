/*
 * Maps a journal type keyed by TypeId, with the journals of that type.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class JournalType
{
    [Key]
    public int TypeId { get; set; }

    public List<Journal> Journals { get; set; }
}
