/*
 * Holds a timestamp taken from the constructor argument and three independent flags, Local,
 * External and Cloud, which stay false until set.
 */
using System;

namespace ValbeVan.Common.Models
{
    public class BackupLogEntry
    {
        public BackupLogEntry(DateTime now)
        {
            this.Time = now;
        }

        public DateTime Time { get; set; }

        public bool Local { get; set; }

        public bool External { get; set; }

        public bool Cloud { get; set; }
    }
}
