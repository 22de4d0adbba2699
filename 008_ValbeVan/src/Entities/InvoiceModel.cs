/*
 * Carries one invoice's header data (customer, type, status and related ids) together with its
 * line items as a plain, fully settable data object.
 */
namespace ValbeVan.Entities
{
    using ValbeVan.Common.Enums;
    using ValbeVan.Common;
    using System.Collections.Generic;

    public sealed class InvoiceModel
    {
        public int Id { get; set; }
        public string InvoiceNo { get; set; }
        public int CustomerId { get; set; }
        public string CustomerName { get; set; }
        public InvoiceTypes Type { get; set; }
        public int ProfileId { get; set; }
        public int ProcessorId { get; set; }
        /// <summary>
        /// Starts as an empty list, so lines can be added without a null check unless a caller
        /// assigns null.
        /// </summary>
        public List<InvoiceItemModel> Items { get; set; } = new List<InvoiceItemModel>();
        public SalesStatus Status { get; set; }
    }
}
