/*
 * Defines four online-order payment types with fixed values zero to three.
 */
namespace ValbeVan.Sync
{
    public enum OnlineOrderPaymentTypes
    {
        Online = 0,
        BankDeposit = 1,
        CashOnDelivery = 2,
        Credit = 3
    }
}
