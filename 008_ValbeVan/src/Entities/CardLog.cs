/*
 * Maps a dbo.CardLogs row recording a card number with raw data, its date both as a DateTime and
 * as text, and an integer type.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.CardLogs")]
    public class CardLog
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int CardLogId { get; set; }

        [Column]
        public string CardNo { get; set; }

        [Column]
        public string Data { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string DateData { get; set; }

        [Column]
        public int Type { get; set; }
    }
}
