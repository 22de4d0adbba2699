/*
 * Nine premium items numbered 0 to 8, mixing allowances, deductions and other entries.
 */
namespace ValbeVan.Common
{
    public enum Premiums
    {
        BasicAllowance = 0,
        TransportionAllowance = 1,
        HousingAllowance = 2,
        TaxDeduction = 3,
        PensionDeduction = 4,
        MiscAllowances = 5,
        Extra = 6,
        SecurityDeposit = 7,
        Contributions = 8
    }
}
