namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Starts at 1, so zero is not a valid target and flags an unset value.
    /// </summary>
    public enum ReliefTargetType
    {
        AnnualGross = 1,
        SpecificPremiums,
        AllEmployees,
        TotalEmolument,
        Gross = AnnualGross
    }
}
