/*
 * Hashes bank deposit data using the data's own Serialize method and a fixed pepper passed to the
 * ObjectHasher base.
 */
using ValbeVan.Common.Models;

namespace ValbeVan.Common.Hashing
{
    /// <summary>
    /// Hasher implementation for BankDepositHashData.
    /// </summary>
    public class BankDepositHasher : ObjectHasher<BankDepositHashData>, IBankDepositHasher
    {
        public BankDepositHasher() : base("<BANK_DEPOSIT_HASH_PEPPER>") 
        {
        }

        protected override string Serialize(BankDepositHashData data)
        {
            return data.Serialize();
        }
    }
}
