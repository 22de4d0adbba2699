/*
 * Declares three string-to-string operations named for SHA-256 and SHA-1.
 */
namespace ValbeVan.Common.Abstractions
{
    public interface IHashService
    {
        string EncodeSHA256(string input);
        string EncodeSHA1(string input);
        string DecodeSHA1(string input);
    }
}
