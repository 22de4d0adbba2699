/*
 * Tracks the inherited Payments against a fixed amount payable. Paid needs Outstanding to be
 * exactly zero, so an overpayment leaves Paid false.
 */
using System.Linq;

namespace ValbeVan.Entities
{
    public class CheckOutCart : CommonCart, ICart
    {
        public CheckOutCart(decimal amountPayable)
        {
            AmountPayable = amountPayable;
        }
        public decimal AmountPayable { get; }
        public decimal AmountPaid => Payments.Sum(x => x.Amount);
        public decimal Outstanding => AmountPayable - AmountPaid;
        public bool Paid => Outstanding == 0;
    }
}
