/*
 * Contract returning an AppURL for each payment or profile endpoint; three methods take a business
 * id and code, and RedirectPayment takes an outlet id.
 */
namespace ValbeVan.Common.Utilities
{
    public interface IProxiedPaymentUrl
    {   AppURL PayTerminal();
        AppURL PayDynamicAccount();
        AppURL PaymentStatus();
        AppURL AssignPayment();
        AppURL RedirectPayment(int outletId);
        AppURL PaymentDownload();
        AppURL SetProfile(string businessId, string code);
        AppURL GetProfile(string businessId, string code);
        AppURL UpdateOutlet(string businessId, string code);
    }
}
