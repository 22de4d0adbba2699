/*
 * Status of one business service: enabled and active flags, whether a connection exists, and an
 * optional expiry date.
 */
using System;

namespace ValbeVan.Common.Models
{
    public class BusinessServiceStatus
    {
        public bool Enabled { get; set; }

        public bool Active { get; set; }

        public bool HasConnection { get; set; }

        public DateTime? ExpiryDate { get; set; }
    }
}
