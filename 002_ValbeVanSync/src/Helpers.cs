/*
 * Fixed folder paths under c:\storesync used for sync data and per-service logs, plus a helper
 * that adjusts a SQL Server connection string.
 */
namespace ValbeVan.Sync;

public static class Helpers
{
    public const string RootFolder = "storesync";
    public const string SyncFolder = $@"c:\{RootFolder}\";
    public const string LogFolder = $@"c:\{RootFolder}\logs\";
    public const string CloudLogFolder = $@"c:\{RootFolder}\logs\cloud\";
    public const string WebStoreLogFolder = $@"c:\{RootFolder}\logs\webstore\";
    public const string ServiceBusLogFolder = $@"c:\{RootFolder}\logs\sb\";

    /// <summary>
    /// Appends the flag only if it is missing, matched case-insensitively, adding a separator
    /// first; e.g. "Server=x" becomes "Server=x;TrustServerCertificate=True".
    /// </summary>
    public static string EnsureTrustCertificateFlag(string connectionString)
    {
        if (!connectionString.Contains("TrustServerCertificate=True", StringComparison.OrdinalIgnoreCase))
        {
            if (!connectionString.EndsWith(';'))
            {
                connectionString += ";";
            }

            connectionString += "TrustServerCertificate=True";
        }

        return connectionString;
    }
}
