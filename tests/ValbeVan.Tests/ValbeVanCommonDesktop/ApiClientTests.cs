/*
 * Each test gets its own BusinessApiServer on a free loopback port, started in the constructor,
 * and its base address is published under the ApiHost.Setting environment variable; Dispose clears
 * that variable and then stops the server. Because the variable is process-wide, the xUnit
 * collection keeps these tests from running in parallel with others in the same collection. The
 * services are called over real HTTP through HttpService and HttpFactory. RecordingHttpService
 * also keeps the last payload handed to any Send overload, so a test can inspect the request
 * object that was built. The last test drives CloudRequestRouter with a connectivity probe that
 * cannot connect.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using BusinessApi;
using ValbeVan.Common;
using ValbeVan.Common.Desktop.Exceptions;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Common.Desktop.Services;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Desktop.Common.Services;
using ValbeVan.Payments.Contracts.Payments;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCommonDesktop
{
    /// <summary>
    /// The API clients against the business/payment stand-in on 127.0.0.1, reached through VALBEVAN_API_URL.
    /// </summary>
    [Collection("VALBEVAN_API_URL")]
    public class ApiClientTests : IDisposable
    {
        readonly BusinessApiServer server;

        public ApiClientTests()
        {
            // Binding to port 0 lets the OS choose a free port; the listener is stopped at once so
            // the server can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new BusinessApiServer(port);
            server.Start();
            Environment.SetEnvironmentVariable(ApiHost.Setting, server.BaseAddress);
        }

        public void Dispose()
        {
            // Clearing the variable before stopping means a later test never finds the address of
            // a server that is already stopped.
            Environment.SetEnvironmentVariable(ApiHost.Setting, null);
            server.Stop();
        }

        class HttpFactory : IHttpFactory
        {
            /// <summary>
            /// A new client is made on every call, and the 10-second timeout makes a server that
            /// does not answer fail the test instead of stalling it.
            /// </summary>
            public HttpClient GetHttpClient() => new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        }

        /// <summary>
        /// Passes every call to the real service and keeps what was sent.
        /// </summary>
        class RecordingHttpService : IHttpService
        {
            readonly IHttpService inner = new HttpService(new HttpFactory());
            /// <summary>
            /// Holds only the latest Send payload and is null until a Send runs; Fetch calls leave
            /// it unchanged.
            /// </summary>
            public object Sent;

            public HttpContent CreateHttpContent<T>(T content) => inner.CreateHttpContent(content);
            public Task<TEntity> Fetch<TEntity>(IEnumerable<AppURL> urlList, IFileLogger logger = null, Dictionary<string, string> additionalHeaders = null) => inner.Fetch<TEntity>(urlList, logger, additionalHeaders);
            public Task<TEntity> Fetch<TEntity>(params AppURL[] urlList) => inner.Fetch<TEntity>(urlList);
            public Task<TEntity> FetchAsync<TEntity>(string requestUrl, HttpClient httpClient) => inner.FetchAsync<TEntity>(requestUrl, httpClient);
            public Task<HttpResponseMessage> FetchStringAsync(string requestUrl, HttpClient httpClient) => inner.FetchStringAsync(requestUrl, httpClient);
            public Task<TEntity> GetResponseContentAsync<TEntity>(HttpResponseMessage response) => inner.GetResponseContentAsync<TEntity>(response);
            /// <summary>
            /// Every Send overload records the data before delegating, so the payload is kept even
            /// if the request then fails.
            /// </summary>
            public Task<HttpResponseMessage> Send<TEntity>(TEntity data, bool useHttpsFirst, params AppURL[] urlList) { Sent = data; return inner.Send(data, useHttpsFirst, urlList); }
            public Task<HttpResponseMessage> Send<TEntity>(TEntity data, IEnumerable<AppURL> urlList, bool useHttpsFirst, IFileLogger logger = null, Dictionary<string, string> additionalHeaders = null) { Sent = data; return inner.Send(data, urlList, useHttpsFirst, logger, additionalHeaders); }
            public Task<HttpResponseMessage> Send<TEntity>(TEntity data, bool useHttpsFirst, IFileLogger logger, params AppURL[] urlList) { Sent = data; return inner.Send(data, useHttpsFirst, logger, urlList); }
            public Task<HttpResponseMessage> SendAsync<TEntity>(TEntity data, string requestUrl, HttpClient httpClient) { Sent = data; return inner.SendAsync(data, requestUrl, httpClient); }
        }

        [Fact]
        public async Task PaymentStatusQuerySendsTheReferenceAndBusiness()
        {
            var http = new RecordingHttpService();

            await new PaymentApiService(http).GetPaymentStatus("B-1001", "REF-42");

            // Fails if nothing was sent (Sent is null) or if the request has another type.
            var sent = Assert.IsType<PaymentStatusRequest>(http.Sent);
            Assert.Equal("B-1001", sent.BusinessId);
            Assert.Equal("REF-42", sent.MerchantReference);
        }

        [Fact]
        public async Task BusinessLimitRequestIsRefused()
        {
            var service = new BusinessApiService(new HttpService(new HttpFactory()));

            // ThrowsAsync needs exactly ApiException; a derived exception type would fail the
            // test.
            var error = await Assert.ThrowsAsync<ApiException>(() => service.GetBusinessLimit("B-1001"));

            Assert.Contains(error.Errors, x => x.Contains("Refused: this business has no active licence"));
        }

        [Fact]
        public async Task ConnectionsOfAKnownBusinessAreServed()
        {
            // The known id B-1001 yields connection strings, while the unknown B-9999 must raise
            // ApiException.
            var connections = await ValbeVan.Shared.GetConnectionsFromCloud("B-1001");

            Assert.Contains("Initial Catalog=storedb", connections.StoreString);
            await Assert.ThrowsAsync<ApiException>(() => ValbeVan.Shared.GetConnectionsFromCloud("B-9999"));
        }

        [Fact]
        public async Task OfflineWithAProxy_RequestGoesToTheProxy()
        {
            var settings = new ValbeVan.Common.Desktop.Models.ProxyServerSettings
            {
                ProxyServerUrl = server.BaseAddress,
                // Nothing listens on port 1, so the probe reports no internet.
                InternetProbeUrl = "http://127.0.0.1:1/",
            };
            // Clearing the cache before the call and again in finally stops another test's
            // connectivity result from choosing the route, and stops this offline result from
            // leaking out.
            InternetConnectivityService.ClearCache();
            try
            {
                // The cloud delegate fails with a network-coded PaymentApiException, and the probe
                // finds no internet, so the router should answer from the proxy delegate with
                // "proxy".
                var answer = await CloudRequestRouter.RouteRequest(
                    () => Task.FromException<string>(new PaymentApiException("cloud unreachable", "NETWORK_ERROR", "cloud")),
                    () => Task.FromResult("proxy"),
                    settings);

                Assert.Equal("proxy", answer);
            }
            finally
            {
                InternetConnectivityService.ClearCache();
            }
        }
    }
}
