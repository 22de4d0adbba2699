using System;
using System.Threading.Tasks;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Payment;

namespace ValbeVan.ECR
{
    /// <summary>
    /// Defines the contract for Point of Sale Payment implementations
    /// </summary>
    public interface IPaymentProvider : IDisposable
    {
        /// <summary>
        /// Make payments using an implementing class of <c>IPaymentProvider</c>.
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        Task MakePaymentAsync(decimal amount);

        /// <summary>
        /// Occurs when a payment transaction has completed.
        /// </summary>
        event EventHandler<string> OnPaymentStarted;
        event EventHandler<PaymentResponse> OnPaymentComplete;

        /// <summary>
        /// Gets the response from the POS terminal transaction.
        /// <para>This method should only be called after the <b>OnPaymentComplete</b> event 
        /// has been fired</para>
        /// </summary>
        PaymentResponse GetResponse();

        /// <summary>
        /// The Payment Provider Status
        /// </summary>
        PaymentProviderStatus Status { get; }
    }
}
