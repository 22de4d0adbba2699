namespace ValbeVan.Sync.Entities;

/// <summary>
/// The outlet and business ids read from AppConfig.
/// </summary>
public class OutletIdentity
{
    public int OutletId { get; set; }

    public string BusinessId { get; set; }
}
