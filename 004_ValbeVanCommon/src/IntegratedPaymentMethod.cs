namespace ValbeVan.Common
{
    /// <summary>
    /// No explicit values: Card is 0, and StaticAccount is 3.
    /// </summary>
    public enum IntegratedPaymentMethod
    {
        Card = 0,
        BankTransfer,

        //The user is supplied with a version of an account
        //number that will be dynamic for each transaction.
        //Used by gateways such as Moniepoint when the amount
        //to be paid is known
        DynamicAccount,

        //The user is supplied with a static virtual account
        //number that will not change usually at profile
        //creation & changed when there is a need
        StaticAccount,
    }
}
