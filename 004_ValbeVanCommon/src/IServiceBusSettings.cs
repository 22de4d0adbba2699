/*
 * Exposes a read-only connection string for reaching the service bus.
 */
namespace ValbeVan.Common
{
    public interface IServiceBusSettings
    {
        string ConnectionString { get; }
    }
}
