using System;
using ValbeVan.Entities;

namespace ValbeVan.ECR
{
    /// <summary>
    /// Creates a new instance of an <see cref="IPaymentProvider">IPaymentProvider</see>.
    /// </summary>
    public static class PaymentProviderFactory
    {
        /// <summary>
        /// Creates a new instance of the <see cref="IPaymentProvider">IPaymentProvider</see>
        /// from the specified payment provider settings.
        /// </summary>
        /// <param name="settings"><see cref="PosTerminalSettings">Payment Provider settings</see>.</param>
        /// <param name="systemName">Device name of the system instigating the payment transaction.</param>
        /// <returns>New instance of for the specified payment provider</returns>

        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="settings"/> was <c>null</c>.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>The value of the <c>Provider</c> property of <paramref name="settings"/> is not recognised.</para>
        /// </exception>
        public static IPaymentProvider CreateProvider(PosTerminalSettings settings, string systemName, int outletId)
        {
            // Throws ArgumentNullException for null settings; an unknown provider throws
            // InvalidOperationException.
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            switch (settings.Provider)
            {
                case Common.POSTerminalProviders.MoniePoint:
                    return new MoniePointPayment(settings.CommPort, outletId);

                case Common.POSTerminalProviders.HydrogenPay:
                    // TCP settings are checked before building the provider, so a bad host or port
                    // fails here and not during a payment. A null TcpSettings throws
                    // NullReferenceException inside the check.
                    ValidateTcpSettings(settings.TcpSettings);
                    return new HydrogenPayTcpPayment(
                        settings.TcpSettings.Host,
                        settings.TcpSettings.Port,
                        outletId);

                default:
                    throw new InvalidOperationException("Unrecognized payment provider selected, please try again.");
            }
        }

        private static void ValidateTcpSettings(TcpSettings tcpSettings)
        {
            if (string.IsNullOrWhiteSpace(tcpSettings.Host))
            {
                throw new InvalidOperationException(
                    "TCP host cannot be empty. Please configure the terminal IP address.");
            }

            // Port 0 is rejected because a client cannot connect to it. The range 1 to 65535 is
            // the valid TCP port range.
            if (tcpSettings.Port <= 0 || tcpSettings.Port > 65535)
            {
                throw new InvalidOperationException(
                    $"TCP port {tcpSettings.Port} is invalid. Please specify a port between 1 and 65535.");
            }
        }
    }
}
