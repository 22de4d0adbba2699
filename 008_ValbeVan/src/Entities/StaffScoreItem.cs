/*
 * Holds one staff score entry: its codes, score type, count, amount, identifier and page number.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    public class StaffScoreItem
    {
        public string PrintCode { get; set; }
        public string Code { get; set; }
        public StaffScoreType Type { get; set; }
        public int Count { get; set; }
        public decimal Amount { get; set; }
        public int Id { get; set; }
        public int Page { get; set; }
    }
}
