/*
 * Decides whether the machine can reach the internet directly and, from that, whether payment
 * traffic should go direct or through a proxy. CheckConnectivityAsync returns a cached result
 * while it is younger than the TTL, returns a forced offline result in AlwaysProxy mode, and
 * otherwise runs PerformConnectivityCheck, a HEAD request capped at five seconds.
 * GetOptimalPaymentRouteAsync builds on that result. GetOptimalPaymentRoute waits up to two
 * seconds for it before falling back on whether a proxy URL is set. The static cache is shared by
 * every caller until ClearCache empties it.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Concurrent;
using System.Net;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Desktop.Models;

namespace ValbeVan.Common.Desktop.Services
{
    public class InternetConnectivityService
    {
        /// <summary>
        /// Holds at most one entry, because CheckConnectivityAsync always uses the same key
        /// whatever settings are passed.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ConnectivityResult> _cache = new ConcurrentDictionary<string, ConnectivityResult>();
        private static readonly object _lock = new object();

        public class ConnectivityResult
        {
            public bool IsConnected { get; set; }
            public DateTime CheckedAt { get; set; }
            public TimeSpan ResponseTime { get; set; }
            public string ErrorMessage { get; set; }
        }

        public static async Task<ConnectivityResult> CheckConnectivityAsync(ProxyServerSettings settings)
        {
            var cacheKey = "connectivity_default";

            if (_cache.TryGetValue(cacheKey, out var cached))
            {
                var age = DateTime.UtcNow - cached.CheckedAt;
                // The TTL is 30 minutes when settings or its value is null. A result checked 20
                // minutes ago under a 15-minute TTL is stale and triggers a new check.
                var ttl = TimeSpan.FromMinutes(settings?.InternetCacheTtlMinutes ?? 30);

                if (age < ttl)
                {
                    return cached;
                }
            }

            // Forced-proxy results are cached as well, so a later call within the TTL gets them
            // back before the mode is looked at again.
            if (settings?.InternetCheckMode == InternetCheckMode.AlwaysProxy)
            {
                var result = new ConnectivityResult
                {
                    IsConnected = false,
                    CheckedAt = DateTime.UtcNow,
                    ResponseTime = TimeSpan.Zero,
                    ErrorMessage = "Forced proxy mode"
                };

                _cache[cacheKey] = result;
                return result;
            }

            var checkResult = await PerformConnectivityCheck(settings?.InternetProbeUrl ?? "8.8.8.8");
            _cache[cacheKey] = checkResult;
            return checkResult;
        }

        public static async Task<ConnectivityResult> PerformConnectivityCheck(string hostOrUrl)
        {
            var result = new ConnectivityResult
            {
                CheckedAt = DateTime.UtcNow
            };

            try
            {
                var targetUrl = hostOrUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase) 
                    ? hostOrUrl 
                    : $"http://{hostOrUrl}";

                var request = (HttpWebRequest)WebRequest.Create(targetUrl);
                request.Method = "HEAD";
                var stopwatch = System.Diagnostics.Stopwatch.StartNew();

                // This token aborts the request after 5 seconds, since the request's own timeout
                // does not apply to asynchronous calls.
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5)))
                {
                    try
                    {
                        using (cts.Token.Register(() => request.Abort()))
                        using (var response = (HttpWebResponse)await Task.Factory.FromAsync(
                            request.BeginGetResponse, 
                            request.EndGetResponse, 
                            null).ConfigureAwait(false))
                        {
                            stopwatch.Stop();
                            // Any status other than 200 that reaches here, such as a 204 reply,
                            // counts as not connected.
                            result.IsConnected = response.StatusCode == HttpStatusCode.OK;
                            result.ResponseTime = stopwatch.Elapsed;
                        }
                    }
                    catch (Exception) when (cts.Token.IsCancellationRequested)
                    {
                        result.IsConnected = false;
                        result.ResponseTime = TimeSpan.FromSeconds(5);
                        result.ErrorMessage = "Connection timeout";
                    }
                }
            }
            catch (WebException webEx)
            {
                result.IsConnected = false;
                result.ResponseTime = TimeSpan.FromSeconds(5);
                result.ErrorMessage = $"Web request failed: {webEx.Message}";
                
                // A connect failure replaces the generic message with a clearer one.
                if (webEx.Status == WebExceptionStatus.ConnectFailure)
                {
                    result.ErrorMessage = "No internet connection available";
                }
            }
            catch (Exception ex)
            {
                result.IsConnected = false;
                result.ResponseTime = TimeSpan.FromSeconds(5);
                result.ErrorMessage = ex.Message;
            }

            return result;
        }

        public static void ClearCache()
        {
            _cache.Clear();
        }
        
        public static async Task<CloudConnectionMode> GetOptimalPaymentRouteAsync(ProxyServerSettings settings)
        {
            // Returns before any network check or cache lookup.
            if (settings?.InternetCheckMode == InternetCheckMode.AlwaysProxy)
                return CloudConnectionMode.Proxy;
                
            var connectivity = await CheckConnectivityAsync(settings);
            if (connectivity.IsConnected)
                return CloudConnectionMode.Direct;
                
            if (!string.IsNullOrEmpty(settings?.ProxyServerUrl))
                return CloudConnectionMode.Proxy;
                
            // Reached when the check reports offline and ProxyServerUrl is null or empty.
            throw new InvalidOperationException("No internet connection and no proxy server configured");
        }
        
        public static CloudConnectionMode GetOptimalPaymentRoute(ProxyServerSettings settings)
        {
            var task = GetOptimalPaymentRouteAsync(settings);
            task.Wait(2000);
            
            // If the check has not finished within two seconds, this returns Proxy when a proxy
            // URL is set and Direct otherwise. The pending check keeps running and is neither
            // awaited nor cancelled.
            return task.IsCompleted ? task.Result : 
                string.IsNullOrEmpty(settings?.ProxyServerUrl) ? CloudConnectionMode.Direct : CloudConnectionMode.Proxy;
        }
    }
}
