/*
 * Maps a row of dbo.StaffLogCategories, a described category with a set of staff logs.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StaffLogCategories")]
    public class StaffLogCategory
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int CategoryId { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// No Association attribute or callbacks: the set holds only entries code adds to it.
        /// </summary>
        private EntitySet<StaffLog> _StaffLogs = new EntitySet<StaffLog>();
        public EntitySet<StaffLog> StaffLogs { get => _StaffLogs; set => _StaffLogs.Assign(value); }
    }
}
