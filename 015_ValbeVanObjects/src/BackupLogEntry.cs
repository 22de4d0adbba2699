/*
 * Records when one backup ran and whether it reached local, external and cloud targets; each flag
 * starts false.
 */
using System;

namespace ValbeVan.Objects
{
    public class BackupLogEntry
    {
        public BackupLogEntry(DateTime now)
        {
            Time = now;
        }

        public bool Local { get; set; } = false;
        public bool External { get; set; } = false;
        public bool Cloud { get; set; } = false;
        public DateTime Time { get; set; }
    }
}
