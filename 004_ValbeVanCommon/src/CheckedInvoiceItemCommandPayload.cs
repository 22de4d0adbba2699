/*
 * Carries one checked invoice item as an immutable business event payload. The item id, product
 * universal id, description and quantity are set once through the constructor and read back
 * through get-only properties. Create is a static factory that passes its arguments straight to
 * the constructor.
 */
using ValbeVan.Common.Events.Common;

namespace ValbeVan.Common
{
    public class CheckedInvoiceItemCommandPayload : IBusinessEventPayload
    {
        /// <summary>
        /// Stores every argument without checks, so null strings or zero quantities pass through
        /// unchanged; universalId lands in ProductUId.
        /// </summary>
        public CheckedInvoiceItemCommandPayload(int itemId,
                                                string universalId,
                                                string description,
                                                decimal quantity)
        {
            ItemId = itemId;
            ProductUId = universalId;
            Description = description;
            Quantity = quantity;
        }

        public int ItemId { get; }
        public string ProductUId { get; }
        public string Description { get; }

        public decimal Quantity { get; }

        /// <summary>
        /// productId here fills ProductUId through the constructor's universalId parameter.
        /// </summary>
        public static CheckedInvoiceItemCommandPayload Create(int itemId,
                                                              string productId,
                                                              string description,
                                                              decimal quantity) => new CheckedInvoiceItemCommandPayload(itemId,
                                                                                                                        productId,
                                                                                                                        description,
                                                                                                                        quantity);
    }
}
