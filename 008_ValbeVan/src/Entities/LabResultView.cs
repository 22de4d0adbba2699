/*
 * Maps rows of the dbo.vw_LabResults view, reading only each lab result's Id and Date.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_LabResults")]
    public class LabResultView
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public DateTime Date { get; set; }
    }
}
