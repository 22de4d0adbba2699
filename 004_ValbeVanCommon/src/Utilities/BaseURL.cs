/*
 * Base for URL builders that stores the base address with https rewritten to http.
 */
namespace ValbeVan.Common.Utilities {
    public abstract class BaseURL {
        public string _baseUrl;
        public BaseURL (string baseUrl) {
            _baseUrl = baseUrl.Replace ("https", "http");
        }
        public override string ToString () {
            return _baseUrl;
        }
    }
}
