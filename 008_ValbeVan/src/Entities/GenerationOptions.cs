/*
 * Carries the settings for generating an order or a transfer, such as store, period lengths,
 * validity, product selection and exclusions. OrderGenerationOptions derives its history window
 * start from EndDate and History. TransferGenerationOptions has to be built with a Store.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;

namespace ValbeVan.Entities
{
    public class OrderGenerationOptions
    {
        public int StoreId { get; set; }
        public Period Days { get; set; }
        public Period History { get; set; }
        public DateTime EndDate { get; set; }
        public bool UseUniversal { get; set; } = true;
        /// <summary>
        /// Counts back History.Days from EndDate, so a two-week History with a given EndDate starts
        /// 14 days earlier. If History has not been set, reading this property throws a
        /// NullReferenceException.
        /// </summary>
        public DateTime StartDate { get { return EndDate.AddDays(-1 * History.Days); } }
        public Period Validity { get; set; }
        public ListItem Recipient { get; set; }
        public ProductSelectMode SelectMode { get; set; }
        public ListItem SelectValue { get; set; }
        public ProductExclusion Exclusion { get; set; }
        public bool ApplyStoreFactor { get; set; }
    }

    public class TransferGenerationOptions
    {
        public TransferGenerationOptions(Store store)
        {
            Store = store;
        }

        public Store Store { get; set; }
        public Period Days { get; set; }
        public Period Retention { get; set; }
        public Period Validity { get; set; }
        public Outlet Outlet { get; set; }
        public ProductSelectMode SelectMode { get; set; }
        public ListItem SelectValue { get; set; }
        public ProductExclusion Exclusion { get; set; }
    }
}
