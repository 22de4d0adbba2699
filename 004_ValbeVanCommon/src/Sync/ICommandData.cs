/*
 * Contract for command data that can render itself as a string.
 */
namespace ValbeVan.Common.Sync
{
    public interface ICommandData
    {
        string Serialize();   
    }
}
