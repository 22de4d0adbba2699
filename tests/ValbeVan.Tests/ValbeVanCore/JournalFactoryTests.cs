using System;
using System.Collections;
using System.Linq;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class JournalFactoryTests
    {
        // Journal's sets are LINQ to SQL EntitySets; read through IList so this project needs no
        // System.Data.Linq reference.
        private static IList Set(Journal journal, string name) => (IList)typeof(Journal).GetProperty(name).GetValue(journal);

        [Fact]
        public void GetReversePayment_SwapsLedgerSidesAndNegatesPayments()
        {
            var journal = new Journal { ReceiptNo = "R001", TransactorId = 9, OutletId = 2, Remarks = "Receipt" };
            Set(journal, "Ledgers").Add(new Ledger { AccountId = 2, Debit = 0, Credit = 150 });
            Set(journal, "Ledgers").Add(new Ledger { AccountId = 1, Debit = 150, Credit = 0 });
            Set(journal, "Payments").Add(new Payment { Amount = 150, Cash = 150, Ref = "T1" });
            var date = new DateTime(2024, 3, 1);

            var reverse = global::ValbeVan.JournalFactory.GetReversePayment(journal, date, new User { UserId = 4, Username = "ann" }, new PointOfSale { PointOfSaleId = 3 });

            var ledgers = Set(reverse, "Ledgers").Cast<Ledger>().ToList();
            Assert.Equal("Reversal: Receipt", reverse.Remarks);
            Assert.Equal(150m, ledgers.Single(x => x.AccountId == 2).Debit);
            Assert.Equal(150m, ledgers.Single(x => x.AccountId == 1).Credit);
            Assert.Equal(-150m, Set(reverse, "Payments").Cast<Payment>().Single().Amount);
            Assert.Equal(date, reverse.Date);
        }

        [Fact]
        public void GetCustomerPaymentJournal_RejectsPaymentsThatDoNotAddUp()
        {
            var payments = new[] { new Payment { Amount = 60 }, new Payment { Amount = 39.99m } };

            var error = Assert.Throws<InvalidOperationException>(() => global::ValbeVan.JournalFactory.GetCustomerPaymentJournal(
                100, 1, false, "V1", "Payment", payments, 1, new DateTime(2024, 3, 1), new User(), new PointOfSale()));

            Assert.Contains("100.00", error.Message);
        }

        [Fact]
        public void ReceiptNumToAlpha_ReplacesOnlyTheLeadingPrefix()
        {
            Assert.Equal("L3124", global::ValbeVan.Shared.ReceiptNumToAlpha("123124"));
        }
    }
}
