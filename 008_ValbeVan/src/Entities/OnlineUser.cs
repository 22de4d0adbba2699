/*
 * Maps the OnlineUsers table for LINQ to SQL and exposes only its database-generated key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.OnlineUsers")]
    public class OnlineUser
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int OnlineUserId { get; set; }
    }
}
