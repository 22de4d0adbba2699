/*
 * Flat row for a journal service line. It names the journal by both its int id and the string
 * JournalUId, and holds cost, price, quantity, discount and the gross, net, profit and total cost
 * amounts.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class OJournalService
{
    public int JournalId { get; set; }

    public string JournalUId { get; set; }

    public string ServiceId { get; set; }

    public decimal Cost { get; set; }

    public decimal Price { get; set; }

    public double Quantity { get; set; }

    public decimal Discount { get; set; }

    public decimal Gross { get; set; }

    public decimal Net { get; set; }

    public decimal Profit { get; set; }

    public decimal TotalCost { get; set; }
}
