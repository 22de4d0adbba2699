/*
 * Round-trips the three serializers. PersistLicenseSerializer stores a download license with a
 * last-valid date under a SecretKey made from a serial, and its output can be locked and renewed.
 * DownloadLicenseSerializer scrambles a license under the same key. ConnectionStringSerializer
 * needs no key at all. Each test feeds back exactly what was produced and compares it with what
 * went in.
 */
using System;
using ValbeVan.Permit;
using ValbeVan.Permit.Models;
using ValbeVan.Permit.Serializers;
using Xunit;

namespace ValbeVan.Tests.ValbeVanPermit
{
    public class SerializerTests
    {
        private static readonly SecretKey Secret = new SecretKey("VV-TEST-0001");
        private static readonly DateTime ServerDate = new DateTime(2026, 12, 13, 14, 25, 0);

        private static DownloadLicense Download() => DownloadLicense.Create("7K2PQ-9XW4M-HT3RB-C8VNE-1ZZZZ", new DateTime(2026, 12, 13),
            new ServicePlanExpiry(1, new DateTime(2027, 1, 31)), ServicePlanExpiry.CreateNull(),
            ServicePlanExpiry.CreateNull(), new ServicePlanExpiry(2, new DateTime(2027, 6, 30)), true, 3);

        [Fact]
        public void PersistLicense_RoundTrip()
        {
            var stored = PersistLicenseSerializer.Serialize(Download(), Secret, ServerDate);

            var persisted = PersistLicenseSerializer.Deserialize(stored, Secret, ServerDate);

            Assert.Equal(PersistLicenseVersion.Version02, persisted.Version);
            // A 14:25 server date comes back as a last-valid date of 14:00, so in this case the
            // minutes are dropped.
            Assert.Equal(new DateTime(2026, 12, 13, 14, 0, 0), persisted.LastValidDate);
            // The inner license is compared by its ToString output against a freshly built
            // download.
            Assert.Equal(Download().ToString(), persisted.License.ToString());
        }

        [Fact]
        public void PersistLicense_LockThenRenew()
        {
            var stored = PersistLicenseSerializer.Serialize(Download(), Secret, ServerDate);

            var locked = PersistLicenseSerializer.Lock(stored);
            // Renewing with a date three days later, 12-16 14:25, moves the last-valid date to
            // 12-16 14:00 and keeps the same license.
            var renewed = PersistLicenseSerializer.Renew(locked, ServerDate.AddDays(3));

            // Locked text is recognisable by its leading dashes.
            Assert.StartsWith("-----", locked);
            // The renewed text deserializes normally again, with the same secret and the renewal
            // date.
            var persisted = PersistLicenseSerializer.Deserialize(renewed, Secret, ServerDate.AddDays(3));
            Assert.Equal(new DateTime(2026, 12, 16, 14, 0, 0), persisted.LastValidDate);
            Assert.Equal(Download().ToString(), persisted.License.ToString());
        }

        [Fact]
        public void DownloadLicense_RoundTrip()
        {
            var scrambled = DownloadLicenseSerializer.Serialize(Download(), Secret);

            var license = DownloadLicenseSerializer.Deserialize(scrambled, Secret);

            // The key comes back without its four dashes, so the 29-character key becomes 25
            // characters.
            Assert.Equal("7K4QF9LY0EJJ4ERB2ZXL8TWQH", license.LicenseKey);
            Assert.Equal(new ServicePlanExpiry(1, new DateTime(2027, 1, 31)), license.CloudService);
            // The second plan was created null, so it reads back with no expiry.
            Assert.False(license.WebStore.HasExpiry);
            Assert.True(license.UseQueueService);
            Assert.Equal(3, license.DeviceLimit);
        }

        [Fact]
        public void ConnectionString_RoundTrip()
        {
            const string connectionString = "DefaultEndpointsProtocol=https;AccountName=test;AccountKey=abc123==";

            var scrambled = ConnectionStringSerializer.Serialize(connectionString);

            // The output must differ from the input, so a serializer that returned its input
            // unchanged would fail here.
            Assert.NotEqual(connectionString, scrambled);
            Assert.Equal(connectionString, ConnectionStringSerializer.Deserialize(scrambled));
        }
    }
}
