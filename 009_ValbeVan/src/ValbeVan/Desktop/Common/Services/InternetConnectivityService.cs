/*
 * Chooses whether payment traffic goes directly over HTTPS or through a proxy server, based on a
 * HEAD probe of a configurable host. CheckConnectivityAsync keeps one shared result in a static
 * cache for a TTL (30 minutes unless set) and caches a disconnected result in forced-proxy mode
 * without probing. GetOptimalPaymentRouteAsync maps that result to a route, and
 * GetOptimalPaymentRoute wraps it in a blocking wait of up to 2 seconds with a fallback that looks
 * only at settings. ClearCache makes the next check probe again.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValbeVan.Common;

namespace ValbeVan.Desktop.Common.Services
{
    public class InternetConnectivityService
    {
        /// <summary>
        /// Static, so every caller shares the same entry; the code only ever writes the single key
        /// "connectivity_default".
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
            var cacheKey = "connectivity_default"; // Single cache entry for all connectivity checks
            
            // Check cache first - if we have a recent result, use it
            if (_cache.TryGetValue(cacheKey, out var cached))
            {
                // CheckedAt is in UTC, so the age is computed against UtcNow; for example, an
                // entry checked 31 minutes ago with a 30-minute TTL is stale and triggers a new
                // probe.
                var cacheAge = DateTime.UtcNow - cached.CheckedAt;
                var cacheTtl = TimeSpan.FromMinutes(settings?.InternetCacheTtlMinutes ?? 30);
                
                // The cache is consulted before the forced-mode check, so a cached result is
                // returned within its TTL even if the mode changed after it was stored.
                if (cacheAge < cacheTtl)
                {
                    return cached;
                }
            }

            // Check forced mode
            if (settings != null && settings.InternetCheckMode == InternetCheckMode.ForcedProxy)
            {
                // Forced proxy mode - don't check internet, cache proxy result
                var proxyResult = new ConnectivityResult
                {
                    IsConnected = false,
                    CheckedAt = DateTime.UtcNow,
                    ResponseTime = TimeSpan.Zero,
                    ErrorMessage = "Forced proxy mode"
                };
                // Storing the disconnected result means later calls within the TTL return it
                // straight from the cache.
                _cache[cacheKey] = proxyResult;
                return proxyResult;
            }

            // Perform actual connectivity check
            var probeUrl = settings?.InternetProbeUrl ?? "8.8.8.8";
            var result = await PerformConnectivityCheck(probeUrl);

            // Cache the result as the new default
            _cache[cacheKey] = result;
            
            return result;
        }

        /// <summary>
        /// Every exception raised inside the try is caught and recorded on the result with
        /// IsConnected false, so callers get a result rather than an exception.
        /// </summary>
        public static async Task<ConnectivityResult> PerformConnectivityCheck(string hostOrUrl)
        {
            var result = new ConnectivityResult
            {
                CheckedAt = DateTime.UtcNow
            };

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(
                    hostOrUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? 
                    hostOrUrl : $"http://{hostOrUrl}");
                
                request.Method = "HEAD";
                var sw = Stopwatch.StartNew();
                
                // This token aborts the request after 5 seconds, since the request's own timeout
                // does not apply to asynchronous calls.
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                using var abort = cts.Token.Register(() => request.Abort());
                try
                {
                    using var response = (HttpWebResponse)(await Task.Factory.FromAsync(
                        request.BeginGetResponse, 
                        request.EndGetResponse, 
                        null).ConfigureAwait(false));
                        
                    sw.Stop();
                    // Only a 200 status counts as connected.
                    result.IsConnected = response.StatusCode == HttpStatusCode.OK;
                    result.ResponseTime = sw.Elapsed;
                }
                catch (Exception) when (cts.Token.IsCancellationRequested)
                {
                    result.IsConnected = false;
                    result.ResponseTime = TimeSpan.FromSeconds(5);
                    result.ErrorMessage = "Connection timeout";
                }
            }
            catch (WebException ex)
            {
                result.IsConnected = false;
                result.ResponseTime = TimeSpan.FromSeconds(5);
                result.ErrorMessage = $"Web request failed: {ex.Message}";
                
                // A failed connect gets a clearer message than the generic one.
                if (ex.Status == WebExceptionStatus.ConnectFailure)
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

        public static async Task<ValbeVan.Common.CloudConnectionMode> GetOptimalPaymentRouteAsync(ProxyServerSettings settings)
        {
            // Forced proxy returns before any cache lookup or probe.
            if (settings != null && settings.InternetCheckMode == InternetCheckMode.ForcedProxy)
            {
                return ValbeVan.Common.CloudConnectionMode.ProxyServer;
            }

            var connectivity = await CheckConnectivityAsync(settings);
            
            if (connectivity.IsConnected)
            {
                return ValbeVan.Common.CloudConnectionMode.DirectFiscalHttps;
            }
            else if (!string.IsNullOrEmpty(settings?.ProxyServerUrl))
            {
                return ValbeVan.Common.CloudConnectionMode.ProxyServer;
            }
            else
            {
                throw new InvalidOperationException("No internet connection and no proxy server configured");
            }
        }

        public static void ClearCache()
        {
            _cache.Clear();
        }

        public static ValbeVan.Common.CloudConnectionMode GetOptimalPaymentRoute(ProxyServerSettings settings)
        {
            var task = GetOptimalPaymentRouteAsync(settings);
            // Waits at most 2 seconds; an unfinished task keeps running and still writes the cache
            // when it completes.
            task.Wait(TimeSpan.FromSeconds(2)); // Short timeout for synchronous calls
            
            // A task that faulted within the wait is also completed, so reading Result rethrows
            // its exception wrapped in an AggregateException.
            if (task.IsCompleted)
            {
                return task.Result;
            }
            else
            {
                // Fallback logic for synchronous calls
                return string.IsNullOrEmpty(settings?.ProxyServerUrl) ? 
                    ValbeVan.Common.CloudConnectionMode.DirectFiscalHttps : 
                    ValbeVan.Common.CloudConnectionMode.ProxyServer;
            }
        }
    }
}
