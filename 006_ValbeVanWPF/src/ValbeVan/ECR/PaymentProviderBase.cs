/*
 * Shared payment workflow for the terminal providers. MakePaymentAsync creates a reference, sets
 * the status to Progress, raises OnPaymentStarted and then awaits the subclass's
 * HandlePaymentAsync. The subclass ends by calling ProcessSuccessResponse or
 * ProcessFailedResponse, which sets the final status, stores the response and raises
 * OnPaymentComplete. GetResponse can only return a response after one of those calls.
 */
using System;
using System.Threading.Tasks;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Payment;
using ValbeVan.Entities;

namespace ValbeVan.ECR
{
    public abstract class PaymentProviderBase : IPaymentProvider
    {
        /// <summary>
        /// The status begins as Pending, which GetResponse rejects until a payment has been
        /// started.
        /// </summary>
        protected PaymentProviderBase(POSTerminalProviders provider, string serialPort, string providerName, int outletId)
        {
            Provider = provider;
            SerialPort = serialPort;
            ProviderName = providerName;
            Status = PaymentProviderStatus.Pending;
            OutletId = outletId;
        }

        /// <summary>
        /// The serial port the payment provider operates through.
        /// </summary>
        protected readonly string SerialPort;

        /// <summary>
        /// The POS <see cref="POSTerminalProviders">provider</see> of the payment provider.
        /// <para>(Payment gateway)</para>
        /// </summary>
        protected readonly POSTerminalProviders Provider;

        /// <summary>
        /// The name of the POS Provider
        /// </summary>
        protected readonly string ProviderName;

        /// <summary>
        /// The outlet responsible for the transaction.
        /// </summary>
        protected readonly int OutletId;

        public event EventHandler<string> OnPaymentStarted;
        public event EventHandler<PaymentResponse> OnPaymentComplete;

        public async Task MakePaymentAsync(decimal amount)
        {
            // A new reference is created for each call; the started event and the subclass both
            // receive the same reference.
            var reference = PaymentReference.Create(PaymentSource.POS, OutletId).ToString();

            SetProgress(reference);
            await HandlePaymentAsync(amount, reference);
        }

        /// <summary>
        /// Gets the current <see cref="PaymentProviderStatus">Payment Provider Status</see> of the payment provider 
        /// </summary>
        public PaymentProviderStatus Status { get; set; }

        protected abstract Task HandlePaymentAsync(decimal amount, string reference);

        private void SetProgress(string reference)
        {
            Status = PaymentProviderStatus.Progress;

            OnPaymentStarted?.Invoke(this, reference);
        }

        private PaymentResponse _response;

        /// <summary>
        /// Throws while the status is Pending or Progress; after Success or Failed it returns the
        /// most recently stored response.
        /// </summary>
        public PaymentResponse GetResponse()
        {
            if (Status == PaymentProviderStatus.Pending)
            {
                throw new InvalidOperationException("Payment has not been initiated");
            }

            if (Status == PaymentProviderStatus.Progress)
            {
                throw new InvalidOperationException("Payment is still in progress");
            }

            return _response;
        }

        /// <summary>
        /// The response is stored before the event is raised, so a handler that calls GetResponse
        /// sees the new result.
        /// </summary>
        private void SetResponse(PaymentResponse response)
        {
            _response = response;

            OnPaymentComplete?.Invoke(this, _response);
        }

        /// <summary>
        /// The status is set before the response is stored, so GetResponse no longer throws once
        /// the completion event fires.
        /// </summary>
        protected void ProcessSuccessResponse(string response, decimal amountPaid, string reference, string gatewayReference)
        {
            Status = PaymentProviderStatus.Success;

            SetResponse(
                PaymentResponse.CreateSuccess(amountPaid, response, reference, ProviderName, gatewayReference)
            );
        }

        protected void ProcessFailedResponse(string response, string reference)
        {
            Status = PaymentProviderStatus.Failed;

            // CreateFailed fixes the amount paid at zero, and failures carry an empty gateway
            // reference.
            SetResponse(
                PaymentResponse.CreateFailed(response, reference, ProviderName, string.Empty)
            );
        }

        #region IDisposable Support

        private bool _disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls do nothing; only an explicit Dispose clears the
        /// event subscribers, and subclasses release their own resources before calling this.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                OnPaymentStarted = null;
                OnPaymentComplete = null;
            }

            _disposed = true;
        }

        /// <summary>
        /// The finalizer passes false, so it leaves the events untouched.
        /// </summary>
        ~PaymentProviderBase()
        {
            Dispose(false);
        }

        #endregion
    }
}
