/*
 * Stores a URL in http form; HTTPS swaps each "http" for "https".
 */
namespace ValbeVan.Objects
{
    public class AppURL
    {
        public AppURL(string url) => HTTP = url.Replace("https", "http");
        public string HTTP { get; }
        public string HTTPS => HTTP.Replace("http", "https");
    }
}
