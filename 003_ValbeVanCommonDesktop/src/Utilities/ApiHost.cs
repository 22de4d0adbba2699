using System;
using System.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Utilities;

namespace ValbeVan.Common.Desktop.Utilities
{
    /// <summary>
    /// The business and payment server addresses. The environment variable VALBEVAN_API_URL (for
    /// example http://127.0.0.1:5810), when set, takes the place of the fixed hosts in Utils.
    /// </summary>
    public static class ApiHost
    {
        public const string Setting = "VALBEVAN_API_URL";

        private static string Host => Environment.GetEnvironmentVariable(Setting)?.TrimEnd('/');

        public static APIUrl[] BusinessURLs =>
            string.IsNullOrEmpty(Host) ? Utils.BusinessURLs : new[] { new APIUrl(Host) };

        /// <summary>
        /// Keeps the number of entries and the path of each, so the payment client's choice of entries is unchanged.
        /// </summary>
        public static PaymentUrl[] PaymentURLs =>
            string.IsNullOrEmpty(Host) ? Utils.PaymentURLs : Utils.PaymentURLs.Select(x => new PaymentUrl(Host + new Uri(x.ToString()).AbsolutePath)).ToArray();
    }
}
