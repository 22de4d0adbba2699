/*
 * Carries a business's id, code, name, host and domain with its cloud and web expiry dates, their
 * string forms and active flags; nothing here computes the flags from the dates.
 */
using System;

namespace ValbeVan.Objects
{
    public class BusinessLimit
    {
        public string Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string HostName { get; set; }
        public string Domain { get; set; }
        public DateTime CloudExpiry { get; set; }
        public DateTime WebExpiry { get; set; }
        public string CloudString { get; set; }
        public string WebString { get; set; }
        public DateTime CurrentDate { get; set; }
        public bool CloudActive { get; set; }
        public bool WebActive { get; set; }
    }
}
