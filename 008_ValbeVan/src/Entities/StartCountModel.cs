/*
 * The choices for starting a stock count: store, location, how items are selected, the selected
 * items as text, and a description.
 */
using ValbeVan.Data;
using ValbeVan.Enums;

namespace ValbeVan.Entities
{
    public class StartCountModel
    {
        public Store Store { get; set; }
        public Location Location { get; set; }
        public StockCountSelectionModes SelectionMode { get; set; }
        public string SelectedItems { get; set; }
        public string Description { get; set; }
    }
}
