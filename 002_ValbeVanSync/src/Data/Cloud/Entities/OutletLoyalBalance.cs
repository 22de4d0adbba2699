/*
 * Cloud row of a customer's loyalty balance at one outlet.
 */
namespace ValbeVan.Sync.Data.Cloud.Entities;

public class OutletLoyalBalance
{
    public int OutletId { get; set; }

    public string CustomerId { get; set; }

    public decimal Balance { get; set; }
}
