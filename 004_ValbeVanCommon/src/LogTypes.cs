/*
 * Log subject kinds numbered 0 to 2: None, Product, Transactor.
 */
namespace ValbeVan.Common
{
    public enum LogTypes
    {
        None = 0,
        Product = 1,
        Transactor = 2
    }
}
