/*
 * Defines the exception thrown for license failures, carrying a short machine-readable code next
 * to the message. Two static factories build the empty-serial and past-date cases, so every caller
 * uses the same code strings.
 */
using System;

namespace ValbeVan.Permit
{
    public class LicenseException : Exception
    {
        public LicenseException(string code, string message) : base(message)
        {
            Code = code;
        }

        public LicenseException(string code, string message, Exception innerException) : base(message, innerException)
        {
            Code = code;
        }

        public string Code { get; set; }

        public static LicenseException CreateSerialEmpty()
        {
            return new LicenseException("SerialKeyEmpty", "Serial key is empty.");
        }

        public static LicenseException CreateInvalidDays()
        {
            return new LicenseException("InvalidDays", "Can't generate a license for the past.");
        }

        public override string ToString()
        {
            // The code appears both before and after the base text, which already holds the
            // message and stack trace.
            return string.Format("[{0}] - {1}, Code: {2}", Code, base.ToString(), Code);
        }
    }
}
