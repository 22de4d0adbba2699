/*
 * Records when a backup ran and which of the local, external and cloud targets it reached; the
 * constructor sets the time and the flags start false.
 */
namespace ValbeVan.Common
{
    using System;

    public class BackupLogEntry
    {
        public BackupLogEntry(DateTime now) => Time = now;

        public DateTime Time { get; set; }

        public bool Local { get; set; }

        public bool External { get; set; }

        public bool Cloud { get; set; }
    }
}
