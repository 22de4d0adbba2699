/*
 * Maps Disbursements by its database-generated key alone; no other column is mapped.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Disbursements")]
    public class Disbursement
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int DisbursementId { get; set; }
    }
}
