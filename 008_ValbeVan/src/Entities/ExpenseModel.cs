/*
 * Holds an expense entry with its line items and an optional payment, either empty for a new entry
 * or rebuilt from a saved journal; Total sums the lines' amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Entities
{
    public class ExpenseModel
    {
        public ExpenseModel()
        {
            Items = new List<Expense>();
        }

        /// <summary>
        /// Only the journal's first payment is used, copied field by field into a new Payment; with
        /// no payments Payment stays null. Journal.Expenses must not be null, since Select on a
        /// null sequence throws ArgumentNullException. AccountId, CustomerId and AttachToCustomer
        /// are not set here.
        /// </summary>
        public ExpenseModel(Journal journal)
        {
            Id = journal.JournalId;
            Remarks = journal.Remarks;
            SupplierId = journal.TransactorId;
            Date = journal.Date;
            if (journal.Payments != null && journal.Payments.Count > 0)
                Payment = new Payment
                {
                    Ref = journal.Payments.First().Ref,
                    Amount = journal.Payments.First().Amount,
                    Cash = journal.Payments.First().Cash,
                    AccountId = journal.Payments.First().AccountId,
                    Description = journal.Payments.First().Description,
                    Date = journal.Payments.First().Date
                };

            // ItemId is the line's expense item, which Account.Save writes back; AccountItem must be loaded.
            Items = journal.Expenses.Select(x => new Expense
            {
                Cost = x.Cost,
                Description = x.AccountItem.Description,
                ItemId = x.ItemId,
                ExpenseId = x.ExpenseId,
                Quantity = x.Quantity
            }).ToList();
        }

        public int Id { get; set; }
        public string Remarks { get; set; }
        public Payment Payment { get; set; }
        public bool AttachToCustomer { get; set; }
        public int SupplierId { get; set; }
        public int CustomerId { get; set; }
        public DateTime Date { get; set; }
        public List<Expense> Items { get; set; }
        public decimal Total => Items.Sum(x => x.Amount);
        public int AccountId { get; set; }
    }
}
