/*
 * Maps a journal header in the local database. It carries the receipt number, dates, staff,
 * transactor, point-of-sale and outlet ids, and remarks, with its JournalType and the Ledger and
 * Stock rows that carry its JournalId.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Journal
{
    [Key]
    public int JournalId { get; set; }

    public int TypeId { get; set; }

    public string ReceiptNo { get; set; }

    public DateTime Date { get; set; }

    public string EnteredBy { get; set; }

    public DateTime EnteredOn { get; set; }

    public int StaffId { get; set; }

    public int TransactorId { get; set; }

    public int PointOfSaleId { get; set; }

    public int OutletId { get; set; }

    public string Remarks { get; set; }

    public string UniqueReference { get; set; }

    public JournalType JournalType { get; set; }

    /// <summary>
    /// Starts as an empty list, so callers can add or enumerate without checking for null.
    /// </summary>
    public List<Ledger> Ledgers { get; set; } = new();

    public List<Stock> Stocks { get; set; } = new();
}
