/*
 * Maps a DriveJobs row: a job given to a driver, with its pickup, destination, stops, cartons,
 * distance and odometer reading, estimated and actual times, start and end dates, and who entered
 * and last updated it. Only Staff can be navigated, through StaffId; DriverId is a plain key
 * column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.DriveJobs")]
    public class DriveJob
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        /// <summary>
        /// Both times map to SQL time columns as TimeSpan; ActualTime is nullable and EstimatedTime
        /// is not.
        /// </summary>
        [Column(DbType = "Time")]
        public TimeSpan? ActualTime { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string Destination { get; set; }

        [Column]
        public float Distance { get; set; }

        [Column]
        public int DriverId { get; set; }

        [Column]
        public DateTime? EndDate { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        /// <summary>
        /// With no Name given, the member name Enteredon is the column name, so renaming the
        /// property changes the column it maps to.
        /// </summary>
        [Column]
        public DateTime Enteredon { get; set; }

        [Column(DbType = "Time")]
        public TimeSpan EstimatedTime { get; set; }

        [Column]
        public string Link { get; set; }

        [Column]
        public int NoOfCartons { get; set; }

        [Column]
        public int OdoAfter { get; set; }

        [Column]
        public string PickUp { get; set; }

        [Column]
        public int StaffId { get; set; }

        [Column]
        public DateTime StartDate { get; set; }

        [Column]
        public int Stops { get; set; }

        [Column]
        public int TypeId { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime? UpdatedOn { get; set; }

        private EntityRef<Staff> _Staff;
        /// <summary>
        /// The setter stores only the reference and changes neither StaffId nor any collection on
        /// the staff side.
        /// </summary>
        [Association(Storage = "_Staff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public Staff Staff { get => _Staff.Entity; set => _Staff.Entity = value; }
    }
}
