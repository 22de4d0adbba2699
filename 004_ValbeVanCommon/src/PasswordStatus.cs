/*
 * Four password states, Valid 0 through Invalid 3.
 */
namespace ValbeVan.Common
{
    public enum PasswordStatus
    {
        Valid = 0,
        Notify = 1,
        Expired = 2,
        Invalid = 3
    }
}
