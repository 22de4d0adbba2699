/*
 * Builds the service endpoint addresses from one base address, wrapping each in an AppURL so
 * callers can pick the http or https form. Each call concatenates a fresh string and inserts its
 * arguments as given.
 */
namespace ValbeVan.Common
{
    public class APIUrl : BaseURL
    {
        public APIUrl(string baseUrl)
          : base(baseUrl)
        {
        }

        /// <summary>
        /// The host name goes into the name query parameter, so Host("x") gives base +
        /// "/host?name=x".
        /// </summary>
        public AppURL Host(string hostname) => new AppURL(_baseUrl + "/host?name=" + hostname);

        public AppURL BusinessLimit(string businessId) => new AppURL(_baseUrl + "/limits/" + businessId);

        public AppURL BusinessSubscription(string businessId) => new AppURL(_baseUrl + "/subscription/" + businessId);

        public AppURL BusinessDevices() => new AppURL(_baseUrl + "/devices");

        public AppURL OutletLimit(int outletId) => new AppURL(string.Format("{0}/outlet/limits/{1}", _baseUrl, (object)outletId));

        /// <summary>
        /// Example: outlet 7 with secret s yields base + "/outlet/license/7/s".
        /// </summary>
        public AppURL OutletLicense(int outletId, string secret) => new AppURL(string.Format("{0}/outlet/license/{1}/{2}", _baseUrl, (object)outletId, secret));

        public AppURL UpdateBackup(int outletId) => new AppURL(string.Format("{0}/outlet/update-backup/{1}", _baseUrl, outletId));

        public AppURL Connection(string businessId) => new AppURL(_baseUrl + "/connection/" + businessId);

        public AppURL Outlets(string businessId) => new AppURL(_baseUrl + "/outlets/" + businessId);

        public AppURL Products() => new AppURL(_baseUrl + "/products");

        public AppURL Manufacturers() => new AppURL(_baseUrl + "/manufacturers");

        /// <summary>
        /// Unlike the other members this is a property, but it still builds a new AppURL on every
        /// read.
        /// </summary>
        public AppURL SendInvoice => new AppURL(_baseUrl + "/send-receipt");

        public override string ToString() => _baseUrl;
    }
}
