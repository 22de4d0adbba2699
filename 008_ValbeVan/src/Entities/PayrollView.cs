/*
 * Maps the dbo.vw_Payrolls view; with no primary key column, LINQ to SQL can read its rows but
 * cannot insert, update or delete them.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Payrolls")]
    public class PayrollView
    {
        [Column]
        public string Description { get; set; }

        [Column]
        public int PayrollId { get; set; }

        [Column]
        public DateTime ValueDate { get; set; }
    }
}
