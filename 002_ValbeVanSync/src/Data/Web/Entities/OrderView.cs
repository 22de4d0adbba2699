/*
 * Maps web store orders to the Orders table: reference, name, date, OnlineOrderStatus, type,
 * optional amount paid and a Downloaded flag. Each order's OrderItem lines are joined on
 * OrderItem.OrderId.
 */
using System.ComponentModel.DataAnnotations.Schema;
using ValbeVan.Common.Enums;

namespace ValbeVan.Sync.Data.Web.Entities;

[Table("Orders")]
public class OrderView
{
    public int Id { get; set; }

    public string Ref { get; set; }

    public string Name { get; set; }

    public DateTime Date { get; set; }

    public OnlineOrderStatus StatusId { get; set; }

    public int TypeId { get; set; }

    public decimal? AmountPaid { get; set; }

    public bool Downloaded { get; set; }

    [ForeignKey(nameof(OrderItem.OrderId))]
    public List<OrderItem> OrderItems { get; set; }
}
