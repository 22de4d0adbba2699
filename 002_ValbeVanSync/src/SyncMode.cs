namespace ValbeVan.Sync;

/// <summary>
/// The values of AppConfig.SyncMode: 0 to 2 as in SyncModes (None, Reporting, Multistore), then the
/// outlets that take no commands (Restricted) or no master data (Vpn).
/// </summary>
public static class SyncMode
{
    public const int Nothing = 0;
    public const int Disabled = Nothing;
    public const int Off = Nothing;
    public const int Standard = 1;
    public const int Enabled = 2;
    public const int Restricted = 3;
    public const int Vpn = 4;
}
