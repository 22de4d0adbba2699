/*
 * Read row of the vw_DriveJobs view: a drive job with a FullName, a MobileNo, a text status and
 * tags. Unlike DriveJob, ActualTime and EndDate are not nullable here, and Distance and Stops are
 * doubles.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_DriveJobs")]
    public class DriveJobView
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column(DbType = "Time")]
        public TimeSpan ActualTime { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string Destination { get; set; }

        [Column]
        public double Distance { get; set; }

        [Column]
        public DateTime EndDate { get; set; }

        [Column]
        public DateTime Enteredon { get; set; }

        [Column(DbType = "Time")]
        public TimeSpan EstimatedTime { get; set; }

        [Column]
        public string FullName { get; set; }

        [Column]
        public string MobileNo { get; set; }

        [Column]
        public int NoOfCartons { get; set; }

        [Column]
        public string PickUp { get; set; }

        [Column]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Status comes from the view as text rather than as an id.
        /// </summary>
        [Column]
        public string Status { get; set; }

        [Column]
        public double Stops { get; set; }

        [Column]
        public string Tags { get; set; }
    }
}
