/*
 * An immutable pair of a ProductSwitchItem and a boolean status, both fixed by the constructor.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Common.Desktop.Models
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
