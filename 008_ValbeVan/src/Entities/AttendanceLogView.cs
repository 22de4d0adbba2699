/*
 * Read-only rows of the dbo.vw_AttendanceLogs view, each a staff id and a time, with no primary
 * key mapped.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_AttendanceLogs")]
    public class AttendanceLogView
    {
        [Column]
        public int StaffId { get; set; }

        [Column]
        public DateTime Time { get; set; }
    }
}
