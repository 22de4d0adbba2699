/*
 * Holds a labelled decimal amount and lets it be shown and edited as text through FormatValue,
 * which drops a whole-number ".00" ending.
 */
using System;

namespace ValbeVan.Entities
{
    public class DisplaySummaryItem
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public decimal Value { get; set; } = 0;

        public string FormatValue
        {
            // N2 follows the current culture and adds group separators, so 1234 gives "1,234.00"
            // and then "1,234", while 12.50 stays "12.50".
            get { return Value.ToString("N2").Replace(".00", ""); }
            set
            {
                // Null, empty or unparsable text leaves Value as it was, because any parse
                // exception is caught and ignored.
                try
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        Value = decimal.Parse(value);
                    }
                }
                catch (Exception) { }
            }
        }
    }
}
