/*
 * Plain data record for one batch message: id, date, type id, message text and a model string.
 */
using System;

namespace ValbeVan.Backup.Entities
{
    public class BatchMessage
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public int TypeId { get; set; }
        public string Message { get; set; }
        public string Model { get; set; }
        public BatchMessage() { }
    }
}
