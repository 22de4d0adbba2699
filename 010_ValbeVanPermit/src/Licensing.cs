/*
 * Validates licenses and converts them to and from their stored byte form. Bytes are read as
 * UTF-16 text. A stored string starting with five dashes is a locked file and is reported as
 * date-manipulated. Any other stored string goes through PersistLicenseSerializer, which yields
 * the inner license and the date it was last saved; that date is kept in _lastDate before the key
 * checks run. The key is unshuffled with the serial's code, split into five-character groups and
 * checked by SKGL.Validate, testing expiry, clock rollback and validity in that order.
 */
using System;
using System.Linq;
using System.Text;
using ValbeVan.Permit.Models;
using ValbeVan.Permit.Serializers;
using ValbeVan.Permit.Tools;

namespace ValbeVan.Permit
{
    public class Licensing
    {
        public Licensing(string serial, DateTime date)
        {
            _serverDate = date;
            // The serial string is cast to SecretKey; its Code later drives the key unshuffling,
            // and it is cast back to string for each License.
            _serial = (SecretKey)serial;
        }

        #region VALIDATION

        public License Validate(byte[] bin)
        {
            var str = Lib.ByteToString(bin);
            // Lock overwrites the five-character date code with dashes, so a locked bin is caught
            // here before any deserialization.
            if (str.StartsWith("-----"))
            {
                var license = new License(_serverDate, _lastDate, (string)_serial);
                license.SetInvalidLicense(LicenseStatus.DateManipulated);
                return license;
            }

            var lic = PersistLicenseSerializer.Deserialize(str, _serial, _serverDate);
            // The saved date must be stored before the inner license is validated, because the
            // rollback check compares the server date against _lastDate.
            _lastDate = lic.LastValidDate;
            return Validate(lic.License);
        }

        public License Validate(DownloadLicense downloadLicense)
        {
            if (string.IsNullOrEmpty((string)_serial))
                throw LicenseException.CreateSerialEmpty();

            var license = new License(_serverDate, _lastDate, (string)_serial, KeyShuffler.Unshuffle(downloadLicense.LicenseKey, _serial.Code));
            var key = new SKGL.Validate { secretPhase = license.Serial, Key = Demarcate(license.Key, 5) };

            try
            {
                // Expiry is tested first, so an expired key is reported as expired even if the
                // clock was also rolled back.
                if (key.IsExpired || key.DaysLeft < 0)
                {
                    license.SetInvalidLicense(LicenseStatus.ExpiredLicense);
                }
                else if (_serverDate.AddHours(1) < _lastDate)
                {
                    // Reached when the server clock is more than one hour behind the last saved
                    // date, e.g. saved at 14:00 while the server reads 12:30.
                    license.SetInvalidLicense(LicenseStatus.DateManipulated);
                }
                else if (key.IsValid)
                {
                    license.SetValidLicense(key.CreationDate, key.SetTime, key.Features, downloadLicense);
                }
                else
                {
                    license.SetInvalidLicense(LicenseStatus.InvalidLicense);
                }
            }
            catch (Exception)
            {
                // Any exception while reading the key's properties yields an invalid license
                // instead of propagating to the caller.
                license.SetInvalidLicense(LicenseStatus.InvalidLicense);
            }

            return license;
        }

        public byte[] GetNewBin(byte[] bin)
        {
            // Only the date code is rewritten with the server date, which also turns a locked bin
            // back into a readable one.
            return Lib.StringToByte(PersistLicenseSerializer.Renew(Lib.ByteToString(bin), _serverDate));
        }

        public byte[] GetLockBin(byte[] bin)
        {
            return Lib.StringToByte(PersistLicenseSerializer.Lock(Lib.ByteToString(bin)));
        }
        #endregion

        #region PERSIST

        public byte[] GetBin(DownloadLicense license)
        {
            return Lib.StringToByte(PersistLicenseSerializer.Serialize(license, _serial, _serverDate));
        }

        #endregion

        protected static string Demarcate(string serial, int n = 5)
        {
            // The key is cut into groups of n joined by dashes, and a shorter trailing remainder
            // is dropped; e.g. a 12-character key gives two groups of 5 and loses the last 2.
            return string.Join("-", Enumerable.Range(0, serial.Length / n).Select(i => serial.Substring(i * n, n)));
        }

        protected readonly SecretKey _serial;
        private readonly DateTime _serverDate;
        /// <summary>
        /// Stays at DateTime.MinValue until a bin is validated, so validating a DownloadLicense
        /// directly can never trip the rollback check.
        /// </summary>
        private DateTime _lastDate;
    }

    // ReSharper disable once InconsistentNaming
    public static class Lib
    {
        public static long FromBaseX(string IBaseX, int IBase)
        {
            IBaseX = IBaseX.ToUpper();
            string[] remainingTable = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };

            long result = 0;
            for (var iCurrent = IBaseX.Length - 1; iCurrent >= 0; iCurrent--)
            {
                // Digits are read from the right, each weighted by IBase to the power of its
                // position; e.g. "1Z" in base 36 is 1*36 + 35 = 71. A character outside 0-9 and
                // A-Z throws InvalidCastException.
                long multifactor = (long)Math.Pow(IBase, (IBaseX.Length - 1) - iCurrent);
                if (remainingTable.Contains(IBaseX[iCurrent].ToString()))
                {
                    result += Array.LastIndexOf(remainingTable, IBaseX[iCurrent].ToString()) * multifactor;
                }
                else
                {
                    throw new System.InvalidCastException();
                }
            }
            return result;
        }

        public static string ToBaseX(long longValue, int baseValue)
        {
            if (baseValue < 2 || baseValue > 36)
            {
                throw new IndexOutOfRangeException("Base is out of range please enter a value between 2 and 36.");
            }

            var digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
            digits = digits.Take(baseValue).ToArray();

            string result = string.Empty;

            // The do-while always emits at least one digit, so zero becomes "0"; e.g. 71 in base
            // 36 gives remainder 35 ("Z"), then 1, giving "1Z".
            do
            {
                decimal mod = longValue % baseValue;
                result = digits[(int)mod] + result;
                longValue = (long)Math.Floor(longValue / (double)baseValue);
            } while (longValue >= 1);
            return result;
        }

        public static byte[] StringToByte(string str)
        {
            // Encoding.Unicode is UTF-16 little-endian, so stored bins use two bytes per character
            // and must be read back with ByteToString.
            return Encoding.Unicode.GetBytes(str);
        }

        public static string ByteToString(byte[] bite)
        {
            return Encoding.Unicode.GetString(bite, 0, bite.Length);
        }
    }
}
