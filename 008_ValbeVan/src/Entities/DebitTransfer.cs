/*
 * Pairs the credit journal and the debit journal that make up one transfer.
 */
namespace ValbeVan.Entities
{
    public class DebitTransfer
    {
        public Journal CreditJournal { get; set; }
        public Journal DebitJournal { get; set; }
    }
}
