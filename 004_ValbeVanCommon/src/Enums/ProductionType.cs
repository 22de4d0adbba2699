/*
 * Kinds of production, Core 0 to Production 5; PACKING and UNPACKING alias values 3 and 4.
 */
namespace ValbeVan.Common.Enums
{
    public enum ProductionType
    {
        Core,
        Kitchen,
        Restaurant,
        PackProduct,
        UnpackProduct,
        Production,
        PACKING = PackProduct,
        UNPACKING = UnpackProduct
    }
}
