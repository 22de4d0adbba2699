/*
 * Maps each row of the vw_Transactors view to an object holding contact fields, tags and the
 * transactor's ids. No member is marked as primary key, so LINQ to SQL can read these rows but
 * cannot insert, update or delete them.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Transactors")]
    public class TransactorView
    {
        [Column]
        public string Address { get; set; }

        [Column]
        public string EmailAddress { get; set; }

        [Column]
        public string FirstName { get; set; }

        [Column]
        public string FullName { get; set; }

        [Column]
        public string LastName { get; set; }

        [Column]
        public string MobileNo { get; set; }

        [Column]
        public string Tags { get; set; }

        [Column]
        public int TransactorId { get; set; }

        [Column]
        public string UniversalId { get; set; }
    }
}
