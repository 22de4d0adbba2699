/*
 * Immutable pairing of a DownloadLicense with the last date it was confirmed valid and the
 * PersistLicenseVersion of its stored format.
 */
using System;

namespace ValbeVan.Permit.Models
{
    public class PersistLicense
    {
        public PersistLicense(PersistLicenseVersion version, DateTime lastValidDate, DownloadLicense license)
        {
            Version = version;
            LastValidDate = lastValidDate;
            License = license;
        }

        public PersistLicenseVersion Version { get; }
        public DateTime LastValidDate { get; }
        public DownloadLicense License { get; }
    }
}
