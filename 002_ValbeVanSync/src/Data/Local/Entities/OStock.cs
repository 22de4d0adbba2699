/*
 * Flat stock row tied to a journal by JournalId and JournalUId. Product and staff are held as
 * strings, stock in and out as double, and every money amount as decimal, including tax and
 * profit.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class OStock
{
    public int JournalId { get; set; }

    public string JournalUId { get; set; }

    public int TypeId { get; set; }

    public string ProductId { get; set; }

    public double StockIn { get; set; }

    public double StockOut { get; set; }

    public decimal Gross { get; set; }

    public decimal TotalCost { get; set; }

    public string StaffId { get; set; }

    public decimal Discount { get; set; }

    public decimal Net { get; set; }

    public decimal Price { get; set; }

    public decimal Profit { get; set; }

    public decimal Tax { get; set; }
}
