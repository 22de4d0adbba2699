/*
 * One dated entry with a staff name; read-only Amount sums Credit and Debit, so 0 and 40 give 40.
 */
using System;

namespace ValbeVan.Entities
{
    public class EvacItem
    {
        public DateTime Date { get; set; }
        public string Description { get; set; }
        public decimal Credit { get; set; }
        public decimal Debit { get; set; }
        public decimal Amount { get { return Credit + Debit; } }
        public string StaffName { get; set; }
    }
}
