using System.Linq;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class ExpenseModelTests
    {
        [Fact]
        public void FromJournal_KeepsEachLinesExpenseItem()
        {
            // The Expenses screen edits a recorded expense through this model; Account.Save writes
            // each line back with its ItemId.
            var journal = new Journal { JournalId = 40, Remarks = "Fuel" };
            journal.Expenses.Add(new Expense { ExpenseId = 5, ItemId = 3, Cost = 20, Quantity = 2, AccountItem = new AccountItem { ItemId = 3, Description = "Fuel" } });

            var line = new ExpenseModel(journal).Items.Single();

            Assert.Equal(3, line.ItemId);
        }
    }
}
