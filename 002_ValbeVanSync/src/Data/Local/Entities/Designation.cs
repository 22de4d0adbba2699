/*
 * Local designation entity that holds only its Id key.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class Designation
{
    public int Id { get; set; }
}
