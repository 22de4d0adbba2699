/*
 * Five payment gateway kinds with implicit values 0 through 4.
 */
namespace ValbeVan.Common
{
    public enum PaymentGatewayType
    {
        Moniepoint = 0,
        HydrogenPay,
        Squad,
        Opay,
        Providus
    }
}
