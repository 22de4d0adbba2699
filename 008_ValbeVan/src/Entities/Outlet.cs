/*
 * Maps the Outlets table: id, active flag, customer id, description and franchise flag. The key is
 * not database-generated, so each insert must supply OutletId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Outlets")]
    public class Outlet
    {
        [Column(IsPrimaryKey = true)]
        public int OutletId { get; set; }

        [Column]
        public bool Active { get; set; }

        [Column]
        public string CustomerId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public bool IsFranchise { get; set; }
    }
}
