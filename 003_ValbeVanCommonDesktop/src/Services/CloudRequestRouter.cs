using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Enums;
using System;
using System.Threading.Tasks;

namespace ValbeVan.Common.Desktop.Services
{
    public static class CloudRequestRouter
    {
        /// <summary>
        /// Routes requests between cloud and proxy based on configuration.
        /// Automatically falls back to proxy if cloud fails and proxy is configured.
        /// </summary>
        public static async Task<TResponse> RouteRequest<TResponse>(
            Func<Task<TResponse>> cloudAction,
            Func<Task<TResponse>> proxyAction,
            ProxyServerSettings proxyServerSettings)
        {
            // Force proxy if configured
            // Check if internet check is disabled
            if (proxyServerSettings.InternetCheckMode == InternetCheckMode.AlwaysProxy)
            {
                return await proxyAction();
            }
            else
            {
                // A route other than Cloud (offline with a proxy URL) goes to the proxy directly;
                // only a Cloud route tries the cloud first and may fall back.
                var route = await InternetConnectivityService.GetOptimalPaymentRouteAsync(proxyServerSettings);
                var routedToCloud = route == CloudConnectionMode.Direct;
                try
                {
                    // Try cloud first, or the proxy alone when the route is not Cloud
                    return await (routedToCloud ? cloudAction() : proxyAction());
                }
                catch (PaymentApiException ex)
                {
                    // Falls back only when the route was Cloud, a proxy URL is set and the error
                    // is retryable. Anything else is rethrown with its original stack.
                    if (routedToCloud &&
                        !string.IsNullOrEmpty(proxyServerSettings.ProxyServerUrl) &&
                        ShouldRetryWithProxy(ex))
                    {
                        // Fall back to proxy for network errors or cloud service issues
                        return await proxyAction();
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Retryable codes are NETWORK_ERROR, TIMEOUT and any code starting with "5", such as
        /// "503". A null code is never retried.
        /// </summary>
        private static bool ShouldRetryWithProxy(PaymentApiException ex)
        {
            // Retry with proxy for:
            // - Network errors (cloud unreachable)
            // - Service unavailable errors
            // - Timeout errors
            return ex.ErrorCode == "NETWORK_ERROR" ||
                   ex.ErrorCode == "TIMEOUT" ||
                   ex.ErrorCode?.StartsWith("5") == true; // 5xx server errors
        }
    }
}
