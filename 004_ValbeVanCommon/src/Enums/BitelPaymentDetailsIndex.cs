/*
 * Nine zero-based positions, from TerminalId at 0 through AuthCode at 8.
 */
namespace ValbeVan.Common.Enums
{
    public enum BitelPaymentDetailsIndex
    {
        TerminalId,
        TransactionNumber,
        PaymentType,
        Brand,
        AID,
        PAN,
        ResponseCode,
        Status,
        AuthCode
    }
}
