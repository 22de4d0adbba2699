/*
 * Maps a department with its margin, taxable flag and universal id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Departments")]
    public class Department
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int DepartmentId { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// Any control or list that shows the object through ToString displays the Description.
        /// </summary>
        public override string ToString() => Description;

        [Column]
        public decimal Margin { get; set; }

        [Column]
        public bool Taxable { get; set; }

        [Column]
        public string UniversalId { get; set; }
    }
}
