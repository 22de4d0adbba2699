/*
 * Pairs a minimum and a maximum integer id; nothing checks that MinId is not above MaxId.
 */
namespace ValbeVan.Common.Desktop.Models
{
    public class InventoryRangeModel
    {
        public int MaxId { get; set; }

        public int MinId { get; set; }
    }
}
