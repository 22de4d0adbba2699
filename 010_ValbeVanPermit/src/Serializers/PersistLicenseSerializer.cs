/*
 * Builds and parses the stored license string. It consists of a five-character base-36 date code,
 * then the license key padded and shuffled by LicenseKeyScrambler, then "|" and a two-digit
 * version. Deserialize takes the version from after the pipe, the save date from the first five
 * characters and the key from the rest of the first segment. Lock and Renew touch only the date
 * code, so they need no secret key.
 */
using System;
using System.IO;
using ValbeVan.Permit.Models;
using ValbeVan.Permit.Tools;

namespace ValbeVan.Permit.Serializers
{
    public static class PersistLicenseSerializer
    {
        /// <summary>
        /// Subtracted from the yyMMddHH number before encoding to keep the date code short; e.g.
        /// 25031514 - 22120100 = 2911414.
        /// </summary>
        private const int _dateCodeValidator = 22120100;

        private const int _datePadding = 5;

        private const PersistLicenseVersion _currentVersion = PersistLicenseVersion.Version02;

        public static string Serialize(DownloadLicense license, SecretKey secretKey, DateTime serverDate)
        {
            return Serialize(license.ToString(), secretKey, serverDate);
        }

        public static string Serialize(string key, SecretKey secretKey, DateTime serverDate)
        {
            // Dashes are removed first because the scrambler demands exactly the version's key
            // length, 54 characters for the current version.
            return GetDateCode(serverDate) + LicenseKeyScrambler.Scramble(key.Replace("-", string.Empty), secretKey.Code, _currentVersion) + string.Format("|{0:00}", (int)_currentVersion);
        }

        public static PersistLicense Deserialize(string serializedKey, SecretKey secretKey, DateTime date)
        {
            var split = serializedKey.Split('|');
            var version = GetVersion(split);
            return new PersistLicense(version, ParseDateCode(serializedKey.Substring(0, _datePadding)), GetLicense(split, version, secretKey, date));
        }

        private static DownloadLicense GetLicense(string[] split, PersistLicenseVersion version, SecretKey secretKey, DateTime date)
        {
            // The date code is skipped by position, and the rest of the first segment is the
            // shuffled key.
            var key = LicenseKeyScrambler.Unscramble(split[0].Substring(_datePadding), secretKey.Code, version);
            switch (version)
            {
                case PersistLicenseVersion.Version00:
                case PersistLicenseVersion.Version01:
                    // Older versions store only the key, so the other DownloadLicense fields get
                    // zero counts, DateTime.MaxValue expiries and the caller's date.
                    return DownloadLicense.Create(key, date, new ServicePlanExpiry(0, DateTime.MaxValue), new ServicePlanExpiry(0, DateTime.MaxValue), new ServicePlanExpiry(0, DateTime.MaxValue), new ServicePlanExpiry(0, DateTime.MaxValue), false, 0);
                case PersistLicenseVersion.Version02:
                    return DownloadLicense.Create(key);
            }
            throw new ArgumentOutOfRangeException("version", "Unknown license version");
        }

        /// <summary>
        /// Locks a serialized license key by replacing its date code.
        /// </summary>
        /// <param name="key">Serialized license key</param>
        /// <returns>Locked license key.</returns>
        public static string Lock(string key)
        {
            return "-----" + key.Substring(_datePadding);
        }

        /// <summary>
        /// Renews the date code of the license using the server date, which also unlocks a locked key.
        /// </summary>
        /// <param name="key">Serialized license key</param>
        /// <returns>Serialized license key with the server date.</returns>
        public static string Renew(string key, DateTime serverDate)
        {
            // The first five characters are replaced whatever they held, dashes included, which is
            // how a locked key becomes readable again.
            return GetDateCode(serverDate) + key.Substring(5);
        }

        private static PersistLicenseVersion GetVersion(string[] split)
        {
            if (split.Length < 2)
            {
                // A string with no pipe has no version suffix and is read as Version01.
                return PersistLicenseVersion.Version01;
            }
            return (PersistLicenseVersion)int.Parse(split[1].Trim());
        }

        private static string GetDateCode(DateTime date)
        {
            // E.g. 2025-03-15 hour 14 gives 25031514, minus the validator gives 2911414, which in
            // base 36 is "1QEGM"; shorter results are padded with leading zeros to five
            // characters.
            return Lib.ToBaseX(Convert.ToInt32(date.ToString("yyMMddHH")) - _dateCodeValidator, 36).PadLeft(_datePadding, '0');
        }

        private static DateTime ParseDateCode(string code)
        {
            code = (Lib.FromBaseX(code, 36) + _dateCodeValidator).ToString();
            // Reverses GetDateCode by reading the sum as yyMMddHH, adding 2000 to the year and
            // setting minutes to zero with Local kind; the substring positions need the sum to
            // have exactly eight digits.
            return new DateTime(Convert.ToInt16(code.Substring(0, 2)) + 2000, Convert.ToInt16(code.Substring(2, 2)), Convert.ToInt16(code.Substring(4, 2)), Convert.ToInt16(code.Substring(6, 2)), 0, 0, DateTimeKind.Local);
        }
    }
}
