/*
 * Holds the proxy server address, the internet check mode, an address to probe with a preset
 * default, and a cache lifetime in minutes that defaults to 30.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Common.Desktop.Models
{
    public class ProxyServerSettings
    {
        public string ProxyServerUrl { get; set; }
        public InternetCheckMode InternetCheckMode { get; set; }
        public string InternetProbeUrl { get; set; } = "https://www.google.com";
        public int InternetCacheTtlMinutes { get; set; } = 30;
    }
}
