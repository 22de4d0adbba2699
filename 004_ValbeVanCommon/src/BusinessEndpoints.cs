/*
 * Holds a business's service endpoint addresses. The CRM and payment root lists are kept as arrays
 * but are read and written as single semicolon-joined strings. Setting either string splits it,
 * trims each entry and drops blank ones, so a value read back is the cleaned form of what was set.
 * Both Create overloads pass their values through those setters.
 */
namespace ValbeVan.Common
{
    using System.Collections.Generic;
    using System.Linq;

    public class BusinessEndpoints
    {
        public const char Separator = ';';

        private string[] _crmRoots;

        private string[] _paymentRoots;

        /// <summary>
        /// Setting " a ; ;b\n" stores ["a","b"], and reading it back returns "a;b". Reading before
        /// anything was set throws, because the array is still null.
        /// </summary>
        public string CRMRoots { get => SerializeStrings(_crmRoots); set => _crmRoots = DeserializeStrings(value); }

        public string PaymentRoots { get => SerializeStrings(_paymentRoots); set => _paymentRoots = DeserializeStrings(value); }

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
          string notify) => new BusinessEndpoints()
          {
              CRMRoots = crmRoots,
              PaymentRoots = paymentRoots,
              CloudSync = cloudSync,
              AIDataUpload = aIDataUpload,
              Broadcast = broadcast,
              Notify = notify
          };

        /// <summary>
        /// The lists are joined here and then split again by the setters. As a result entries are
        /// trimmed, blank ones are dropped, and any entry that contains ';' becomes several
        /// entries.
        /// </summary>
        public static BusinessEndpoints Create(
          IEnumerable<string> crmRoots,
          IEnumerable<string> paymentRoots,
          string cloudSync,
          string aIDataUpload,
          string broadcast,
          string notify) => new BusinessEndpoints()
          {
              CRMRoots = SerializeStrings(crmRoots),
              PaymentRoots = SerializeStrings(paymentRoots),
              CloudSync = cloudSync,
              AIDataUpload = aIDataUpload,
              Broadcast = broadcast,
              Notify = notify
          };

        private static string SerializeStrings(IEnumerable<string> values) => string.Join(Separator.ToString(), values);

        /// <summary>
        /// A null value throws here, since Split is called on it directly.
        /// </summary>
        private static string[] DeserializeStrings(string value) => value.Split(Separator).Select(x => x.Trim().Trim('\n')).Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
    }
}
