/*
 * Groups a deposit's journal entry, its id and the payment behind it.
 */
namespace ValbeVan.Entities
{
    public class Deposit
    {
        public Journal Journal { get; set; }
        public int DepositId { get; set; }
        public PaymentModel Payment { get; set; }
    }
}
