/*
 * What a relief applies to, AnnualGross 1 or SpecificPremiums 2; starting at 1 leaves the default
 * value 0 without a name.
 */
namespace ValbeVan.Common.Enums
{
    [System.ComponentModel.TypeConverter(typeof(ValbeVan.Common.Extensions.EnumNameConverter))]
    public enum ReliefTargetType
    {
        AnnualGross = 1,
        SpecificPremiums,
        TotalEmolument = AnnualGross,
        Gross = AnnualGross
    }
}
