/*
 * Pairs gateway-specific credential data of type T with its PaymentGatewayType; the credential
 * classes' Create methods fill both.
 */
using ValbeVan.Common.Enums;
namespace ValbeVan.Payments.Contracts.BusinessProfiles
{
    public class BaseCredentialRequest<T>
    {
        public PaymentGatewayType GatewayType { get; set; }
        public T Data { get; set; }
    }
}
