/*
 * Maps a web order line to the OrderItems table: product, whole-number quantity and optional
 * wholesale id, under OrderId.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace ValbeVan.Sync.Data.Web.Entities;

[Table("OrderItems")]
public class OrderItem
{
    public int Id { get; set; }

    public int OrderId { get; set; }

    public int ProductId { get; set; }

    public int Quantity { get; set; }

    public int? WholesaleId { get; set; }
}
