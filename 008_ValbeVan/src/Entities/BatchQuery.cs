/*
 * Maps a dbo.BatchQueries row that stores a query string with its date, a reference, an outlet id
 * and function, object and type ids.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.BatchQueries")]
    public class BatchQuery
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public int FunctionId { get; set; }

        [Column]
        public int ObjectId { get; set; }

        [Column]
        public int OutletId { get; set; }

        [Column]
        public string Query { get; set; }

        [Column]
        public string Ref { get; set; }

        [Column]
        public int TypeId { get; set; }
    }
}
