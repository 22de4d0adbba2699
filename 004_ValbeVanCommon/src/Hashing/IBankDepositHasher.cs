/*
 * Marks the object hasher for BankDepositHashData, adding no members of its own.
 */
using ValbeVan.Common.Models;

namespace ValbeVan.Common.Hashing
{
    public interface IBankDepositHasher : IObjectHasher<BankDepositHashData>
    {
    }
}
