/*
 * Builds endpoint addresses by appending a fixed path, and any given id or host name, to one base
 * and wrapping the result in an AppURL.
 */
namespace ValbeVan.Objects
{
    public class APIUrl
    {
        public string _http;
        /// <summary>
        /// Replace turns each "https" into "http", so the base and every address built on it stay
        /// in http form.
        /// </summary>
        public APIUrl(string baseurl) => _http = baseurl.Replace("https", "http");
        public AppURL Host(string hostname) =>  new AppURL(_http + "/host?name=" + hostname);
        public AppURL BusinessLimit(string id) => new AppURL(_http + "/limits/" + id);
        public AppURL OutletLimit(int id) => new AppURL($"{_http}/outlet/limits/{id}");
        public AppURL UpdateBackup(int id) => new AppURL($"{_http}/outlet/update-backup/{id}");
        public AppURL Connection(string id) => new AppURL(_http + "/connection/" + id);
        public AppURL Outlets(string id) => new AppURL(_http + "/outlets/" + id);
        public AppURL SendInvoice => new AppURL(_http + "/send-receipt");
        public override string ToString() => _http;

    }
}
