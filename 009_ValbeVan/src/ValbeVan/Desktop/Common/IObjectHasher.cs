/*
 * Contract for hashing a reference-type object to a string and checking an object against a stored
 * hash.
 */
namespace ValbeVan.Desktop.Common
{
    public interface IObjectHasher<T> where T : class
    {
        string ComputeHash(T data);
        bool VerifyHash(T data, string existingHash);
    }
}
