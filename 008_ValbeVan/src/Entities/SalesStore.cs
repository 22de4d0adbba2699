namespace ValbeVan.Entities;

/// <summary>
/// A Light container for sales store data.
/// </summary>
public class SalesStore
{
    /// <summary>
    /// This constructor takes no arguments and leaves Id at zero and Name null.
    /// </summary>
    public SalesStore()
    {
    }

    public SalesStore(int id, string name)
    {
        Id = id;
        Name = name;
    }

    public int Id { get; set; }

    public string? Name { get; set; }
}
