/*
 * Binds an Evlator POS terminal on a given serial port and outlet to the shared payment provider
 * base, under its display name.
 */
using ValbeVan.Common;
using System.Threading.Tasks;

namespace ValbeVan.ECR
{
    public class EvlatorPayment : PaymentProviderBase
    {
        public EvlatorPayment(string port, int outletId) : base(POSTerminalProviders.Evlator, port, "evlaTor", outletId)
        {
        }

        protected override async Task HandlePaymentAsync(decimal amount, string reference)
        {
        }

    }
}
