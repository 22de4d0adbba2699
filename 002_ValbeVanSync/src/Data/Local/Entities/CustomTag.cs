/*
 * Local custom tag entity that holds only its Id key.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class CustomTag
{
    public int Id { get; set; }
}
