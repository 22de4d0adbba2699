/*
 * Default is -1, so default(SaleSummaryKeyType), being 0, is Products rather than Default; the tag
 * names alias values -1 to 2.
 */
namespace ValbeVan.Common.Enums
{
    public enum SaleSummaryKeyType
    {
        Default = -1,
        Products,
        Services,
        Transactors,
        ItemId = Default,
        TagId = Products,
        Normal = Default,
        CategoryTag = Products,
        CategoryItemTag = Services,
        AccessoryTag = Transactors
    }
}
