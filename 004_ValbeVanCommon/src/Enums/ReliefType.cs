namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Starts at 1, so a zero value means no relief type was chosen.
    /// </summary>
    public enum ReliefType
    {
        Percentage = 1,
        FixedAmount,
        Fixed = FixedAmount
    }
}
