using Newtonsoft.Json;
using ValbeVan.Common;
using ValbeVan.Payments.Contracts;
using System;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace ValbeVan.Desktop.Common.Services
{
    /// <summary>
    /// Routes requests to cloud or proxy based on connectivity and configuration
    /// </summary>
    public static class CloudRequestRouter
    {
        public static async Task<TResponse> RouteRequest<TResponse>(
            Func<Task<TResponse>> cloudAction,
            Func<Task<TResponse>> proxyAction,
            ProxyServerSettings proxyServerSettings)
        {
            // Determine routing strategy
            if (proxyServerSettings.InternetCheckMode == InternetCheckMode.Force)
            {
                // Force mode skips both the connectivity check and the cloud call entirely.
                return await proxyAction();
            }

            // Checked before the cloud call, so a cloud failure cannot change the route used by
            // the fallback filter.
            var route = await InternetConnectivityService.GetOptimalPaymentRouteAsync(proxyServerSettings);

            // Try cloud, fallback to proxy on errors; a ProxyServer route (offline with a proxy
            // URL) goes to the proxy alone
            try
            {
                // Any exception other than PaymentApiException, or one that fails the filter
                // below, propagates to the caller unchanged.
                return await (route == CloudConnectionMode.DirectFiscalHttps ? cloudAction() : proxyAction());
            }
            catch (PaymentApiException ex) when (route == CloudConnectionMode.DirectFiscalHttps &&
                   !string.IsNullOrEmpty(proxyServerSettings.ProxyServerUrl) &&
                   ShouldRetryWithProxy(ex))
            {
                // The proxy is used only when the connectivity check reported the cloud reachable,
                // a proxy URL is configured and the error looks transient; errors from the proxy
                // call itself are not caught.
                return await proxyAction();
            }
        }

        private static bool ShouldRetryWithProxy(PaymentApiException ex)
        {
            // Codes starting with "5" are treated as server-side failures worth retrying
            // elsewhere; a null ErrorCode yields false.
            return ex.ErrorCode == "NETWORK_ERROR"
                || ex.ErrorCode == "TIMEOUT"
                || ex.ErrorCode?.StartsWith("5") == true;
        }
    }
}
