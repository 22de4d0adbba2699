/*
 * Names the individual pay premiums; members take positional values 0 to 8, BasicAllowance through
 * Contributions, with no aliases.
 */
namespace ValbeVan.Common.Enums
{
    public enum Premiums
    {
        BasicAllowance,
        TransportionAllowance,
        HousingAllowance,
        TaxDeduction,
        PensionDeduction,
        MiscAllowances,
        Extra,
        SecurityDeposit,
        Contributions
    }
}
