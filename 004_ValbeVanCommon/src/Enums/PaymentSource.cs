/*
 * Four sources numbered 0 to 3; POS and Pos alias the first.
 */
namespace ValbeVan.Common.Enums
{
    public enum PaymentSource
    {
        ValbeVan,
        Ecommerce,
        Crm,
        None,
        POS = ValbeVan,
        Pos = ValbeVan
    }
}
