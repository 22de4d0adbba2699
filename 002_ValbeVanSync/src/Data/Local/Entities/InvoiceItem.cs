/*
 * Maps one invoice line in the local database, keyed by ItemId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ValbeVan.Sync.Data.Local.Entities;

public class InvoiceItem
{
    [Key]
    public int ItemId { get; set; }

    public int InvoiceId { get; set; }

    public int ProductId { get; set; }

    public double Quantity { get; set; }

    /// <summary>
    /// TypeId is read from and written to the database column CartItemType.
    /// </summary>
    [Column("CartItemType")]
    public int TypeId { get; set; }

    public int? WholeSaleId { get; set; }
}
