/*
 * Keeps a business's endpoint addresses and stores the CRM and payment roots as cleaned string
 * arrays while exposing them as semicolon-joined strings. Each write through a root property is
 * split, trimmed and filtered, and each read joins the array back. As a result, both Create
 * overloads end up with the same normalized form. The other endpoints are stored exactly as given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Common.Models
{
    public class BusinessEndpoints
    {
        /// <summary>
        /// Delimiter for both root lists; changing it alters how stored strings are split and how
        /// they are joined back.
        /// </summary>
        public const char Separator = ';';
        private string[] _crmRoots;
        private string[] _paymentRoots;

        public string CRMRoots
        {
            get => SerializeStrings(_crmRoots);
            // Round-trip example: setting "a; b;; c" stores a, b and c, and reading the property
            // back gives "a;b;c".
            set => _crmRoots = DeserializeStrings(value);
        }

        public string PaymentRoots
        {
            get => SerializeStrings(_paymentRoots);
            set => _paymentRoots = DeserializeStrings(value);
        }

        public string CloudSync { get; set; }
        public string AIDataUpload { get; set; }
        public string Broadcast { get; set; }
        public string Notify { get; set; }

        public static BusinessEndpoints Create(
            string crmRoots,
            string paymentRoots,
            string cloudSync,
            string aIDataUpload,
            string broadcast,
            string notify)
        {
            return new BusinessEndpoints
            {
                CRMRoots = crmRoots,
                PaymentRoots = paymentRoots,
                CloudSync = cloudSync,
                AIDataUpload = aIDataUpload,
                Broadcast = broadcast,
                Notify = notify,
            };
        }

        public static BusinessEndpoints Create(
            IEnumerable<string> crmRoots,
            IEnumerable<string> paymentRoots,
            string cloudSync,
            string aIDataUpload,
            string broadcast,
            string notify)
        {
            // The sequences are joined here and then re-split by the property setters, so blank
            // items are dropped and padded ones trimmed, just as with the string overload.
            return new BusinessEndpoints
            {
                CRMRoots = SerializeStrings(crmRoots),
                PaymentRoots = SerializeStrings(paymentRoots),
                CloudSync = cloudSync,
                AIDataUpload = aIDataUpload,
                Broadcast = broadcast,
                Notify = notify,
            };
        }

        private static string SerializeStrings(IEnumerable<string> values) => String.Join(Separator.ToString(), values);

        private static string[] DeserializeStrings(string value) => value
            .Split(Separator)
            .Select(x => x.Trim().Trim('\n'))
            .Where(x => !String.IsNullOrWhiteSpace(x))
            .ToArray();
    }
}
