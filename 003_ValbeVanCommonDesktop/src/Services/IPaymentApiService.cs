/*
 * Declares asynchronous payment operations for a business. They download a payment, check its
 * status, create a dynamic virtual-account payment or a terminal payment, and redirect a payment
 * between outlets. Each operation comes as two overloads: one takes the individual values, and the
 * other takes a request contract object.
 */
using System.Threading.Tasks;

using ValbeVan.Payments.Contracts.Payments;
using ValbeVan.Payments.Contracts.VirtualAccounts;

namespace ValbeVan.Common.Desktop.Services
{
	public interface IPaymentApiService
	{
		Task<bool> DownloadPayment(string businessId, string merchantReference, string gatewayReference);

		Task<bool> DownloadPayment(PaymentDownloadRequest request);

		Task<PaymentResponse> GetPaymentStatus(string businessId, string reference);

		Task<PaymentResponse> GetPaymentStatus(PaymentStatusRequest request);

		/// <summary>
		/// Makes the dynamic payment.
		/// </summary>
		/// <param name="reference">The reference.</param>
		/// <param name="businessId">The business unique identifier.</param>
		/// <param name="amount">The amount.</param>
		/// <param name="customerName">Name of the customer.</param>
		/// <param name="customerEmailAddress">The customer email address.</param>
		/// <returns>A virtual account</returns>
		Task<PaymentResponse.DynamicAccount> MakeDynamicPayment(string reference, string businessId, decimal amount, string customerName, string customerEmailAddress = "customer.payment@shop.example");

		/// <summary>
		/// The typed-request form returns the same nested DynamicAccount result as the field-based
		/// overload above.
		/// </summary>
		Task<PaymentResponse.DynamicAccount> MakeDynamicPayment(DynamicPaymentRequest request);

		Task<PaymentResponse.TerminalPayment> MakeTerminalPayment(string reference, string businessId, decimal amount, string terminalSerial);

		Task<PaymentResponse.TerminalPayment> MakeTerminalPayment(TerminalPaymentRequest request);

		Task<bool> RedirectPayment(int currentOutletId, string paymentReference, int targetOutletId, string businessId);

		/// <summary>
		/// Unlike the other request-object overloads, this one still takes currentOutletId as a
		/// separate argument beside the request.
		/// </summary>
		Task<bool> RedirectPayment(AssignPaymentRequest request, int currentOutletId);
	}
}
