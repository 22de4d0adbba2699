/*
 * Maps rows of dbo.vw_StaffLogs with staff name, category and text. Having no primary key column,
 * it is read-only to LINQ to SQL.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_StaffLogs")]
    public class StaffLogView
    {
        [Column]
        public DateTime Date { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public string Tags { get; set; }

        [Column]
        public string StaffName { get; set; }

        [Column]
        public string Category { get; set; }

        [Column]
        public string Description { get; set; }
    }
}
