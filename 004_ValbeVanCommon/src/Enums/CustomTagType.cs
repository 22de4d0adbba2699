/*
 * Three tag targets numbered 0 to 2; the remaining five names are aliases of them.
 */
namespace ValbeVan.Common.Enums
{
    public enum CustomTagType{
        Products,
        Services,
        Transactors,
        Product = Products,
        ProductTag = Products,
        ServiceTag = Services,
        CustomerTag = Transactors,
        Customers = Transactors
    }
}
