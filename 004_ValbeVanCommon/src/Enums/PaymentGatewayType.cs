/*
 * Five gateway kinds numbered 0 to 4 in declaration order.
 */
namespace ValbeVan.Common.Enums
{
    public enum PaymentGatewayType
    {
        Moniepoint,
        HydrogenPay,
        Squad,
        Opay,
        Providus
    }
}
