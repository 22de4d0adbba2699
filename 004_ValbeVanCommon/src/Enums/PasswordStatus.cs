/*
 * Four password states numbered 0 to 3, with Valid as the default.
 */
namespace ValbeVan.Common.Enums
{
    public enum PasswordStatus
    {
        Valid,
        Notify,
        Expired,
        Invalid
    }
}
