/*
 * Checks that BankDepositHasher and StringLocker are deterministic. The same deposit must hash the
 * same across instances and cultures, a one-cent change must fail verification, and null data must
 * be refused. StringLocker must give repeatable output that changes with its input.
 */
using System;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Hashing;
using ValbeVan.Common.Models;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCommon
{
    public class HashingTests
    {
        /// <summary>
        /// Only the amount varies. The other fields and the timestamp are fixed, so any difference
        /// in hash comes from the amount.
        /// </summary>
        private static BankDepositHashData Deposit(decimal amount) =>
            BankDepositHashData.Create(amount, "INV-001", "GW-77", PaymentMode.Bank, new DateTime(2026, 12, 13, 9, 30, 0));

        [Fact]
        public void BankDepositHasher_VerifiesItsOwnHashAndRejectsChangedDeposit()
        {
            IBankDepositHasher hasher = new BankDepositHasher();

            var hash = hasher.ComputeHash(Deposit(1500.50m));

            // A second hasher instance gives the same hash, so nothing tied to the instance enters
            // it.
            Assert.Equal(hash, new BankDepositHasher().ComputeHash(Deposit(1500.50m)));
            Assert.True(hasher.VerifyHash(Deposit(1500.50m), hash));
            // 1500.51 checked against the hash of 1500.50 must fail, so a one-cent change is
            // enough.
            Assert.False(hasher.VerifyHash(Deposit(1500.51m), hash));
        }

        /// <summary>
        /// Swaps the thread culture for one call and restores it in finally, so later code keeps
        /// its culture even if hashing throws.
        /// </summary>
        private static string HashUnderCulture(string culture)
        {
            var thread = System.Threading.Thread.CurrentThread;
            var previous = thread.CurrentCulture;
            try
            {
                thread.CurrentCulture = new System.Globalization.CultureInfo(culture);
                return new BankDepositHasher().ComputeHash(Deposit(1500.50m));
            }
            finally
            {
                thread.CurrentCulture = previous;
            }
        }

        [Fact]
        public void BankDepositHasher_GivesTheSameHashUnderAnotherCulture()
        {
            // fr-FR writes 1500.50 as 1500,50, so equal hashes show the amount is formatted the
            // same whatever the culture.
            Assert.Equal(HashUnderCulture("en-US"), HashUnderCulture("fr-FR"));
        }

        [Fact]
        public void BankDepositHasher_RefusesNullData()
        {
            Assert.Throws<ArgumentNullException>(() => new BankDepositHasher().ComputeHash(null));
        }

        [Fact]
        public void StringLocker_LocksEachCharacterIntoAtLeastThreeSymbols()
        {
            var locked = StringLocker.Lock("abc");

            Assert.Equal(locked, StringLocker.Lock("abc"));
            Assert.NotEqual(locked, StringLocker.Lock("abd"));
            // At least three symbols per character gives a length of 9 or more for "abc". Null
            // gives an empty string, not an exception.
            Assert.True(locked.Length >= 9);
            Assert.Equal(string.Empty, StringLocker.Lock(null));
        }
    }
}
