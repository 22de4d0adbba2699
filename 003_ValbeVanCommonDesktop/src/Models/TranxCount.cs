/*
 * Pairs a string id with an integer count.
 */
namespace ValbeVan.Common.Desktop.Models
{
    public class TranxCount
    {
        
        public string Id { get; set; }

        public int Value { get; set; }
    }
}
