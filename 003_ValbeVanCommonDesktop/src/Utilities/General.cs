namespace ValbeVan.Common.Desktop.Utilities
{
    /// <summary>
    /// Stock codes listed beside the journal types in Tools; negative so that no JournalTypes value
    /// matches them.
    /// </summary>
    public enum General
    {
        Balance = -1,
        Loss = -2
    }
}
