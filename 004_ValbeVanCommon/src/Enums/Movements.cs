/*
 * Four movement kinds numbered 0 to 3: Forward, Backward, Store, Unit.
 */
namespace ValbeVan.Common.Enums
{
    public enum Movements{
        Forward,
        Backward,
        Store,
        Unit
    }
}
