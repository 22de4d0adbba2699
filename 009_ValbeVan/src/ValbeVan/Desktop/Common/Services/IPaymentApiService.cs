/*
 * Contract for the payment API. It starts terminal payments and dynamic bank-account payments,
 * queries payment status, downloads a payment and redirects a payment between outlets. Each
 * operation comes as a pair: one overload takes loose arguments and the other a request object
 * from the payments contracts namespaces. Results are PaymentResponse variants, or a bool for
 * downloads and redirects.
 */
using ValbeVan.Payments.Contracts.Payments;
using ValbeVan.Payments.Contracts.VirtualAccounts;
using System.Threading.Tasks;

namespace ValbeVan.Desktop.Common.Services
{
    public interface IPaymentApiService
    {
        Task<bool> DownloadPayment(PaymentDownloadRequest request);

        Task<bool> DownloadPayment(string businessId, string merchantReference, string gatewayReference);
        
        Task<PaymentResponse> GetPaymentStatus(string businessId, string reference);

        Task<PaymentResponse> GetPaymentStatus(PaymentStatusRequest request);

        /// <summary>
        /// The customer email parameter has a fixed default, so callers may leave it out.
        /// </summary>
        Task<PaymentResponse.DynamicAccount> MakeDynamicPayment(string reference, string businessId,
            decimal amount, string customerName,
            string customerEmailAddress = "ValbeVanCustomerPayment@talvolor.com");

        Task<PaymentResponse.DynamicAccount> MakeDynamicPayment(DynamicPaymentRequest request);

        Task<PaymentResponse.TerminalPayment> MakeTerminalPayment(string reference, string businessId, 
            decimal amount, string terminalSerial);

        Task<PaymentResponse.TerminalPayment> MakeTerminalPayment(TerminalPaymentRequest request);

        Task<bool> RedirectPayment(int currentOutletId, string paymentReference, int targetOutletId,
            string businessId);

        /// <summary>
        /// The request form still needs currentOutletId, which is passed separately from the
        /// request object.
        /// </summary>
        Task<bool> RedirectPayment(AssignPaymentRequest request, int currentOutletId);
    }
}
