/*
 * Holds lazily created shared objects: a BankDepositHasher and an HttpFactory. Each is built on
 * the first read of its static property and reused afterwards.
 */
using ValbeVan.Common;
using ValbeVan.Desktop.Common;
using ValbeVan.Desktop.Common.Services;
using System.Net.Http;
using ValbeVan.Common.Desktop.Services;
using ValbeVan.Common.Hashing;

namespace ValbeVan
{
    public class ObjectHasherFactory
    {
        private static IBankDepositHasher? _bankepositHasherInstance;
        public static IBankDepositHasher BankDepositInstance
        {
            get
            {
                if (_bankepositHasherInstance == null)
                {
                    _bankepositHasherInstance = new BankDepositHasher();
                }
                return _bankepositHasherInstance;
            }
        }
    }

    public class HttpFactory : IHttpFactory
    {
        private static IHttpFactory? _instance;
        public HttpClient GetHttpClient()
        {
            var httpClient = new HttpClient();            
            // Each call creates a new HttpClient and sets the process-wide ServicePointManager
            // protocol flags to TLS 1.0, 1.1 and 1.2. Connections opened afterwards anywhere in
            // the process use these flags.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            return httpClient;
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
