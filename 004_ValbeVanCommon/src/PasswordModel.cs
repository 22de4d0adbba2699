/*
 * Parses a stored password hash. For the wrapped form that Encrypt produces, it recovers the
 * embedded date and derives ExpiryDate and Status from it. IsValid then compares the remaining
 * hash with EncodeSHA256 of a candidate password.
 */
using System;
using ValbeVan.Common.Enums;

namespace ValbeVan.Common
{
    public sealed class PasswordModel
    {
        private const string Prefix = "era78og4:";

        private const string Suffix = ":wo7g3li7";

        private readonly IHashService _hashService;

        public PasswordModel(string passwordHash, int daysToExpire, DateTime currentDate, IHashService hashService)
        {
            if (string.IsNullOrWhiteSpace(passwordHash)) throw new ArgumentNullException(nameof(passwordHash));

            _hashService = hashService;

            // Either marker alone is enough to select the wrapped path. Both markers are stripped
            // wherever they occur before decoding.
            if (passwordHash.StartsWith(Prefix) || passwordHash.EndsWith(Suffix))
            {
                passwordHash = passwordHash.Replace(Prefix, string.Empty).Replace(Suffix, string.Empty);

                string json;

                try
                {
                    json = hashService.DecodeSHA1(passwordHash);
                }
                catch
                {
                    throw new InvalidOperationException("Invalid password hash");
                }

                if (json.Length < 11) throw new ArgumentException("Invalid password hash length", nameof(passwordHash));

                // The first 11 characters are the dd-MMM-yyyy date written by Encrypt (2+1+3+1+4 =
                // 11). The rest is the stored SHA256 hash.
                PasswordHash = json.Substring(11);

                // When daysToExpire is zero or negative, the date is not parsed, ExpiryDate stays
                // null and Status keeps its default value.
                if (daysToExpire > 0)
                {
                    if (DateTime.TryParse(json.Substring(0, 11), out var date))
                    {
                        ExpiryDate = date.Date.AddDays(daysToExpire);

                        // CompareTo gives 0 when expiry is today (Notify), 1 when it is later
                        // (Valid) and -1 otherwise (Expired). For example, with daysToExpire 30
                        // and a stored date 30 days before currentDate, expiry falls on today and
                        // Status is Notify.
                        switch (ExpiryDate.Value.Date.CompareTo(currentDate.Date))
                        {
                            case 0: Status = PasswordStatus.Notify; break;
                            case 1: Status = PasswordStatus.Valid; break;
                            default: Status = PasswordStatus.Expired; break;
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
                // An unwrapped hash carries no date, so any positive expiry policy marks it
                // Expired.
                Status = daysToExpire > 0 ? PasswordStatus.Expired : PasswordStatus.Valid;
            }

            CurrentDate = currentDate;
        }

        public string PasswordHash { get; }

        public PasswordStatus Status { get; }

        public DateTime? ExpiryDate { get; }

        public DateTime CurrentDate { get; }

        public bool IsValid(string password)
            => PasswordHash == _hashService.EncodeSHA256(password);

        public static string Encrypt(string password, DateTime date, IHashService hashService)
        {
            // The date is written as exactly 11 characters in front of the SHA256 text, which is
            // the layout the constructor splits at index 11.
            var pwHash = hashService.EncodeSHA1(string.Format("{0:dd-MMM-yyyy}{1}", date, hashService.EncodeSHA256(password)));

            return Prefix + pwHash + Suffix;
        }
    }
}
