/*
 * Implements IHashService by forwarding each SHA call straight to the matching static method on
 * Shared.
 */
using ValbeVan.Common;

namespace ValbeVan
{
    public class HashService : IHashService
    {
        public string DecodeSHA1(string  input) => Shared.DecodeSHA1(input);
        public string EncodeSHA1(string  input) => Shared.EncodeSHA1(input);
        public string EncodeSHA256(string  input) => Shared.EncodeSHA256(input);

    }
}
