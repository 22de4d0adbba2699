using System;

namespace ValbeVan.Data
{
    /// <summary>
    /// Customer sales over a period set against a base period. Each Percent field relates the total
    /// figure to its base figure.
    /// </summary>
    public class CustomerSalesSummary : CustomerView
    {
        public DateTime LastDate { get; set; } // LastDate (Primary key)
        public int Validity { get; set; } // Validity (Primary key)
        public decimal TotalAmount { get; set; } // TotalAmount (Primary key)
        public decimal BaseAmount { get; set; } // BaseAmount (Primary key)
        /// <summary>
        /// Float rather than decimal, so these percentages are for display and not exact
        /// arithmetic.
        /// </summary>
        public float AmountPercent { get; set; } // AmountPercent (Primary key)
        public int TotalCount { get; set; } // TotalCount (Primary key)
        public int BaseCount { get; set; } // BaseCount (Primary key)
        public float CountPercent { get; set; } // CountPercent (Primary key)
        public decimal TotalAverage { get; set; } // TotalAverage (Primary key)
        public decimal BaseAverage { get; set; } // BaseAverage (Primary key)
        public float AveragePercent { get; set; } // AveragePercent (Primary key)
    }

}
