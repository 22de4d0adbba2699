using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using BusinessApi;
using ValbeVan.Common.Desktop.Exceptions;
using ValbeVan.Common.Desktop.Services;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Desktop.Common.Services;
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
            Environment.SetEnvironmentVariable(ApiHost.Setting, null);
            server.Stop();
        }

        class HttpFactory : IHttpFactory
        {
            public HttpClient GetHttpClient() => new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        }

        [Fact]
        public async Task BusinessLimitRequestIsRefused()
        {
            var service = new BusinessApiService(new HttpService(new HttpFactory()));

            var error = await Assert.ThrowsAsync<ApiException>(() => service.GetBusinessLimit("B-1001"));

            Assert.Contains(error.Errors, x => x.Contains("Refused: this business has no active licence"));
        }

        [Fact]
        public async Task ConnectionsOfAKnownBusinessAreServed()
        {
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
            InternetConnectivityService.ClearCache();
            try
            {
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
