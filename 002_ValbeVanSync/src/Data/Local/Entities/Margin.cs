/*
 * Maps a margin row, with only its Id key mapped.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class Margin
{
    public int Id { get; set; }
}
