/*
 * Members take implicit values 0 to 4, so reordering them changes their values.
 */
namespace ValbeVan.Common
{
    public enum ProductSwictItem
    {
        Taxable,
        Watched,
        RawMaterial,
        Online,
        Active
    }
}
