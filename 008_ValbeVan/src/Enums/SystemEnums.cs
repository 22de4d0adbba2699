/*
 * Names fixed ledger, account and transactor ids as enum members whose values are constants from
 * Defaults, so casting a member to int yields that id. Members of different enums can share a
 * constant: Defaults.Accounts.Receivables backs Customers, AccountReceivable, DebtorsAccount and
 * LoanRecievable. The last three enums have no explicit values and number their members from 0.
 */
using ValbeVan.Common.Configuration;

namespace ValbeVan
{
    public enum SystemLedgers
    {
        Customers = Defaults.Accounts.Receivables,
        Suppliers = Defaults.Accounts.Payables,
        Sales = Defaults.Accounts.Sales,
        Income = Defaults.Accounts.Income,
        Returns = Defaults.Accounts.Purchases,
        /// <summary>
        /// Takes its value from Defaults.Transactors, not from Defaults.Accounts like the other
        /// members.
        /// </summary>
        KRA = Defaults.Transactors.TaxAgencies
    }

    public enum Subsidiary
    {
        Cash = Defaults.Accounts.Cash,
        AccountReceivable = Defaults.Accounts.Receivables,
        Sales = Defaults.Accounts.Sales,
        TaxPayable = Defaults.Accounts.SalesTax
    }

    public enum SystemAccounts
    {
        DebtorsAccount = Defaults.Accounts.Receivables,
        StockReturnAccount = Defaults.Accounts.Sales
    }

    public enum AccountIds
    {
        Payroll = Defaults.Accounts.Salary,
        LoanRecievable = Defaults.Accounts.Receivables,
        NegativePayroll = Defaults.Accounts.Payables
    }

    public enum Nominals
    {
        Creditor = Defaults.Accounts.Payables
    }

    public enum TransactorIds
    {
        NoTransactor = Defaults.Transactors.GeneralAccounts
    }

    // The pay premiums the tax uses, with their ValbeVan.Common.Enums.Premiums ids.
    public enum TaxAllowance
    {
        Basic,
        Transport,
        Housing,
        Tax
    }

    public enum InvoiceStatus
    {
        Pending,
        Good
    }

    public enum BatchMessageType
    {
        EmailInvoice
    }
}
