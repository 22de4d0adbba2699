namespace ValbeVan.Common
{
    //This enumeration specifies the source of a payment
    public enum PaymentSource
    {
        /// <summary>
        /// None is 3 rather than 0, so a zero value means ValbeVan.
        /// </summary>
        ValbeVan = 0,
        Ecommerce = 1,
        Crm = 2,
        None = 3
    }
}
