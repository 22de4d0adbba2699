/*
 * Local guest entity with a navigation back to its Customer.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class Guest
{
    public int Id { get; set; }

    public Customer Customer { get; set; }
}
