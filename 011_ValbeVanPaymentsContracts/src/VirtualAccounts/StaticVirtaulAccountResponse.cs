/*
 * Declares two account-detail shapes with the same four properties. Neither has JSON attributes,
 * so serialization uses the property names as given.
 */
namespace ValbeVan.Payments.Contracts.VirtualAccounts;

public class HydrogenPayVirtualAccountResponse
{
    public string AccountLabel { get; set; }
    
    public string AccountName { get; set; }
    public string Account { get; set; }
    public string BankName { get; set; }
}

public class StaticVirtualResponse {

    public string AccountLabel { get; set; }
    
    public string AccountName { get; set; }
    public string Account { get; set; }
    public string BankName { get; set; }
}
