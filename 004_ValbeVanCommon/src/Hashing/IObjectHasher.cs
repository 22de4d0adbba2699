/*
 * Contract to hash a class instance and to check it against a stored hash string.
 */
namespace ValbeVan.Common.Hashing
{
    public interface IObjectHasher<T> where T : class
    {
        string ComputeHash(T data);
        bool VerifyHash(T data, string existingHash);
    }
}
