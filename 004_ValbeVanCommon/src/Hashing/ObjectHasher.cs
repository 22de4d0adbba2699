using System;

namespace ValbeVan.Common.Hashing
{
    /// <summary>
    /// Provides deterministic hash generation for objects or strings.
    /// </summary>
    public abstract class ObjectHasher<T> : IObjectHasher<T> where T : class
    {
        private readonly string _pepper;

        /// <summary>
        /// Serializes the object into a deterministic string.
        /// </summary>
        protected abstract string Serialize(T data);

        protected ObjectHasher(string pepper = null)
        {
            _pepper = pepper;
        }

        /// <summary>
        /// Generates a hash for the object.
        /// </summary>
        public string ComputeHash(T data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            // A null pepper appends nothing, since string concatenation treats null as empty.
            string serialized = Serialize(data) + _pepper;

            // Hashes the string and its reversal; each part is 1 to 11 characters, so the result
            // is 2 to 22.
            return SimpleHash.Generate(serialized) + SimpleHash.Generate(Reverse(serialized));
        }

        /// <summary>
        /// Verifies whether a hash matches the object.
        /// </summary>
        public bool VerifyHash(T data, string existingHash)
        {
            // Exact, case-sensitive string comparison.
            return ComputeHash(data) == existingHash;
        }

        private static string Reverse(string text)
        {
            var chars = text.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }
    }
}
