/*
 * Read-only pair of a product switch item and its requested on/off status, both set at
 * construction.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Objects
{
    public sealed class ProductSwitchRequestModel
    {
        public ProductSwitchRequestModel(ProductSwitchItem item, bool status)
        {
            Item = item;
            Status = status;
        }

        public ProductSwitchItem Item { get; }

        public bool Status { get; }
    }
}
