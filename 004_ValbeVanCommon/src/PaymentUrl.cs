/*
 * Builds payment service addresses under the /pay and /payments paths, wrapping each in an AppURL.
 * The profile and outlet-update routes come from PaymentRoutes using the business id, and the code
 * argument is added as the code query parameter.
 */
namespace ValbeVan.Common
{
    using Routes;

    public class PaymentUrl : BaseURL, IProxiedPaymentUrl
    {
        public PaymentUrl(string baseUrl) : base(baseUrl)
        {
        }

        public AppURL PayTerminal() => new AppURL(_baseUrl + "/pay/terminal");

        public AppURL PayDynamicAccount() => new AppURL(_baseUrl + "/pay/dynamic");

        public AppURL AssignPayment() => new AppURL(_baseUrl + "/payments/assign");

        /// <summary>
        /// Example: outlet 7 gives base + "/payments/redirect/7".
        /// </summary>
        public AppURL RedirectPayment(int outletId) => new AppURL(string.Format("{0}/payments/redirect/{1}", _baseUrl, outletId));

        public AppURL PaymentDownload() => new AppURL(_baseUrl + "/payments/download");

        public AppURL PaymentStatus() => new AppURL(_baseUrl + "/payments/status");

        public AppURL SetProfile(string businessId, string code) => new AppURL(_baseUrl + "/" + PaymentRoutes.FormatSetProfileRoute(businessId) + "?code=" + code);

        public AppURL GetProfile(string businessId, string code) => new AppURL(_baseUrl + "/" + PaymentRoutes.FormatGetProfileRoute(businessId) + "?code=" + code);

        public AppURL UpdateOutlet(string businessId, string code) => new AppURL(_baseUrl + "/" + PaymentRoutes.FormatUpdateOutletRoute(businessId) + "?code=" + code);

        public override string ToString() => _baseUrl;
    }
}
