/*
 * Many names share a number: Bank (4) has six aliases, and 8, 11 and 16 to 19 are unnamed. Because
 * of the aliases, ToString on a value may return any of its names.
 */
namespace ValbeVan.Common.Enums
{
    public enum PaymentMode
    {
        Cash,
        Cheque,
        Card,
        Credit,
        Bank,
        Web, //Platform Credited (Wallet)
        Uncategorized,
        USSD = 7,
        DirectDeposit = Bank,
        MobileAccount = 9,
        Advance = 10,
        Other = Bank,
        Dr = 12,
        Charge = 13,
        Points = 14,
        Mpesa = 15,
        Deposit = Bank,
        PosDeposit = Card,
        Account = Credit,
        AutoBank = Web,
        InsuranceCover = 20,
        cash = Cash,
        PosCard = Card,
        POS = Card,
        BankTransfer = Bank,
        BanK_Transfer = Bank,
        Transfer = Bank
    }
}
