using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.DriveJobSummaryItems")]
    public class DriveJobSummaryItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int DriveJobSummaryItemId { get; set; }

        [Column]
        public string FullName { get; set; }

        [Column(DbType = "Time")]
        public TimeSpan TotalActualTime { get; set; }

        [Column]
        public double TotalDistance { get; set; }

        [Column(DbType = "Time")]
        public TimeSpan TotalEstimatedTime { get; set; }

        [Column]
        public int TotalOdometer { get; set; }
    }
}
