/*
 * Holds the service data fetched for a license and converts it to and from a fixed-width text
 * record. ToString writes the key, download date, four ServicePlanExpiry blocks, queue flag and
 * device limit in that order. Create(string) reads either the 54-character layout that ToString
 * produces or a 50-character layout without plan ids. Dates and integers are written as four
 * base-32 digits through Lib, and ServicePlanExpiry handles its own five-character blocks.
 */
using System;
using System.Linq;

namespace ValbeVan.Permit.Models
{
    /// <summary>
    /// Immutable license downloaded from the api
    /// </summary>
    public class DownloadLicense
    {
        /// <summary>
        /// Radix for dates and the device limit; four digits hold values up to 32^4 - 1 =
        /// 1,048,575.
        /// </summary>
        private const int _base = 32;

        private DownloadLicense(string licenseKey, DateTime currentDate,
            ServicePlanExpiry cloudServicePlan, ServicePlanExpiry webStorePlan, 
            ServicePlanExpiry onlineBackupPlan, ServicePlanExpiry paymentServicePlan, 
            bool useQueueService, int deviceLimit)
        {
            LicenseKey = licenseKey;
            DownloadDate = currentDate;
            CloudService = cloudServicePlan;
            WebStore = webStorePlan;
            OnlineBackup = onlineBackupPlan;
            PaymentService = paymentServicePlan;
            DeviceLimit = deviceLimit;
            UseQueueService = useQueueService;
        }

        public DateTime DownloadDate { get; }
        public string LicenseKey { get; }

        public ServicePlanExpiry CloudService { get; }
        public ServicePlanExpiry WebStore { get; }
        public ServicePlanExpiry OnlineBackup { get; }
        public ServicePlanExpiry PaymentService { get; }
        public bool UseQueueService { get; }
        public int DeviceLimit { get; }

        /// <summary>
        /// Dashes are removed and the key is cut to 25 characters so it fills the first field of
        /// the record; a key with fewer than 25 remaining characters makes Substring throw.
        /// </summary>
        public static DownloadLicense Create(string licenseKey, DateTime currentDate, 
            ServicePlanExpiry cloudServicePlan, ServicePlanExpiry webStorePlan, 
            ServicePlanExpiry onlineBackupPlan, ServicePlanExpiry paymentServicePlan, 
            bool useQueueService, int deviceLimit)
        {
            return new DownloadLicense(
                licenseKey.Replace("-", string.Empty).Substring(0, 25),
                currentDate, cloudServicePlan, webStorePlan,
                onlineBackupPlan, paymentServicePlan,
                useQueueService, deviceLimit);
        }

        public static DownloadLicense Create(string raw)
        {
            // In the 50-character layout each plan field is four date digits with no plan id, so
            // every plan gets PlanId 0.
            if (raw.Length == 50)
            {
                return new DownloadLicense(
                    raw.Substring(0, 25),
                    DeserializeDate(raw.Substring(25, 4)) ?? DateTime.MinValue,
                    new ServicePlanExpiry(0, DeserializeDate(raw.Substring(29, 4))),
                    new ServicePlanExpiry(0, DeserializeDate(raw.Substring(33, 4))),
                    new ServicePlanExpiry(0, DeserializeDate(raw.Substring(37, 4))),
                    new ServicePlanExpiry(0, DeserializeDate(raw.Substring(41, 4))),
                    DeserializeBool(raw.Substring(45, 1)),
                    DeserializeInt(raw.Substring(46, 4))
                    );
            }
            else if (raw.Length == Length)
            {

                return new DownloadLicense(
                    raw.Substring(0, 25),
                    DeserializeDate(raw.Substring(25, 4)) ?? DateTime.MinValue,
                    ServicePlanExpiry.Deserialize(raw.Substring(29, 5)),
                    ServicePlanExpiry.Deserialize(raw.Substring(34, 5)),
                    ServicePlanExpiry.Deserialize(raw.Substring(39, 5)),
                    ServicePlanExpiry.Deserialize(raw.Substring(44, 5)),
                    DeserializeBool(raw.Substring(49, 1)),
                    DeserializeInt(raw.Substring(50, 4))
                    );
            }
            else
            {
                throw new ArgumentException($"Invalid raw license format. Expected length 50 or 54, got {raw.Length}");
            }
        }

        /// <summary>
        /// 25 + 4 + 4 × 5 + 1 + 4 = 54, matching ToString when the key has 25 characters and each
        /// PlanId is one digit.
        /// </summary>
        public const int Length = 54;

        public override string ToString()
        {
            return LicenseKey.Replace("-", string.Empty) + 
                Serialize(DownloadDate) + 
                CloudService.Serialize() + 
                WebStore.Serialize() + 
                OnlineBackup.Serialize() + 
                PaymentService.Serialize() + 
                Serialize(UseQueueService) +
                Serialize(DeviceLimit);
        }

        private static string Serialize(DateTime? date)
        {
            if (!date.HasValue) { return "0000"; }

            // The date becomes the integer yyMMdd, at most 991231, so it always fits in four
            // base-32 digits.
            return Lib.ToBaseX(int.Parse(date.Value.ToString("yyMMdd")), _base).PadLeft(4, '0');
        }

        private static string Serialize(bool value) => (value ? 1 : 0).ToString();
        /// <summary>
        /// Device limits above 1,048,575 need a fifth digit, which makes the record longer than 54
        /// characters.
        /// </summary>
        private static string Serialize(int value) => Lib.ToBaseX(value, _base).PadLeft(4, '0');

        private static DateTime? DeserializeDate(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;

            var date = Lib.FromBaseX(value, _base);
            // Zero stands for no date; formatting to six digits restores a leading zero lost in
            // the integer, so 10101 becomes "010101" before parsing.
            return date == 0 ? default(DateTime?) : DateTime.ParseExact(date.ToString("000000"), "yyMMdd", null);
        }

        /// <summary>
        /// Accepts "1" as written by Serialize(bool), and also text that bool.TryParse reads as
        /// true.
        /// </summary>
        private static bool DeserializeBool(string value) => value == "1" || (bool.TryParse(value, out var result) && result);
        /// <summary>
        /// Empty input gives 0.
        /// </summary>
        private static int DeserializeInt(string value) => string.IsNullOrEmpty(value) ? 0 : (int)Lib.FromBaseX(value, _base);
    }
}
