/*
 * Parses a stored password record, which is either a plain hash or a wrapped token holding a date
 * and a hash, and works out its expiry status against a given current date. Encrypt builds the
 * wrapped form from a password and a date. IsValid checks a password against the hash the
 * constructor extracted, and all hashing goes through the supplied IHashService.
 */
using System;
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.Enums;
using System.Globalization;

namespace ValbeVan.Common.Models
{
    public sealed class PasswordModel
    {
        private const string Prefix = "era78og4:";
        private const string Suffix = ":wo7g3li7";
        private readonly IHashService _hashService;

        public PasswordModel(string passwordHash, int daysToExpire, DateTime currentDate, IHashService hashService)
        {
            if (string.IsNullOrWhiteSpace(passwordHash))
            {
                throw new ArgumentNullException(nameof(passwordHash));
            }
            _hashService = hashService;
            // Either marker on its own selects the wrapped form, and both markers are stripped
            // wherever they appear before decoding.
            if (passwordHash.StartsWith(Prefix) || passwordHash.EndsWith(Suffix))
            {
                passwordHash = passwordHash.Replace(Prefix, string.Empty).Replace(Suffix, string.Empty);
                string result;
                try
                {
                    result = hashService.DecodeSHA1(passwordHash);
                }
                catch
                {
                    throw new InvalidOperationException("Invalid password hash");
                }
                if (result.Length < 11)
                {
                    throw new ArgumentException("Invalid password hash length", nameof(passwordHash));
                }
                // The first 11 characters are the date that Encrypt writes as dd-MMM-yyyy, and the
                // rest is the password hash, which is empty if the decoded text is exactly 11
                // characters long.
                PasswordHash = result.Substring(11);
                // With daysToExpire of zero or less, the date is not parsed, so Status and
                // ExpiryDate keep their default values.
                if (daysToExpire > 0)
                {
                    if (DateTime.TryParse(result.Substring(0, 11), out DateTime txDate))
                    {
                        ExpiryDate = txDate.Date.AddDays(daysToExpire);
                        // Compares the stored day plus daysToExpire with the current day: the same
                        // day gives Notify, a later one gives Valid, and an earlier one gives
                        // Expired. For example, 30 days added to a date 30 days before currentDate
                        // gives Notify.
                        switch (ExpiryDate.Value.Date.CompareTo(currentDate.Date))
                        {
                            case 0:
                                Status = PasswordStatus.Notify;
                                break;
                            case 1:
                                Status = PasswordStatus.Valid;
                                break;
                            default:
                                Status = PasswordStatus.Expired;
                                break;
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("Invalid password date");
                    }
                }
            }
            else
            {
                PasswordHash = passwordHash;
                // A plain hash carries no date, so when expiry is in force it is marked Initial
                // instead.
                Status = daysToExpire > 0 ? PasswordStatus.Initial : PasswordStatus.Valid;
            }
            CurrentDate = currentDate;
        }

        public string PasswordHash { get; }

        public PasswordStatus Status { get; }

        public DateTime? ExpiryDate { get; }
        
        public DateTime CurrentDate { get; }

        public bool IsValid(string password)
        {
            return PasswordHash == _hashService.EncodeSHA256(password);
        }

        public static string Encrypt(string password, DateTime date, IHashService hashService)
        {
            string _date = date.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
            string encodedToken = hashService.EncodeSHA1(_date + hashService.EncodeSHA256(password));
            return Prefix + encodedToken + Suffix;
        }
    }
}
