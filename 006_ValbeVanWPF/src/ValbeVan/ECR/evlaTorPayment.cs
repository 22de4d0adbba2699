using ValbeVan.Common;

namespace ValbeVan.ECR
{
    public class evlaTorPayment : PaymentProviderBase
    {
        public evlaTorPayment(string port, int outletId) : base(POSTerminalProviders.evlaTor, port, "evlaTor", outletId)
        {
        }

        /// <summary>
        /// Returns without reporting any result, so a payment started through this provider is
        /// never approved or declined.
        /// </summary>
        protected override void HandlePayment(decimal amount, string reference)
        {
        }

    }
}
