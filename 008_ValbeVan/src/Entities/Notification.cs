/*
 * Maps the Notifications table for LINQ to SQL and exposes only its database-generated key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Notifications")]
    public class Notification
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int NotificationId { get; set; }
    }
}
