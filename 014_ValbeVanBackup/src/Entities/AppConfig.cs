using System;

namespace ValbeVan.Backup.Entities
{
    /// <summary>
    /// The local AppConfig row as SqlFactory.Backup.GetAppConfig reads it; only the columns the
    /// backup uses are mapped.
    /// </summary>
    public class AppConfig
    {
        public int OutletId { get; set; }
        public string BusinessId { get; set; }
        public DateTime? LastCloudBackup { get; set; }
    }
}
