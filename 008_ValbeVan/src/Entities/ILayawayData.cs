namespace ValbeVan.Entities
{
    /// <summary>
    /// Declares no members, so a class can implement it without adding any.
    /// </summary>
    public interface ILayawayData
    {
    }
}
