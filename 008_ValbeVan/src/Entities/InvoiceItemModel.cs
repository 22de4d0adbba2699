/*
 * Carries the fields needed to post one invoice line and converts them into an InvoiceItem.
 */
namespace ValbeVan.Entities;

using ValbeVan.Common;
using ValbeVan.Common.Enums;

/// <summary>
/// Light DTO for posting invoice items.
/// </summary>
public sealed class InvoiceItemModel
{
    public int Id { get; set; }

    public int SalesItemId { get; set; }

    public double Quantity { get; set; }

    public decimal DealPrice { get; set; }

    public int? WholeSaleId { get; set; }

    public int? BoxId { get; set; }

    public CartItemType Type { get; set; }

    /// <summary>
    /// SalesItemId becomes ProductId. IsWholeSale is derived rather than stored: it is true exactly
    /// when WholeSaleId has a value, so WholeSaleId 4 gives true and null gives false.
    /// </summary>
    public InvoiceItem ToInvoiceItem() => new InvoiceItem
    {
        ProductId = SalesItemId,
        Quantity = Quantity,
        DealPrice = DealPrice,
        WholeSaleId = WholeSaleId,
        BoxId = BoxId,
        CartItemType = Type,
        IsWholeSale = WholeSaleId.HasValue
    };
}
