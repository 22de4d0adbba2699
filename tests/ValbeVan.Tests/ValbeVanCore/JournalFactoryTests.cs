/*
 * These tests call JournalFactory's reversal and customer-payment builders and
 * Shared.ReceiptNumToAlpha on in-memory entities, with no database. The reversal must swap each
 * ledger's sides, negate its payments, prefix its remarks and take the given date. A payment
 * journal whose payments do not sum to the stated total must throw.
 */
using System;
using System.Linq;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class JournalFactoryTests
    {
        [Fact]
        public void GetReversePayment_SwapsLedgerSidesAndNegatesPayments()
        {
            var journal = new Journal { ReceiptNo = "R001", TransactorId = 9, OutletId = 2, Remarks = "Receipt" };
            journal.Ledgers.Add(new Ledger { AccountId = 2, Debit = 0, Credit = 150 });
            journal.Ledgers.Add(new Ledger { AccountId = 1, Debit = 150, Credit = 0 });
            journal.Payments.Add(new Payment { Amount = 150, Cash = 150, Ref = "T1" });
            var date = new DateTime(2024, 3, 1);

            // Account 2 was credited 150 and account 1 debited 150, so the reverse must debit
            // account 2 and credit account 1 by the same amount.
            var reverse = global::ValbeVan.JournalFactory.GetReversePayment(journal, date, new User { UserId = 4, Username = "ann" }, new PointOfSale { PointOfSaleId = 3 });

            var ledgers = reverse.Ledgers.ToList();
            Assert.Equal("Reversal: Receipt", reverse.Remarks);
            Assert.Equal(150m, ledgers.Single(x => x.AccountId == 2).Debit);
            Assert.Equal(150m, ledgers.Single(x => x.AccountId == 1).Credit);
            Assert.Equal(-150m, reverse.Payments.Single().Amount);
            Assert.Equal(date, reverse.Date);
        }

        [Fact]
        public void GetCustomerPaymentJournal_RejectsPaymentsThatDoNotAddUp()
        {
            // 60 + 39.99 = 99.99, one cent short of the 100 passed first, and the message must
            // show that total as 100.00.
            var payments = new[] { new Payment { Amount = 60 }, new Payment { Amount = 39.99m } };

            var error = Assert.Throws<InvalidOperationException>(() => global::ValbeVan.JournalFactory.GetCustomerPaymentJournal(
                100, 1, false, "V1", "Payment", payments, 1, new DateTime(2024, 3, 1), new User(), new PointOfSale()));

            Assert.Contains("100.00", error.Message);
        }

        [Fact]
        public void ReceiptNumToAlpha_ReplacesOnlyTheLeadingPrefix()
        {
            // Only the leading 12 gives way to L, while the 12 inside the rest of the string is
            // kept.
            Assert.Equal("L3124", global::ValbeVan.Shared.ReceiptNumToAlpha("123124"));
        }
    }
}
