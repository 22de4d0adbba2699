/*
 * Maps a dbo.AvailableFreeDays row holding a balance for one staff member at a date.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.AvailableFreeDays")]
    public class AvailableFreeDay
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        /// <summary>
        /// Decimal, so the balance can hold fractional values.
        /// </summary>
        [Column]
        public decimal Balance { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public bool IsSpecific { get; set; }

        [Column]
        public int StaffId { get; set; }
    }
}
