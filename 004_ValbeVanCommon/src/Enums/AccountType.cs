/*
 * Three account kinds; Cashier, bank and BankAccount are aliases that share their values.
 */
namespace ValbeVan.Common.Enums
{
    public enum AccountType {
        Operational,
        Cash,
        Bank,
        Cashier = Cash,
        bank = Bank,
        BankAccount = Bank
    }
}
