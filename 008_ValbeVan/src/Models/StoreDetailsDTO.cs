namespace ValbeVan.Models
{
    /// <summary>
    /// Server reply: update is true when valbeVan holds a profile newer than the version sent.
    /// </summary>
    public class StoreDetailsDTO
    {
        public StoreDetails valbeVan { get; set; }
        public bool update { get; set; }
    }
}
