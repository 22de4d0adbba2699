/*
 * Relief as Percentage 1 or FixedAmount 2; the default value 0 has no name.
 */
namespace ValbeVan.Common.Enums
{
    [System.ComponentModel.TypeConverter(typeof(ValbeVan.Common.Extensions.EnumNameConverter))]
    public enum ReliefType
    {
        Percentage = 1,
        FixedAmount,
        Fixed = FixedAmount
    }
}
