using System;

namespace ValbeVan.Data
{
    /// <summary>
    /// Per-customer coupon totals over the period from StartDate to EndDate.
    /// </summary>
    public sealed class CouponStats
    {
        public int CustomerId { get; set; } // CustomerId (Primary key)
        public string CustomerUId { get; set; } // CustomerUId (length: 36)
        public string Code { get; set; } // Code (Primary key) (length: 20)
        public string FullName { get; set; } // FullName (Primary key) (length: 400)
        public decimal Credit { get; set; } // Credit (Primary key)
        public decimal Debit { get; set; } // Debit (Primary key)
        public int Count { get; set; } // Count (Primary key)
        public int TransactionCount { get; set; } // TransactionCount (Primary key)
        public int CouponCount { get; set; } // CouponCount (Primary key)
        public DateTime StartDate { get; set; } // StartDate (Primary key)
        public DateTime EndDate { get; set; } // EndDate (Primary key)
    }

}
