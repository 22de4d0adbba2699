using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.DriveJobSummaryItems")]
    public class DriveJobSummaryItem
    {
        [Column(IsPrimaryKey = true)]
        public int DriverId { get; set; }

        [Column]
        public string DriverUId { get; set; }

        [Column]
        public string FullName { get; set; }

        // NULL while none of the driver's jobs has ended (a job's actual time is set when it ends).
        [Column]
        public int? TotalActualMinutes { get; set; }

        public TimeSpan TotalActualTime => TimeSpan.FromMinutes(TotalActualMinutes ?? 0);

        [Column]
        public double TotalDistance { get; set; }

        [Column]
        public int TotalEstimatedMinutes { get; set; }

        public TimeSpan TotalEstimatedTime => TimeSpan.FromMinutes(TotalEstimatedMinutes);

        [Column]
        public int TotalOdometer { get; set; }
    }
}
