/*
 * Maps one stock movement of a journal: store, product, quantity in or out, price and percent
 * discount, and who entered it and when. It also carries one-to-one links to its OldCost, StockTax
 * and ExpiryDate records.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Stock
{
    [Key]
    public int StockId { get; set; }

    public int JournalId { get; set; }

    public int TypeId { get; set; }

    public int StoreId { get; set; }

    public int ProductId { get; set; }

    public double StockIn { get; set; }

    public double StockOut { get; set; }

    public decimal Price { get; set; }

    public decimal PercentDiscount { get; set; }

    public int StaffId { get; set; }

    public string EnteredBy { get; set; }

    public DateTime EnteredOn { get; set; }

    public OldCost OldCost { get; set; }

    public StockTax StockTax { get; set; }

    public ExpiryDate ExpiryDate { get; set; }
}
