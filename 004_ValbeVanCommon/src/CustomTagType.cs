/*
 * Lists what a custom tag applies to: products, services, transactors.
 */
namespace ValbeVan.Common
{
    public enum CustomTagType
    {
        Products = 0,
        Services = 1,
        Transactors = 2
    }
}
