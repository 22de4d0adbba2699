/*
 * Hands out HttpClient instances through a lazily created shared factory. Each GetHttpClient call
 * makes a new client and sets the process-wide ServicePointManager protocol list, which affects
 * every later connection in the process, not just this client.
 */
using ValbeVan.Common.Desktop.Services;
using System.Net;
using System.Net.Http;
using System.Net.Security;

namespace ValbeVan.Backup
{
    public class HttpFactory : IHttpFactory
    {
        private static IHttpFactory _instance;

        public HttpClient GetHttpClient()
        {
            var client = new HttpClient();

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            return client;
        }
        public static IHttpFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HttpFactory();
                }
                return _instance;
            }
        }
    }
}
