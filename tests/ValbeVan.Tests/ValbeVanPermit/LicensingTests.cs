/*
 * Checks that both Licensing and the older Licencing refuse a made-up key. Each Licensing is bound
 * to a serial and a server date. GetBin turns a DownloadLicense into a stored bin, and Validate
 * reads it back into a status. A locked bin, or a bin validated at a date earlier than the one it
 * was made at, reads as DateManipulated before the key is ever checked.
 */
using System;
using ValbeVan.Permit;
using ValbeVan.Permit.Models;
using Xunit;

namespace ValbeVan.Tests.ValbeVanPermit
{
    public class LicensingTests
    {
        private const string Serial = "VV-TEST-0001";
        private const string MadeUpKey = "7K2PQ-9XW4M-HT3RB-C8VNE-1ZZZZ";
        private static readonly DateTime ServerDate = new DateTime(2026, 12, 13, 14, 0, 0);

        /// <summary>
        /// Every test uses the same download: the first and fourth plan expiries are set, the
        /// middle two are null, the flag is true and the limit is 3.
        /// </summary>
        private static DownloadLicense MadeUpDownload() => DownloadLicense.Create(MadeUpKey, ServerDate,
            new ServicePlanExpiry(1, new DateTime(2027, 1, 31)), ServicePlanExpiry.CreateNull(),
            ServicePlanExpiry.CreateNull(), new ServicePlanExpiry(2, new DateTime(2027, 6, 30)), true, 3);

        [Fact]
        public void Validate_RefusesMadeUpKey()
        {
            var license = new Licensing(Serial, ServerDate).Validate(MadeUpDownload());

            Assert.Equal(LicenseStatus.InvalidLicense, license.Status);
            // A refused key also leaves the web store and the payment service switched off.
            Assert.False(license.EnableWebStore);
            Assert.False(license.PaymentServiceActive);
        }

        [Fact]
        public void Validate_OldLicencing_RefusesMadeUpKey()
        {
            var licence = new Licencing(Serial, ServerDate).Validate(MadeUpKey);

            Assert.Equal(LicenceStatus.InvalidLicence, licence.Status);
        }

        [Fact]
        public void LockedBin_ReadsAsDateManipulated_UntilRenewed()
        {
            var licensing = new Licensing(Serial, ServerDate);
            // The lock is applied to the stored bin, not to the DownloadLicense itself.
            var locked = licensing.GetLockBin(licensing.GetBin(MadeUpDownload()));

            Assert.Equal(LicenseStatus.DateManipulated, licensing.Validate(locked).Status);
            // renewed, the bin reaches the key check again, which refuses the made-up key
            Assert.Equal(LicenseStatus.InvalidLicense, licensing.Validate(licensing.GetNewBin(locked)).Status);
        }

        [Fact]
        public void Validate_ClockTurnedBack_IsDateManipulated()
        {
            var bin = new Licensing(Serial, ServerDate).GetBin(MadeUpDownload());

            // The bin was made on 12-13 and is validated on 12-11, two days earlier, so the clock
            // looks turned back.
            var license = new Licensing(Serial, ServerDate.AddDays(-2)).Validate(bin);

            Assert.Equal(LicenseStatus.DateManipulated, license.Status);
        }
    }
}
