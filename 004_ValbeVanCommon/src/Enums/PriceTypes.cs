namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Price source selector; implicit numbering means order matters for stored values.
    /// </summary>
    public enum PriceTypes
    {
        Cost,
        Retail,
        PriceLevel,
        Profile,
        Wholesale,
        WholeSale,
        SellingPrice,
        CostPrice,
        RetailPrice,
        BulkPrice,
        WholeSalePrice,
        PriceProfile,
        Bulk,
        Other,
        ProfilePrice,
        Multiple,
        Profiled
    }
}
