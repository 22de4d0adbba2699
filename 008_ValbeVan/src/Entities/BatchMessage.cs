/*
 * Maps a dbo.BatchMessages row: a dated message with a model string and a type id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.BatchMessages")]
    public class BatchMessage
    {
        /// <summary>
        /// The property BatchMessageId maps to the Id column through Name = "Id".
        /// </summary>
        [Column(Name = "Id", IsPrimaryKey = true, IsDbGenerated = true)]
        public int BatchMessageId { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string Message { get; set; }

        [Column]
        public string Model { get; set; }

        [Column]
        public int TypeId { get; set; }
    }
}
