namespace ValbeVan.Common.Enums
{
    public enum CustomTagType{
        Products,
        Services,
        Transactors,
        Product,
        Customers,
        ProductTag,
        CustomerTag,
        ServiceTag
    }
}
