/*
 * Captures an external loan from a transactor and turns it into an ExternalLoan entity with its
 * journal, payment, balancing ledger lines and monthly repayment schedule. Both the account and
 * expense ids must be supplied when the model is created.
 */
using System;
using ValbeVan.Common;

namespace ValbeVan.Entities
{
    public class ExternalLoanModel
    {
        /// <summary>
        /// Refuses to build without both ids, throwing InvalidOperationException when either is
        /// null.
        /// </summary>
        public ExternalLoanModel(int? accountId, int? expenseId)
        {
            if (!accountId.HasValue || !expenseId.HasValue)
            {
                throw new InvalidOperationException("you must setup external loan account and expense category");
            }
            AccountId = accountId.Value;
            ExpenseId = expenseId.Value;
        }

        public int Id { get; set; }
        public string Reference { get; set; }
        public string Description { get; set; }
        public SupplierModel Transactor { get; set; }
        public decimal Amount { get; set; }
        public int Schedule { get; set; }
        public decimal Interest { get; set; }
        public DateTime Date { get; set; }
        public DateTime StartDate { get; set; }
        public int AccountId { get; }
        public int ExpenseId { get; }

        /// <summary>
        /// Transactor must be set, since its Id is read for the journal.
        /// </summary>
        public ExternalLoan GetExternalLoan(Payment payment, DateTime cdate, int outletId, User user, PointOfSale pos)
        {
            var loan = new ExternalLoan
            {
                Amount = Amount,
                Schedule = Schedule,
                Interest = Interest,
                StartDate = StartDate,
                Journal = new Journal
                {
                    TypeId = (int)ValbeVan.Common.Enums.JournalTypes.ExternalLoan,
                    EnteredBy = user.Username,
                    EnteredOn = cdate,
                    Date = Date,
                    ReceiptNo = Reference,
                    PointOfSaleId = pos.PointOfSaleId,
                    OutletId = outletId,
                    TransactorId = Transactor.Id,
                    StaffId = user.UserId,
                    Remarks = Description
                }
            };
            // The received payment goes on the journal, and the ledger lines below record it
            // against Payables and the payment's account.
            loan.Journal.Payments.Add(payment);

            //ledges
            loan.Journal.Ledgers.Add(new Ledger
            {
                Credit = Amount,
                Debit = 0,
                AccountId = (int)ValbeVan.Common.Enums.Accounts.Payables
            });
            // This debit matches the Payables credit above in amount, so the journal balances.
            loan.Journal.Ledgers.Add(new Ledger
            {
                Debit = Amount,
                Credit = 0,
                AccountId = payment.AccountId
            });

            //intallments
            for (var item = 1; item <= Schedule; item++)
            {
                // One installment per month: Amount 1200, Interest 120 and Schedule 12 give twelve
                // rows of 100 and 10, the first dated one month after StartDate; a Schedule of 0
                // or less adds none.
                loan.ExternalLoanPayments.Add(new ExternalLoanPayment
                {
                    Amount = Amount / Schedule,
                    Interest = Interest / Schedule,
                    Date = StartDate.AddMonths(item)
                });
            }

            return loan;
        }
    }
}
