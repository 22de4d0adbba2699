/*
 * Local custom tag item entity that holds only its Id key.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class CustomTagItem
{
    public int Id { get; set; }
}
