/*
 * Wraps the single journal entry recorded for a payout.
 */
namespace ValbeVan.Entities
{
    public class PayOut
    {
        public Journal Journal { get; set; }
    }
}
