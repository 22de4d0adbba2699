/*
 * Converts a DownloadLicense to and from its scrambled text, using the secret key both to scramble
 * and to unscramble.
 */
using ValbeVan.Permit.Models;
using ValbeVan.Permit.Tools;

namespace ValbeVan.Permit.Serializers
{
    public static class DownloadLicenseSerializer
    {
        public static string Serialize(DownloadLicense license, SecretKey secretKey)
        {
            return DownloadKeyScrambler.Scramble(license.ToString(), secretKey);
        }

        public static DownloadLicense Deserialize(string serializedLicense, SecretKey secretKey)
        {
            var key = DownloadKeyScrambler.Unscramble(serializedLicense, secretKey);
            // An empty unscrambled result returns null instead of failing; a shorter non-empty key
            // throws before DownloadLicense.Create parses it.
            if (string.IsNullOrEmpty(key))
                return null;

            if (key.Length < 54)
            {
                throw new System.ArgumentException(string.Format("Serialized license is too short, should be at-least {0} characters.", 54), "serializedLicense");
            }

            return DownloadLicense.Create(key);
        }
    }
}
