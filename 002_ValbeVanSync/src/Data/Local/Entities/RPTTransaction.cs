/*
 * Flat row for a journal. It holds the string UniversalId, the transactor and staff ids, receipt
 * number, remarks and dates, and the total Amount and Cash. It also has one decimal for each
 * payment kind (bank, card, cash, cheque, credit and web) and a Synced flag.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class RPTTransaction
{
    public int JournalId { get; set; }

    public string UniversalId { get; set; }

    public int TypeId { get; set; }

    public string ReceiptNo { get; set; }

    public string TransactorUId { get; set; }

    public string StaffUId { get; set; }

    public string Remarks { get; set; }

    public DateTime EnteredOn { get; set; }

    public string EnteredBy { get; set; }

    public DateTime Date { get; set; }

    public decimal Amount { get; set; }

    public decimal Cash { get; set; }

    public decimal BankPayment { get; set; }

    public decimal CardPayment { get; set; }

    public decimal CashPayment { get; set; }

    public decimal ChequePayment { get; set; }

    public decimal CreditPayment { get; set; }

    public decimal WebPayment { get; set; }

    public bool Synced { get; set; }
}
