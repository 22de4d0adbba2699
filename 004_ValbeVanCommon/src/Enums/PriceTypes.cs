/*
 * Kinds of price: Cost 0, Retail 1, PriceLevel 2, Profile 3, Wholesale 4 and Other 7, plus many
 * alias names sharing those values.
 */
namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// TypeConverterAttribute makes TypeDescriptor-based conversion of this enum go through
    /// EnumNameConverter.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(ValbeVan.Common.Extensions.EnumNameConverter))]
    public enum PriceTypes
    {
        Cost,
        Retail,
        PriceLevel,
        Profile,
        Wholesale,
        BulkPrice = PriceLevel,
        Bulk = PriceLevel,
        /// <summary>
        /// Other is pinned at 7, so 5 and 6 belong to no member.
        /// </summary>
        Other = 7,
        Multiple = PriceLevel,
        WholeSale = Wholesale,
        WholeSalePrice = Wholesale,
        CostPrice = Cost,
        RetailPrice = Retail,
        SellingPrice = Retail,
        PriceProfile = Profile,
        ProfilePrice = Profile,
        Profiled = Profile
    }
}
