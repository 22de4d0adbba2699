/*
 * Sort choices where even values ascend and odd values descend, for example PriceAcs 4 and
 * PriceDesc 5; bare names mean the ascending case.
 */
namespace ValbeVan.Common.Enums
{
    public enum SaleSortItem
    {
        DescriptionAcs,
        DescriptionDesc,
        QuantityAcs,
        QuantityDesc,
        PriceAcs,
        PriceDesc,
        TotalQuantityAcs,
        TotalQuantityDesc,
        Description = DescriptionAcs,
        Quantity = QuantityAcs,
        Price = PriceAcs,
        Total = TotalQuantityAcs,
        TotalDesc = TotalQuantityDesc
    }
}
