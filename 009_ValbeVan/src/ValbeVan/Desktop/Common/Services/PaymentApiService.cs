/*
 * Sends payment operations from the desktop app to payment HTTP endpoints: card terminal payments,
 * dynamic account payments, moving a payment to another outlet, status checks and payment
 * downloads. Each convenience overload builds a typed request from plain values and forwards it to
 * a request overload. That overload picks the matching route on every configured endpoint and on
 * the proxy URL, then calls SendRequest. SendRequest appends the code query parameter, sends
 * through IHttpService directly or via CloudRequestRouter when a proxy is configured, parses a
 * ServiceResponse envelope and wraps transport, timeout and JSON failures in PaymentApiException.
 * The fields are set once in the constructors and only read afterwards.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Desktop.Services;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Payments.Contracts;
using ValbeVan.Payments.Contracts.Payments;
using ValbeVan.Payments.Contracts.VirtualAccounts;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ValbeVan.Desktop.Common.Services
{
    public class PaymentApiService : IPaymentApiService
    {
        private readonly IHttpService _httpService;
        private readonly IEnumerable<PaymentUrl> _paymentUrlEndpoints;
        private readonly ProxyServerSettings _proxyServerSettings;
        private readonly PaymentUrl _proxyUrl;
        private readonly bool _useProxy;
        /// <summary>
        /// Passed to every ConfigureAwait in this class; true, the default, resumes after each
        /// await on the captured context such as a UI thread, while false lets continuations run on
        /// the thread pool.
        /// </summary>
        private readonly bool _configureAwait;
        private readonly string _code;

        public PaymentApiService(IHttpService httpService, bool continueOnCapturedContext = true)
        {
            _httpService = httpService ?? throw new ArgumentNullException(nameof(httpService));
            // The first entry of ApiHost.PaymentURLs is skipped; Skip is lazy, so each Select over
            // this field reads ApiHost.PaymentURLs again at call time.
            _paymentUrlEndpoints = ApiHost.PaymentURLs.Skip(1);
            // With no proxy settings, the proxy URL defaults to the first remaining endpoint;
            // First throws InvalidOperationException if ApiHost.PaymentURLs has fewer than two
            // entries.
            _proxyUrl = _paymentUrlEndpoints.First();
            _code = "<payment-function-key>";
            // With routing off, SendRequest sends to the cloud endpoints only and never uses the
            // proxy URL.
            _useProxy = false;
            _configureAwait = continueOnCapturedContext;
        }

        public PaymentApiService(IHttpService httpService, ProxyServerSettings proxyServerSettings, bool continueOnCapturedContext = true)
            : this(httpService, continueOnCapturedContext)
        {
            // The chained constructor has already run, so these assignments overwrite its proxy
            // defaults.
            _proxyServerSettings = proxyServerSettings;
            _proxyUrl = new PaymentUrl(_proxyServerSettings.ProxyServerUrl);
            // Proxy routing turns on only for a non-empty URL; with a null or empty
            // ProxyServerUrl, _useProxy stays false and SendRequest ignores _proxyUrl.
            _useProxy = !string.IsNullOrEmpty(_proxyServerSettings.ProxyServerUrl);
        }

        public async Task<PaymentResponse.TerminalPayment> MakeTerminalPayment(string reference, string businessId, decimal amount, string terminalSerial)
        {
            // Builds a card purchase request in NGN for the given terminal serial, carrying the
            // caller's reference.
            var request = TerminalPaymentRequest.CreateMoniepointTerminalRequest(
                businessId,
                amount,
                Currencies.NGN,
                terminalSerial,
                reference,
                TransactionType.PURCHASE,
                IntegratedPaymentMethod.Card);

            return await MakeTerminalPayment(request);
        }

        public async Task<PaymentResponse.TerminalPayment> MakeTerminalPayment(TerminalPaymentRequest request)
        {
            // Each cloud endpoint contributes its terminal-payment route; the ?. yields a null
            // proxy route when _proxyUrl is null.
            var response = await SendRequest<TerminalPaymentRequest, TerminalPaymentResponse>(request,
                _paymentUrlEndpoints.Select(x => x.PayTerminal()), 
                _proxyUrl?.PayTerminal()
            ).ConfigureAwait(_configureAwait);

            // SendRequest throws when Success is false, so Data and Message here come from a
            // successful envelope.
            return PaymentResponse.TerminalPayment.Create(response.Data, response.Message);
        }

        public async Task<PaymentResponse.DynamicAccount> MakeDynamicPayment(string reference, string businessId, decimal amount, string customerName, string customerEmailAddress = "customerpayment@shop.example")
        {
            // A null customerName becomes "Cash Customer", but an empty string passes through
            // unchanged; the currency is fixed to NGN.
            var request = DynamicPaymentRequest.CreateHydrogenPayDVARequest(
                businessId,
                amount,
                Currencies.NGN,
                reference,
                customerName ?? "Cash Customer",
                string.Empty,
                customerEmailAddress,
                string.Empty
            );

            return await MakeDynamicPayment(request);
        }

        public async Task<PaymentResponse.DynamicAccount> MakeDynamicPayment(DynamicPaymentRequest request)
        {
            var response = await SendRequest<DynamicPaymentRequest, DynamicPaymentResponse>(request,
                _paymentUrlEndpoints.Select(x => x.PayDynamicAccount()),
                _proxyUrl?.PayDynamicAccount()
            ).ConfigureAwait(_configureAwait);

            return PaymentResponse.DynamicAccount.Create(response.Data, response.Message);
        }

        private IEnumerable<AppURL> PadUrlWithCode(IEnumerable<AppURL> baseUrls)
        {
            // Each base URL gets the code parameter, and each AppURL is rebuilt from its HTTP
            // value alone.
            return baseUrls.Select(x => new AppURL(PadUrlWithCode(x.HTTP)));
        }

        private AppURL PadUrlWithCode(AppURL baseUrl)
        {
            return new AppURL(PadUrlWithCode(baseUrl.HTTP));
        }

        private string PadUrlWithCode(string baseUrl)
        {
            return $"{baseUrl.TrimEnd('/')}?code={_code}";
        }

        public async Task<bool> RedirectPayment(int currentOutletId, string paymentReference, int targetOutletId, string businessId)
        {
            var request = AssignPaymentRequest.Create(businessId, targetOutletId, paymentReference);

            return await RedirectPayment(request, currentOutletId);
        }

        public async Task<bool> RedirectPayment(AssignPaymentRequest request, int currentOutletId)
        {
            // The current outlet id goes into the route, while the target outlet travels in the
            // request body built by AssignPaymentRequest.Create.
            var response = await SendRequest<AssignPaymentRequest, string>(request,
                _paymentUrlEndpoints.Select(x => x.RedirectPayment(currentOutletId)),
                _proxyUrl.RedirectPayment(currentOutletId)
            ).ConfigureAwait(_configureAwait);

            // A false envelope makes SendRequest throw, so callers see failures as exceptions
            // rather than as a false result.
            return response.Success;
        }

        public async Task<PaymentResponse> GetPaymentStatus(string businessId, string reference)
        {
            var request = PaymentStatusRequest.CreateMoniepointStatusRequest(businessId, reference);
            return await GetPaymentStatus(request);
        }

        /// <summary>
        /// The request, with its business id and reference, is sent to the status endpoints.
        /// </summary>
        public async Task<PaymentResponse> GetPaymentStatus(PaymentStatusRequest request)
        {
            var response = await SendRequest<PaymentStatusRequest, PaymentDownloadResponse>(request,
                _paymentUrlEndpoints.Select(x => x.PaymentStatus()),
                _proxyUrl.PaymentStatus()
            ).ConfigureAwait(_configureAwait);

            // The status result is built from a PaymentDownloadResponse payload, the same type the
            // download call parses.
            return PaymentResponse.PaymentDownload.Create(response.Data, response.Message);
        }

        public async Task<bool> DownloadPayment(string businessId, string merchantReference, string gatewayReference)
        {
            var request = PaymentDownloadRequest.CreateMoniepointDownloadRequest(businessId, merchantReference, gatewayReference);
            return await DownloadPayment(request);
        }

        public async Task<bool> DownloadPayment(PaymentDownloadRequest request)
        {
            var response = await SendRequest<PaymentDownloadRequest, PaymentDownloadResponse>(request,
                _paymentUrlEndpoints.Select(x => x.PaymentDownload()),
                _proxyUrl.PaymentDownload()
            ).ConfigureAwait(_configureAwait);

            // As with RedirectPayment, a failed download surfaces as an exception from
            // SendRequest, not as false.
            return response.Success;
        }

        /// <summary>
        /// TResponse is the Data type inside the ServiceResponse envelope; both type parameters are
        /// constrained to reference types.
        /// </summary>
        private async Task<ServiceResponse<TResponse>> SendRequest<TRequest, TResponse>(
            TRequest request,
            IEnumerable<AppURL> cloudEndpoints,
            AppURL proxyEndpoint
        )
            where TRequest : class
            where TResponse : class
        {
            try
            {
                const bool useHttpsFirst = true;

                HttpResponseMessage httpResponse;

                // The cloud and proxy sends are passed as lambdas, so no request goes out until
                // CloudRequestRouter invokes one of them with the proxy settings.
                if (_useProxy)
                {
                    // Proxy scenario
                    httpResponse = await CloudRequestRouter.RouteRequest(
                        () => _httpService.Send(request, PadUrlWithCode(cloudEndpoints), useHttpsFirst),
                        () => _httpService.Send(request, useHttpsFirst, PadUrlWithCode(proxyEndpoint)),
                        _proxyServerSettings
                    ).ConfigureAwait(_configureAwait);
                }
                else
                {
                    // Cloud-only scenario
                    httpResponse = await _httpService.Send(request, PadUrlWithCode(cloudEndpoints), useHttpsFirst).ConfigureAwait(_configureAwait);
                }

                // The body is parsed as ServiceResponse<TResponse>, and malformed JSON surfaces as
                // a JsonException in the catch below.
                var responseData = await _httpService.GetResponseContentAsync<ServiceResponse<TResponse>>(httpResponse).ConfigureAwait(_configureAwait);

                // Only an explicit Success of false throws; the InvalidOperationException carries
                // the server message and none of the catches below handle it, so it reaches the
                // caller unwrapped.
                if (responseData.Success == false)
                    throw new InvalidOperationException(responseData.Message);

                return responseData;
            }
            catch (HttpRequestException httpEx)
            {
                // Each catch wraps the original exception with an error code, and the source label
                // is "cloud" on both the direct and the proxied route.
                throw new PaymentApiException($"Network error during payment submission: {httpEx.Message}", httpEx, "NETWORK_ERROR", "cloud");
            }
            catch (TaskCanceledException timeoutEx)
            {
                // Any TaskCanceledException from the send or the read is reported with the TIMEOUT
                // code.
                throw new PaymentApiException($"Payment submission timed out: {timeoutEx.Message}", timeoutEx, "TIMEOUT", "cloud");
            }
            catch (JsonException jsonEx)
            {
                throw new PaymentApiException($"Invalid response format: {jsonEx.Message}", jsonEx, "INVALID_RESPONSE", "cloud");
            }
        }

        private async Task<ServiceResponse<TResponse>> GetRequest<TResponse>(IEnumerable<AppURL> cloudEndpoints, AppURL proxyEndpoint)
            where TResponse : class
        {
            try
            {
                ServiceResponse<TResponse> serviceResponse;

                if (_useProxy)
                {
                    // Proxy scenario
                    serviceResponse = await CloudRequestRouter.RouteRequest(
                        () => _httpService.Fetch<ServiceResponse<TResponse>>(PadUrlWithCode(cloudEndpoints)),
                        () => _httpService.Fetch<ServiceResponse<TResponse>>(PadUrlWithCode(proxyEndpoint)),
                        _proxyServerSettings
                    ).ConfigureAwait(_configureAwait);
                }
                else
                {
                    // Cloud-only scenario
                    serviceResponse = await _httpService.Fetch<ServiceResponse<TResponse>>(PadUrlWithCode(cloudEndpoints)).ConfigureAwait(_configureAwait);
                }

                if (serviceResponse.Success == false)
                    throw new InvalidOperationException(serviceResponse.Message);

                return serviceResponse;
            }
            catch (HttpRequestException httpEx)
            {
                throw new PaymentApiException($"Network error during payment submission: {httpEx.Message}", httpEx, "NETWORK_ERROR", "cloud");
            }
            catch (TaskCanceledException timeoutEx)
            {
                throw new PaymentApiException($"Payment submission timed out: {timeoutEx.Message}", timeoutEx, "TIMEOUT", "cloud");
            }
            catch (JsonException jsonEx)
            {
                throw new PaymentApiException($"Invalid response format: {jsonEx.Message}", jsonEx, "INVALID_RESPONSE", "cloud");
            }
        }
    }
}
