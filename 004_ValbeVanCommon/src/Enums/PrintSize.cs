namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// None is zero, so an unset size reads as None.
    /// </summary>
    public enum PrintSize
    {
        None,
        Receipt,
        A4,
        PDF
    }
}
