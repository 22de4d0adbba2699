/*
 * Maps one ledger line of a journal: an account with its credit and debit amounts.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class Ledger
{
    public int Id { get; set; }

    public int AccountId { get; set; }

    public int JournalId { get; set; }

    public decimal Credit { get; set; }

    public decimal Debit { get; set; }
}
