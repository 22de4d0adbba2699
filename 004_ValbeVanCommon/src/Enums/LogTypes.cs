/*
 * Six log categories numbered 0 to 5, with None at zero.
 */
namespace ValbeVan.Common.Enums
{
    public enum LogTypes{
        None,
        Product,
        Transactor,
        Material,
        Update,
        ProductMerge
    }
}
