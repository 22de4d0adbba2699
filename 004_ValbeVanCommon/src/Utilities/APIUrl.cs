/*
 * Builds business API endpoint addresses from one base address and wraps each in an AppURL, so
 * callers can pick the http or https form. The base goes through BaseURL, which rewrites https to
 * http, so every path here is appended to an http base. Values are joined by plain concatenation
 * or string.Format with no escaping, so callers must pass text that is already valid in a path or
 * query.
 */
using ValbeVan.Common.Models;

namespace ValbeVan.Common.Utilities {
    public class APIUrl : BaseURL {
        public APIUrl (string baseUrl) : base (baseUrl) { }

        /// <summary>
        /// The hostname is placed in the query string exactly as given.
        /// </summary>
        public AppURL Host (string hostname) => new AppURL (_baseUrl + "/host?name=" + hostname);

        public AppURL BusinessLimit (string businessId) => new AppURL (_baseUrl + "/limits/" + businessId);
        public AppURL BusinessSubscription (string businessId) => new AppURL (_baseUrl + "/subscription/" + businessId);
        public AppURL BusinessIntake () => new AppURL (_baseUrl + "/biz/intake");

        public AppURL BusinessIntakeVerification () => new AppURL (_baseUrl + "/biz/intake/verification");
        public AppURL ResendBusinessIntakeVerification () => new AppURL (_baseUrl + "/biz/intake/verification/resend");
        public AppURL CompleteBusinessIntakeVerification () => new AppURL (_baseUrl + "/biz/intake/verification/complete");

        public AppURL BusinessDevices () => new AppURL (_baseUrl + "/devices");
        /// <summary>
        /// The outlet id comes before the device id in the path, the reverse of the parameter
        /// order: device d1 at outlet 4 gives {base}/devices/4/d1.
        /// </summary>
        public AppURL DeleteBusinessDevice (string deviceId, int outletId) => new AppURL (string.Format ("{0}/devices/{1}/{2}", _baseUrl, outletId, deviceId));

        public AppURL OutletLimit (int outletId) => new AppURL (string.Format ("{0}/outlet/limits/{1}", _baseUrl, outletId));
        public AppURL OutletLicense (int outletId, string secret) => new AppURL(string.Format("{0}/outlet/license/{1}/{2}", _baseUrl, outletId, secret));
        public AppURL UpdateBackup (int outletId) => new AppURL (string.Format ("{0}/outlet/update-backup/{1}", _baseUrl, outletId));

        public AppURL Connection (string businessId) => new AppURL (_baseUrl + "/connection/" + businessId);

        /// <summary>
        /// Cloud and Ecommerce are added only when they have a value, while ActiveOnly and
        /// IncludeOutlets are always sent. Booleans are lowercased, so Cloud true with the other
        /// two false gives ?cloud=true&amp;activeOnly=false&amp;includeOutlets=false.
        /// </summary>
        public AppURL BusinessServiceList (BusinessServiceListFilter filter) {
            var queries = new System.Collections.Generic.List<string> ();
            if (filter.Cloud != null) {
                queries.Add ("cloud=" + filter.Cloud.Value.ToString ().ToLowerInvariant ());
            }
            if (filter.Ecommerce != null) {
                queries.Add ("ecommerce=" + filter.Ecommerce.Value.ToString ().ToLowerInvariant ());
            }
            queries.Add ("activeOnly=" + filter.ActiveOnly.ToString ().ToLowerInvariant ());
            queries.Add ("includeOutlets=" + filter.IncludeOutlets.ToString ().ToLowerInvariant ());
            return new AppURL (_baseUrl + "/business-service-list?" + string.Join ("&", queries));
        }

        public AppURL ExpiringServices () => new AppURL (_baseUrl + "/expiring");
        public AppURL AiServiceList () => new AppURL (_baseUrl + "/ai-service-list");
        public AppURL DeductWalletTokens (string businessId) => new AppURL (_baseUrl + "/wallets/" + businessId + "/deduct");
        public AppURL Outlets (string businessId) => new AppURL (_baseUrl + "/outlets/" + businessId);
        public AppURL Products () => new AppURL (_baseUrl + "/products");
        public AppURL Manufacturers () => new AppURL (_baseUrl + "/manufacturers");
        /// <summary>
        /// Unlike its neighbours this is a property, so each read builds a new AppURL.
        /// </summary>
        public AppURL SendInvoice => new AppURL (_baseUrl + "/send-receipt");

        public override string ToString () {
            return _baseUrl;
        }
    }
}
