namespace ValbeVan.Common.Enums
{
    public enum PaymentSource
    {
        ValbeVan,
        Ecommerce,
        Crm,
        None,
        POS,
        Pos
    }
}
