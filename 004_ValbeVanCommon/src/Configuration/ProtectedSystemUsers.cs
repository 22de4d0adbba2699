/*
 * Fixed, read-only set of protected user ids. Contains walks the collection and compares each id,
 * and Ids exposes the same collection without allowing changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ValbeVan.Common.Configuration
{
    public static class ProtectedSystemUsers
    {
        private static readonly ReadOnlyCollection<int> ProtectedIds = new ReadOnlyCollection<int>(new[] { 11 });

        public static IReadOnlyCollection<int> Ids { get { return ProtectedIds; } }

        public static bool Contains(int userId)
        {
            foreach (var protectedUserId in ProtectedIds)
            {
                if (protectedUserId == userId)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
