/*
 * Keeps a URL in http form and derives the https form by replacing http.
 */
namespace ValbeVan.Common.Utilities {
    public class AppURL {
        public AppURL (string url) {
            HTTP = url.Replace ("https", "http");
        }

        public string HTTP { get; }
        public string HTTPS { get => HTTP.Replace ("http", "https"); }
    }
}
