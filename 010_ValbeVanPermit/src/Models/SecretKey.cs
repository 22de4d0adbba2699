/*
 * Wraps a key string, converts implicitly to and from string, and derives Code as the sum of the
 * key's UTF-16 code units.
 */
using System.Linq;

namespace ValbeVan.Permit.Models
{
    public sealed class SecretKey
    {
        public SecretKey(string key)
        {
            Key = key;
            // e.g. "AB" gives 65 + 66 = 131.
            Code = key.ToCharArray().Select(x => System.Convert.ToInt32(x)).Sum();
        }

        public string Key { get; }
        public int Code { get; }

        public static implicit operator SecretKey(string key) => new SecretKey(key);
        public static implicit operator string(SecretKey key) => key.Key;
    }
}
