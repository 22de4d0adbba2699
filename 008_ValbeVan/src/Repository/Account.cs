/*
 * Records and reads the accounting side of the application: expenses, prepaid expenses, fixed
 * assets with daily depreciation schedules, cash evacuations, deposits and payouts, ledger
 * postings, bank deposits, chart-of-accounts upkeep and sales-tax lookups. Most writers open a
 * context from Shared.DataContext, build a Journal graph in memory and commit it with one
 * SubmitChanges. The graph holds Ledger lines (usually one debit and one credit of the same
 * amount), plus Payments, an Amortization, a CashAudit or linked rows as needed. Some follow-up
 * work runs as raw SQL through ExecuteCommand after that commit, because it needs the journal ids
 * the database has just generated. Account, account-item and merge changes are also sent to
 * Shared.SyncGenerator after they are written. The class keeps no fields of its own, so all shared
 * state (clock, reference generators, connection, printing) comes from Shared.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using BarcodeLib;
using Dapper;
using ValbeVan.Permit;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Drawing;
using System.Linq;
using System.Printing;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.Text;
using ValbeVan.Common.Desktop.Models;
using SqlFactory = ValbeVan.Objects.SqlFactory;
using StaffView = ValbeVan.Entities.StaffView;

namespace ValbeVan.Repository
{
    public partial class Account
    {
        #region Expenses

        /// <summary>
        /// Loads every expense line in the table into memory, with no filter or ordering.
        /// </summary>
        public List<Expense> GetExpenses()
        {
            return Shared.DataContext.Expenses.ToList();
        }

        public List<ExpenseTransaction> GetRecentExpenses()
        {
            // The cutoff is one year before the current local time, truncated to midnight by .Date
            // in the call below.
            var limit = DateTime.Now;
            limit = limit.AddYears(-1);
            return GetRecentExpenses(limit.Date);
        }

        /// <summary>
        /// A transaction is kept when either its entry time or its own date is strictly after the
        /// cutoff. A back-dated entry recorded recently is therefore included, and so is a
        /// future-dated one entered long ago.
        /// </summary>
        public List<ExpenseTransaction> GetRecentExpenses(DateTime limit)
        {
            return Shared.DataContext.ExpenseTransactions.Where(x => x.EnteredOn > limit || 
                                                                    x.Date > limit).ToList();   
        }

        /// <summary>
        /// With model.Id &gt; 0, an existing expense journal is rewritten in a single SQL batch.
        /// Otherwise a new expense journal is built with its ledgers, payment and lines, and it is
        /// optionally linked to a customer journal. A model dated after Shared.Now is rejected
        /// before any database work, and that check applies to both paths.
        /// </summary>
        public void Save(ExpenseModel model, int storeId, User user, PointOfSale pos, bool audit = false)
        {
            var date = Shared.Now;
            if (model.Date > date) throw new InvalidOperationException("You cannot record an expense for the future");
            // The context is disposed at the end of the block, so every write below must finish
            // inside it.
            using(var context = Shared.DataContext)
            {
                // The update path replaces only the remarks, the expense lines and the amounts
                // that follow from them. The journal's date, supplier, accounts and payment mode
                // stay as stored.
                if(model.Id > 0)
                {
                    var sb = new StringBuilder();
                    // The whole batch runs in one transaction. If any statement fails, the CATCH
                    // block rolls back and THROW re-raises the error, so ExecuteCommand throws and
                    // none of the partial updates remain.
                    sb.AppendLine("BEGIN TRANSACTION");
                    sb.AppendLine("BEGIN TRY");
                    sb.AppendLine("   ");
                    // The journal id is an int taken from the model and placed straight into the
                    // script, while the remarks go in as the {0} placeholder that ExecuteCommand
                    // binds as a parameter.
                    sb.AppendLine($"   DECLARE @journalid int = {model.Id};");
                    sb.AppendLine("   DECLARE @newtotal money = 0;");
                    sb.AppendLine("   DECLARE @creditId int = 0;");
                    sb.AppendLine("   ");
                    sb.AppendLine("   UPDATE Journals SET Remarks = {0} WHERE JournalId = @journalId;");
                    sb.AppendLine("   ");
                    // The old lines are deleted and the model's lines are inserted in their place,
                    // so the stored lines always match model.Items exactly. An empty Items list
                    // leaves the journal with no lines, and SUM then yields NULL for the new
                    // total.
                    sb.AppendLine("   DELETE FROM Expenses WHERE JournalId = @journalId;");
                    sb.AppendLine("   ");
                    foreach (var item in model.Items)
                    {
                        sb.AppendLine("   INSERT INTO Expenses (JournalId, ItemId, Cost, Quantity)");
                        // Each line's ItemId, Cost and Quantity are written into the SQL text
                        // through their default string form.
                        sb.AppendLine($"   VALUES (@journalid, {item.ItemId}, {item.Cost}, {item.Quantity});");
                    }
                    sb.AppendLine("   ");
                    // The new total is recomputed from the reinserted lines as the sum of cost ×
                    // quantity, before the payments and ledgers take it. For example, 2 × 50 + 1 × 30 = 130.
                    sb.AppendLine("   SELECT @newtotal = SUM(Cost * Quantity) from expenses where JournalId = @journalid;");
                    // Outgoing payments are stored as negative amounts, so the payment row becomes
                    // minus the new total. For example, a total of 130 is stored as -130.
                    sb.AppendLine("   UPDATE Payments SET Amount = (-1 * @newtotal) WHERE JournalId = @journalId;");
                    // Cash is rewritten only where it was already negative, so a payment that
                    // carried no cash portion keeps its zero.
                    sb.AppendLine("   UPDATE Payments SET Cash = (-1 * @newtotal) WHERE JournalId = @journalId AND Cash < 0;");
                    // The JournalPayments row keyed by this journal id is removed, to be produced
                    // again elsewhere from the updated figures.
                    sb.AppendLine("   DELETE FROM JournalPayments WHERE Id = @journalId;");
                    sb.AppendLine("   ");
                    // When the expense was attached to a customer, the linked credit journal's
                    // ledger lines get the same new total. Its debit and credit lines are told
                    // apart by which side is above zero.
                    sb.AppendLine("   IF EXISTS(SELECT * FROM CustomerExpenses WHERE ExpenseJournalId = @journalid)");
                    sb.AppendLine("   BEGIN");
                    sb.AppendLine("   ");
                    sb.AppendLine("       SELECT @creditId = CreditJournalId FROM CustomerExpenses WHERE ExpenseJournalId = @journalid");
                    sb.AppendLine("       UPDATE Ledgers SET Credit = @newtotal WHERE Credit > 0 AND JournalId = @creditId;");
                    sb.AppendLine("       UPDATE Ledgers SET Debit = @newtotal WHERE Debit > 0 AND JournalId = @creditId;");
                    sb.AppendLine("   ");
                    sb.AppendLine("   END");
                    sb.AppendLine("   ");
                    // Both sides of the expense journal's own ledgers are set to the new total,
                    // which keeps debit equal to credit. A side that held zero keeps its zero.
                    sb.AppendLine("   UPDATE Ledgers SET Credit = @newtotal WHERE Credit > 0 AND JournalId = @journalid;");
                    sb.AppendLine("   UPDATE Ledgers SET Debit = @newtotal WHERE Debit > 0 AND JournalId = @journalid;");
                    sb.AppendLine("   ");
                    sb.AppendLine("   COMMIT TRANSACTION;");
                    sb.AppendLine("END TRY");
                    sb.AppendLine("BEGIN CATCH");
                    sb.AppendLine("   ROLLBACK TRANSACTION;");
                    sb.AppendLine("   THROW;");
                    sb.AppendLine("END CATCH");
                    // model.Remarks is passed as the argument for {0}, so the remarks text never
                    // becomes part of the SQL.
                    context.ExecuteCommand(sb.ToString(), model.Remarks);
                }
                else
                {
                    // A new expense journal takes its entry time from Shared.Now and its
                    // accounting date from the model. It gets a fresh reference from
                    // Shared.GenerateJournalRef.
                    var journal = new Journal
                    {
                        StaffId = user.UserId,
                        ReceiptNo = Shared.GenerateJournalRef(),
                        EnteredBy = user.Username,
                        EnteredOn = date,
                        Date = model.Date,
                        TransactorId = model.SupplierId,
                        PointOfSaleId = pos.PointOfSaleId,
                        OutletId = storeId,
                        Remarks = model.Remarks,
                        TypeId = (int)JournalTypes.Expense
                    };
                    // The expense account is debited and the payment's account is credited with
                    // the model's total. For example, a total of 130 gives a debit of 130 and a
                    // credit of 130.
                    var amount = model.Total;
                    journal.Ledgers.Add(new Ledger { AccountId = model.AccountId, Credit = decimal.Zero, Debit = amount });
                    journal.Ledgers.Add(new Ledger { AccountId = model.Payment.AccountId, Credit = amount, Debit = decimal.Zero });
                    Journal customerJournal = null;
                    if(model.AttachToCustomer)
                    {
                        // The customer journal is built before the sign flip below, so at the time
                        // of this call the payment's Amount and Cash are still positive. It uses
                        // its own new journal reference.
                        customerJournal = JournalFactory.GetCustomerPaymentJournal(amount, model.CustomerId, false, Shared.GenerateJournalRef(), model.Remarks, model.Payment, false, storeId, model.Date, user, pos, audit);
                    }

                    // Only positive values are negated, so a payment that already arrives negative
                    // is not flipped back. For example, 130 becomes -130, while -130 stays -130.
                    if (model.Payment.Amount > decimal.Zero) model.Payment.Amount *= decimal.MinusOne;
                    if (model.Payment.Cash > decimal.Zero) model.Payment.Cash *= decimal.MinusOne;
                    // The model's expense lines and its payment become children of the new journal
                    // and are inserted together with it.
                    journal.Expenses.AddRange(model.Items);
                    journal.Payments.Add(model.Payment);
                    // With audit set, a CashAudit row marked unresolved is attached and carries
                    // the remarks as its description.
                    if(audit) journal.CashAudit = new CashAudit { Description = model.Remarks,  Resolved = false };

                    if (model.AttachToCustomer)
                    {
                        // In the attached case only the link row is queued. Its two journal
                        // associations bring both new journals into the same SubmitChanges.
                        context.CustomerExpenses.InsertOnSubmit(new CustomerExpense { Journal = journal, Journal1 = customerJournal });
                    }
                    else context.Journals.InsertOnSubmit(journal);
                    context.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Records a prepaid expense as an asset and spreads its cost over the period as daily
        /// amortization entries. When part is paid, it also records a supplier payment. Everything
        /// is committed in one SubmitChanges.
        /// </summary>
        public void Save(PrepaidExpenseModel model, int storeId, User user, PointOfSale pos, bool audit = false)
        {
            var date = Shared.Now;
            // The future-date check uses model.Date, while the journal below is dated
            // model.StartDate.
            if (model.Date > date) throw new InvalidOperationException("You cannot record an expense for the future");
            using (var context = Shared.DataContext)
            {

                var journal = new Journal
                {
                    StaffId = user.UserId,
                    ReceiptNo = Shared.GenerateJournalRef(),
                    EnteredBy = user.Username,
                    EnteredOn = date,
                    Date = model.StartDate,
                    TransactorId = model.SupplierId,
                    PointOfSaleId = pos.PointOfSaleId,
                    OutletId = storeId,
                    Remarks = model.Remarks,
                    TypeId = (int)JournalTypes.PrepaidExpenseJournal
                };
                // For example, a quantity of 3 at a cost of 100 gives an amount of 300. That
                // amount is debited to the asset account and credited to the Creditor nominal id
                // cast to an account id.
                var amount = model.Quantity * model.Cost;
                journal.Ledgers.Add(new Ledger { AccountId = model.AssetAccountId, Credit = decimal.Zero, Debit = amount });
                journal.Ledgers.Add(new Ledger { AccountId = (int)Nominals.Creditor, Credit = amount, Debit = decimal.Zero });
                // The amortization later moves value out of the asset account (CreditId) and into
                // the expense account (DebitId).
                journal.Amortization = new Amortization
                {
                    CreditId = model.AssetAccountId,
                    DebitId = model.ExpenseAccountId,
                    ItemId = model.ItemId,
                };

                var usefullLifeValue = amount;
                // The number of days in the period is counted from the start date. If it is zero,
                // the decimal division below throws DivideByZeroException and nothing is saved.
                var days = model.Period.GetActualDays(model.StartDate);
                var rate = usefullLifeValue / days;

                // One schedule entry is created for each day, starting at StartDate. For example,
                // 300 over 30 days gives 10 per day. On any day where less than one rate is left,
                // that remainder is scheduled instead, so the entries cannot add up to more than
                // the total.
                for (var i = 0; i < days; i++)
                {
                    journal.Amortization.AmortizationSchedules.Add(new AmortizationSchedule { Amount = usefullLifeValue > rate ? rate : usefullLifeValue, Date = model.StartDate.AddDays(i) });
                    usefullLifeValue -= rate;
                }

                if (audit) journal.CashAudit = new CashAudit { Description = model.Remarks, Resolved = false };

                context.Journals.InsertOnSubmit(journal);

                // The supplier payment journal reuses the prepaid journal's ReceiptNo, so the two
                // can be matched by reference. Its remarks get " Payment" appended.
                if (model.AmountPaid > decimal.Zero)
                {
                    context.Journals.InsertOnSubmit(JournalFactory.GetSupplierPaymentJournal(model.AmountPaid, model.SupplierId, false, journal.ReceiptNo, model.Remarks + " Payment", model.Payment, model.Date, storeId, user, pos.PointOfSaleId, false));
                    // A bank payment tied to a known bank deposit marks that deposit Cleared in
                    // the same commit. First throws if the deposit id does not exist, and then
                    // nothing is saved.
                    if (model.Payment != null && model.Payment.Type == PaymentMode.Bank && model.Payment.DepositId > 0)
                    {
                        var deposit = context.BankDeposits.First(x => x.Id == model.Payment.DepositId);
                        deposit.Status = BankDepositStatus.Cleared;
                    }
                }
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// First throws InvalidOperationException when no journal has this id.
        /// </summary>
        public Journal GetJournal(int journalId)
        {
            return Shared.DataContext.Journals.First(x => x.JournalId == journalId);
        }

        #endregion

        #region Receivables

        /// <summary>
        /// The id is matched against TransactorId, not a receivable key. First throws when there is
        /// no match.
        /// </summary>
        public Receivable GetReceivable(int id)
        {
            return Shared.DataContext.Receivables.First(x => x.TransactorId == id);
        }

        #endregion

        #region  External Loans

        public List<ExternalLoanView> GetExternalLoans()
        {
            return Shared.DataContext.ExternalLoanViews.ToList();
        }

        #endregion

        #region  Cashiers

        public void UpdateTill(bool open, int id)
        {
            // The flag is rendered into SQL by SQLSerialize and the user id is written into the
            // statement text.
            Shared.DataContext.ExecuteCommand("UPDATE Users SET OpenTill = " + open.SQLSerialize() + $" WHERE (UserId = { id })");
        }

        public void UpdateTill(bool open, List<int> ids)
        {
            // The ids are joined with commas into one IN list, so all of the listed users get the
            // same OpenTill value in one statement.
            Shared.DataContext.ExecuteCommand("UPDATE Users SET OpenTill = " + open.SQLSerialize() + " WHERE (UserId IN (" + string.Join(",",  ids) + "))");
        }

        public List<UserView> GetCashiers()
        {
            // A user qualifies when their own role string, or their group's role string, still
            // contains "49" after the three listed longer codes have been removed from it. Users
            // with id 7 or below are excluded, and the results are sorted by username.
            return Shared.DataContext.ExecuteQuery<UserView>("SELECT * FROM vw_Users WHERE ((REPLACE(REPLACE(REPLACE(RoleString, '349', ''), '249', ''), '149', '') LIKE '%49%') " +
                                                                "OR GroupId IN (SELECT GroupId FROM UserGroups WHERE (REPLACE(REPLACE(REPLACE(RoleString, '349', ''), '249', ''), '149', '') LIKE '%49%'))) " +
                                                                "AND (vw_Users.UserId > 7) ORDER BY Username").ToList();
        }

        #endregion

        #region Bank Deposits

        public void Save(BankDeposit model)
        {
            // The context is not disposed here. The deposit is inserted as given and, after
            // SubmitChanges, carries its generated key.
            var context = Shared.DataContext;
            context.BankDeposits.InsertOnSubmit(model);
            context.SubmitChanges();
        }

        public List<BankDepositView> GetBankDeposits(bool paymentServiceActive, params BankDepositStatus[] status)
        {
            // The query starts with "Id > 0" so that each optional condition can be added with a
            // leading AND.
            var sb = new StringBuilder("SELECT * FROM vw_BankDeposits WHERE Id > 0 ");
            // If no statuses are passed, the result is not filtered by status.
            if (status.Length > 0)
            {
                sb.AppendLine("AND StatusId IN (" + string.Join(",", status.Select(x => (int)x)) + ") ");
            }
            // When the payment service is inactive, automatically created deposits (IsAuto = 1)
            // are hidden.
            if (!paymentServiceActive) sb.AppendLine("AND IsAuto = 0 ");
            return Shared.GetGenericRepository().GetList<BankDepositView>(sb.ToString());
        }
        #endregion

        #region Asset Categories

        public List<AssetCategory> GetAssetCategories()
        {
            return Shared.DataContext.AssetCategories.ToList();
        }

        #endregion

        #region External Loans

        public void Save(ExternalLoan externalLoan)
        {
            // The loan entity is inserted as given in its own SubmitChanges, and this context is
            // not disposed.
            var context = Shared.DataContext;
            context.ExternalLoans.InsertOnSubmit(externalLoan);
            context.SubmitChanges();
        }

        #endregion

        #region Accounts

        /// <summary>
        /// A category with an Id above zero has only its description updated. Any other category is
        /// inserted as new.
        /// </summary>
        public void Save(AssetCategory model)
        {
            var context = Shared.DataContext;
            if (model.Id > 0)
            {
                // First throws when the id no longer exists, and nothing is written.
                var item = context.AssetCategories.First(x => x.Id == model.Id);
                item.Description = model.Description;
            }
            else context.AssetCategories.InsertOnSubmit(model);
            context.SubmitChanges();
        }

        public void Delete(AssetCategory model)
        {
            using (var context = Shared.DataContext)
            {
                // Category 1 is never deleted, and neither is any category that still has assets.
                // Both cases throw before the DELETE runs.
                if (model.Id == 1 || context.Assets.Count(x => x.CategoryId == model.Id) > 0)
                {
                    throw new InvalidOperationException("the selected item cannot be deleted");
                }
                context.ExecuteCommand($"DELETE FROM AssetCategories WHERE Id = {model.Id}");
            }
        }

        /// <summary>
        /// Converts account balances to account views with NominalId set to 0 on every item.
        /// Because of that, the same-ledger check in the overload below compares only TypeId.
        /// </summary>
        public void Merge(List<AccountBalance> models, AccountBalance model)
        {
            Merge(models.Select(x => new AccountView { AccountId = x.AccountId, NominalId = 0, UniversalId = x.UniversalId, TypeId = x.TypeId }).ToList(),
                new AccountView { AccountId = model.AccountId, NominalId = 0, UniversalId = model.UniversalId, TypeId = model.TypeId });
        }

        /// <summary>
        /// Moves all ledgers and bank deposits of the source accounts onto the target account. It
        /// then drops the sources' staff links and the source accounts themselves, and hands the
        /// same SQL to the sync generator.
        /// </summary>
        public void Merge(List<AccountView> models, AccountView model)
        {
            // Every source account must share the target's nominal id and type, otherwise nothing
            // is changed.
            if (models.Any(x => x.NominalId != model.NominalId || (x.TypeId != model.TypeId)))
            {
                throw new InvalidOperationException("all selected accounts must have be off the same type and under the same ledger.");
            }

            var context = Shared.DataContext;
            // The target is removed from the source list, so passing it among the sources does not
            // make it reassign its rows to itself or delete itself.
            models = models.Where(x => x.AccountId != model.AccountId).ToList();
            var target = QuoteSqlLiteral(model.UniversalId);
            var sources = string.Join(",", models.Select(x => QuoteSqlLiteral(x.UniversalId)));
            // Accounts are matched by UniversalId, quoted as string literals. Each local id is
            // resolved inside the SQL through dbo.GetLocalAccountId, so the same script can be
            // reused by the sync generator.
            var sql = "\nUPDATE BankDeposits SET AccountId = dbo.GetLocalAccountId(" + target + ") WHERE AccountId IN (SELECT AccountId FROM Accounts WHERE UniversalId IN (" + sources + "));\n" +
                "\nDELETE FROM StaffAccounts WHERE AccountId IN (SELECT AccountId FROM Accounts WHERE UniversalId IN (" + sources + "));\n" +
                "\nUPDATE Ledgers SET AccountId = dbo.GetLocalAccountId(" + target + ") WHERE AccountId IN (SELECT AccountId FROM Accounts WHERE UniversalId IN (" + sources + "));\n" +
                "\nDELETE FROM Accounts WHERE UniversalId IN (" + sources + ");";
            // The statements are wrapped by SqlFactory.WrapSqlTryBlock before execution.
            context.ExecuteCommand(SqlFactory.WrapSqlTryBlock(sql));
            // The sync generator receives the target, the filtered source list and the exact SQL
            // that was run.
            Shared.SyncGenerator.Generate(model, models, sql);
        }

        /// <summary>
        /// Wraps a value in single quotes and doubles any quote inside it. For example, a'b becomes
        /// 'a''b'. A null value becomes an empty string, giving ''.
        /// </summary>
        private static string QuoteSqlLiteral(object value)
        {
            return "'" + Convert.ToString(value).Replace("'", "''") + "'";
        }

        public List<AssetView> GetAssets()
        {
            return Shared.DataContext.AssetViews.ToList();
        }

        #endregion

        #region Account Items

        public List<AccountItem> GetAccountItems()
        {
            return Shared.DataContext.AccountItems.ToList();
        }

        /// <summary>
        /// Filters by the numeric value of the item type.
        /// </summary>
        public List<AccountItem> GetAccountItems(AccountItemTypes type)
        {
            return Shared.DataContext.AccountItems.Where(x => x.TypeId == (int)type).ToList();
        }

        /// <summary>
        /// Updates the description and type of an existing item, or inserts a new one. It then
        /// reports the stored row to the sync generator as an insert or an update.
        /// </summary>
        public void Save(AccountItem model)
        {
            var context = Shared.DataContext;
            var syncFunction = SyncFunctions.Insert;
            if (model.ItemId > 0)
            {
                syncFunction = SyncFunctions.Update;
                // First throws if the item no longer exists, before anything is saved.
                var item = context.AccountItems.First(x => x.ItemId == model.ItemId);
                item.Description = model.Description;
                item.TypeId = model.TypeId;
            }
            else context.AccountItems.InsertOnSubmit(model);
            context.SubmitChanges();
            context.SetUniversalIds();
            // After an insert, SubmitChanges has filled model.ItemId with the generated key, which
            // is what lets this lookup find the new row. SetUniversalIds runs before the lookup.
            Shared.SyncGenerator.Generate(context.AccountItems.First(x => x.ItemId == model.ItemId), syncFunction);
        }

        public void Delete(AccountItem model)
        {
            using (var context = Shared.DataContext)
            {
                // An ItemId of 0 (not saved) is refused, and so is any item still used by expense
                // lines.
                if (model.ItemId == 0 || context.Expenses.Count(x => x.ItemId == model.ItemId) > 0)
                {
                    throw new InvalidOperationException("the selected item cannot be deleted");
                }
                context.ExecuteCommand("DELETE FROM AccountItems WHERE ItemId = " + model.ItemId);
                // The sync delete is generated from the passed model, not from a reloaded row.
                Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
            }
        }

        #endregion

        #region Accounts 

        /// <summary>
        /// Updates or inserts a chart-of-accounts entry, then sends the stored row to the sync
        /// generator.
        /// </summary>
        public void Save(Entities.Account model)
        {
            // Accounts with ids 1 through 20 are left unchanged: the method returns without saving
            // or syncing, and it raises no error.
            if (model.AccountId > 0 && model.AccountId <= 20) return;
            var context = Shared.DataContext;
            var syncFunction = SyncFunctions.Insert;
            if (model.AccountId > 0)
            {
                if (model.AccountId < 20)
                {
                    throw new InvalidOperationException("this is a system account and therefore cannot be updated.");
                }
                syncFunction = SyncFunctions.Update;
                // Only the description, nominal id and type are copied onto the stored account.
                var account = context.Accounts.First(x => x.AccountId == model.AccountId);
                account.Description = model.Description;
                account.NominalId = model.NominalId;
                account.TypeId = model.TypeId;
            }
            else context.Accounts.InsertOnSubmit(model);
            context.SubmitChanges();
            context.SetUniversalIds();
            // For a new account, SubmitChanges has filled model.AccountId, and the row is read
            // back after SetUniversalIds for the sync record.
            Shared.SyncGenerator.Generate(context.Accounts.First(x => x.AccountId == model.AccountId), syncFunction);
        }

        /// <summary>
        /// Deletes an account only when its id is above 20, it exists and no ledger line refers to
        /// it. Ids up to 20 return silently.
        /// </summary>
        public void Delete(AccountView model)
        {
            if (model.AccountId <= 20) return;
            var context = Shared.DataContext;
            // The lookup goes through a list so that a missing account gives a readable error
            // instead of First's exception.
            var lists = context.Accounts.Where(x => x.AccountId == model.AccountId).ToList();
            if (lists.Count() <= 0) throw new InvalidOperationException("the select account does not exist, please try again");
            var account = lists.First();
            if (account.AccountId < 20 || context.Ledgers.Count(x => x.AccountId == account.AccountId) > 0)
            {
                throw new InvalidOperationException("the select account cannot be deleted");
            }
            if (context.Ledgers.Count(x => x.AccountId == account.AccountId) > 0)
            {
                throw new InvalidOperationException("the select account has some attached ledgers and therefore cannot be deleted");
            }
            // The row is removed with raw SQL and the deleted account is then reported to the sync
            // generator.
            context.ExecuteCommand($"DELETE FROM Accounts WHERE AccountId = {account.AccountId}");
            Shared.SyncGenerator.Generate(account, SyncFunctions.Delete);
        }

        public IEnumerable<Journal> GetRecentAccountPostings(int count = 100)
        {
            // Returns the newest general ledger journals by entry time, up to count. The count is
            // placed directly into TOP.
            return Shared.DataContext.ExecuteQuery<Journal>($"SELECT TOP({ count }) * FROM Journals WHERE TypeId = { (int)JournalTypes.GeneralLedgerJournal } ORDER BY EnteredOn Desc;").ToList();
        }

        #endregion

        #region Payments
        /// <summary>
        /// Saves a payout journal prepared by the caller. A journal dated later than Shared.Now is
        /// rejected.
        /// </summary>
        public void Save(PayOut model)
        {
            if (model.Journal.Date > Shared.Now)
            {
                throw new InvalidOperationException("You can't make a payment in the future");
            }
            using (var context = Shared.DataContext)
            {
                try
                {
                    // Computes how many seconds the newest journal's EnteredOn lies before the
                    // database server's clock. A negative result means that journal is stamped
                    // later than the server time, and then the new journal gets a Beacon.
                    var mode = context.ExecuteQuery<int>("SELECT TOP (1) DATEDIFF(SECOND, EnteredOn, GETDATE()) AS Diff FROM Journals ORDER BY EnteredOn DESC").First();
                    if(mode < 0)
                    {
                        model.Journal.Beacon = new Beacon();
                    }
                }
                catch { }

                context.Journals.InsertOnSubmit(model.Journal);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Saves a deposit journal, clears any linked bank deposit, runs follow-up SQL and, when a
        /// print size is chosen, prints a receipt. The receipt may issue a loyalty coupon.
        /// </summary>
        public void Save(Deposit model, PrintSize printSize, PrintSettings printSettings, int installmentId = 0)
        {
            if (model.Journal.Date > Shared.Now)
            {
                throw new InvalidOperationException("You can't make a deposit in the future");
            }
            using (var context = Shared.DataContext)
            {
                try
                {
                    var mode = context.ExecuteQuery<int>("SELECT TOP (1) DATEDIFF(SECOND, EnteredOn, GETDATE()) AS Diff FROM Journals ORDER BY EnteredOn DESC").First();
                    if (mode < 0)
                    {
                        model.Journal.Beacon = new Beacon();
                    }
                }
                catch { }

                // The journal and the deposit status are committed together, before any raw SQL,
                // because the SQL below needs the new JournalId.
                context.Journals.InsertOnSubmit(model.Journal);
                if(model.DepositId > 0)
                {
                    var deposit = context.BankDeposits.First(x => x.Id == model.DepositId);
                    deposit.Status = BankDepositStatus.Cleared;
                }
                context.SubmitChanges();
                var sb = new StringBuilder();
                // An installment id above zero is deleted in the same follow-up batch.
                if (installmentId > 0)
                {
                    sb.AppendLine($"DELETE FROM Installments WHERE (Id = {installmentId}); ");
                }

                if(model.DepositId > 0)
                {
                    // Ties the bank deposit to the journal just saved, using the id generated by
                    // SubmitChanges.
                    sb.AppendLine(SqlFactory.GetBankDepositJournalUpdateScript(model.Journal.JournalId, model.DepositId));
                }

                // For cheque, bank and Mpesa payments, the bank payment matching the payment's
                // reference and gateway reference is removed by the generated SQL.
                if (model.Payment.Type == PaymentMode.Cheque || model.Payment.Type == PaymentMode.Bank ||
                    model.Payment.Type == PaymentMode.Mpesa)
                {
                    sb.AppendLine(SqlFactory.GetDeleteUsedBankPaymentByReferenceSql(model.Payment.Ref, model.Payment.GatewayRef));
                }
                // The batch runs only when it holds at least one statement. It is not part of the
                // earlier commit, so a failure here leaves the deposit journal saved.
                if (sb.Length > 0) context.ExecuteCommand(sb.ToString());
                if (printSize != PrintSize.None)
                {
                    try
                    {
                        var doc = new ReceiptDocument();
                        var config = context.AppConfigs.First();
                        // The journal is re-read from the database so the receipt shows the stored
                        // values, including any values computed there.
                        model.Journal = context.Journals.First(x => x.JournalId == model.Journal.JournalId);
                        // Loyalty applies only when it is enabled in the first AppConfig row, the
                        // loyalty balance role exists and the journal has a transactor.
                        if(config.EnableLoyalty && context.RoleExists((int)Roles.LoyalBalances) == true 
                                && model.Journal.TransactorId > 0)
                        {
                            doc.LoyaltyBalance = context.GetLoyaltyBalance(model.Journal.TransactorId).Value;
                            // At or above the threshold, one coupon is issued and the threshold is
                            // taken off the printed balance. For example, a balance of 1,250 with
                            // a threshold of 1,000 prints a coupon and a balance of 250. Only one
                            // coupon is issued per receipt, even at twice the threshold.
                            if(doc.LoyaltyBalance >= config.LoyaltyThreshold)
                            {
                                var coupon = new Coupon
                                {
                                    Code = Shared.GenerateCouponCode(),
                                    CustomerId = model.Journal.TransactorId,
                                    EnteredBy = model.Journal.Staff.User.Username,
                                    EnteredOn = model.Journal.Date,
                                    RawValue = config.LoyaltyThreshold,
                                    Value = config.LoyaltyCouponValue
                                };
                                context.Coupons.InsertOnSubmit(coupon);
                                // The coupon is committed on its own, so it stays saved even if
                                // printing fails afterwards.
                                context.SubmitChanges();
                                doc.Coupon = coupon.Code;
                                doc.LoyaltyBalance -= coupon.RawValue;
                            }
                        }
                        doc.Journal = model.Journal;
                        doc.Journal.ReceiptNo = model.Journal.ReceiptNo;
                        doc.PrinterName = printSettings.Name;
                        doc.CustomerName = model.Journal.CustomerName;
                        doc.Size = printSize;
                        doc.PageWidth = printSettings.PageWidth;
                        doc.StoreId = 1;
                        if (config.DisplayCreditBalanceOnReceipt)
                        {
                            // The customer's ledger balance is added to the receipt only when the
                            // configuration asks for it.
                            doc.LedgerBalance = context.GetCustomerBalance(model.Journal.TransactorId).Value;
                        }
                        doc.Print();
                    }
                    catch
                    { }
                }
            }
        }

        public void DeleteInstallment(int id)
        {
            // Deletes one installment row by id in its own statement.
            Shared.DataContext.ExecuteCommand($"DELETE FROM Installments WHERE (Id = {id})");
        }

        public void Save(DebitTransfer model)
        {
            using (var context = Shared.DataContext)
            {

                // Both journals are inserted in one SubmitChanges, so either both are saved or
                // neither is.
                context.Journals.InsertOnSubmit(model.CreditJournal);
                context.Journals.InsertOnSubmit(model.DebitJournal);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Books income dated now: the Sales account is credited and the given account debited with
        /// the same amount.
        /// </summary>
        public void SaveIncome(decimal amount, string remarks, int accountId, int storeId, User user, PointOfSale pos)
        {
            using (var context = Shared.DataContext)
            {
                var date = Shared.Now;
                var journal = new Journal
                {
                    TypeId = (int)JournalTypes.Incomes,
                    EnteredBy = user.Username,
                    Date = date,
                    EnteredOn = date,
                    ReceiptNo = Shared.GenerateJournalRef(),
                    PointOfSaleId = pos.PointOfSaleId,
                    OutletId = storeId,
                    TransactorId = (int)TransactorIds.NoTransactor,
                    StaffId = user.UserId,
                    Remarks = remarks
                };
                journal.Ledgers.Add(new Ledger { Credit = amount, Debit = decimal.Zero, AccountId = (int)Accounts.Sales });
                journal.Ledgers.Add(new Ledger { Credit = decimal.Zero, Debit = amount, AccountId = accountId });
                context.Journals.InsertOnSubmit(journal);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Books an expenditure dated now: the given account is credited and General Cost of Sales
        /// debited. The outlet comes from the first AppConfig row, since no store id is passed in.
        /// </summary>
        public void SaveExpenditure(decimal amount, string remarks, int accountId, User user, PointOfSale pos)
        {
            using (var context = Shared.DataContext)
            {
                var defaultConfig = context.AppConfigs.First();
                var date = Shared.Now;
                var journal = new Journal
                {
                    TypeId = (int)JournalTypes.Expenditure,
                    EnteredBy = user.Username,
                    Date = date,
                    EnteredOn = date,
                    ReceiptNo = Shared.GenerateJournalRef(),
                    PointOfSaleId = pos.PointOfSaleId,
                    OutletId = defaultConfig.OutletId,
                    TransactorId = (int)TransactorIds.NoTransactor,
                    StaffId = user.UserId,
                    Remarks = remarks
                };
                journal.Ledgers.Add(new Ledger { Credit = amount, Debit = decimal.Zero, AccountId = accountId });
                journal.Ledgers.Add(new Ledger { Credit = decimal.Zero, Debit = amount, AccountId = (int)Accounts.GeneralCostOfSales });
                context.Journals.InsertOnSubmit(journal);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Returns the table itself, so the query runs only when the caller enumerates it, using a
        /// context that this method never disposes.
        /// </summary>
        public IEnumerable<Receivable> GetReceivables()
        {
            return Shared.DataContext.Receivables;
        }

        public IEnumerable<Payable> GetPayables()
        {
            return Shared.DataContext.Payables;
        }

        public IEnumerable<TransactorAccount> GetTransactorAccounts()
        {
            return Shared.DataContext.TransactorAccounts;
        }

        public async Task<List<UniversalLoyalBalance>> GetLoyalBalances()
        {
            // Dapper opens the new connection for the query and closes it again, and the rows are
            // then copied into a list.
            return (await new SqlConnection(Shared.Connection).QueryAsync<UniversalLoyalBalance>("SELECT * FROM vw_UniversalBalances")).ToList();
        }

        public IEnumerable<Payment> GetCheques()
        {
            // The cheque filter is deferred in the same way as the tables above, and runs when the
            // result is enumerated.
            return Shared.DataContext.Payments.Where(x => x.TypeId == (int)PaymentMode.Cheque);
        }

        public IEnumerable<ListItem> GetChequeStatus()
        {
            // A fixed list pairing each cheque status value with its display name, in the order
            // Pending, Presented, Cleared, Rejected, Returned, Replaced.
            return new List<ListItem>
            {
                new ListItem { Id = (int)ChequeStatus.Pending, Description = "Pending" },
                new ListItem { Id = (int)ChequeStatus.Presented, Description = "Presented" },
                new ListItem { Id = (int)ChequeStatus.Cleared, Description = "Cleared" },
                new ListItem { Id = (int)ChequeStatus.Rejected, Description = "Rejected" },
                new ListItem { Id = (int)ChequeStatus.Returned, Description = "Returned" },
                new ListItem { Id = (int)ChequeStatus.Replaced, Description = "Replaced" },
            };
        }

        public IEnumerable<ChequeLog> GetChequeLogs(int chequeId)
        {
            return Shared.DataContext.ChequeLogs.Where(x => x.ChequeId == chequeId);
        }

        /// <summary>
        /// Records a cash evacuation from a staff member to a collector. When staff accounts are
        /// enabled and either side has one, it also posts a transfer journal between their
        /// accounts. The result is printed if the configuration asks for it.
        /// </summary>
        public void Evacuate(decimal amount, int staffId, int collectorId, int storeId, DateTime date, User user, PointOfSale pos, PrintSettings printer)
        {
            var now = Shared.Now;
            using (var context = Shared.DataContext)
            {
                var app = context.AppConfigs.First();
                // First throws when the staff member or collecting user does not exist, before
                // anything is saved.
                var staff = context.Staffs.First(x => x.StaffId == staffId);
                var collector = context.Users.First(x => x.UserId == collectorId);
                var evacuation = new Evacuation
                {
                    Amount    = amount,
                    PurposeId = (int)EvacuationPurpose.Cash,
                    StaffId   = staffId,
                    EnteredBy = user.Username,
                    EnteredOn = now,
                    Date      = date,
                    CollectedBy = collector.Username
                };
                if (app.EnableStaffAccount)
                {
                    // If neither side has a staff account, only the evacuation row is saved and no
                    // journal is posted.
                    if (collector.Staff.StaffAccount != null || staff.StaffAccount != null)
                    {
                        // The transfer journal's reference comes from Shared.GenerateCode, not
                        // from GenerateJournalRef. The remarks record the amount with two decimals
                        // and the collector's name.
                        evacuation.Journal = new Journal
                        {
                            EnteredBy = user.Username,
                            EnteredOn = Shared.Now,
                            Date = date,
                            PointOfSaleId = pos.PointOfSaleId,
                            ReceiptNo = Shared.GenerateCode(),
                            TypeId = (int)JournalTypes.TransferJournal,
                            StaffId = user.UserId,
                            OutletId = storeId,
                            TransactorId = (int)TransactorIds.NoTransactor,
                            Remarks = $"Cash Evacuation: {amount:N2} by {collector.Username}"
                        };
                        // The staff member's account is credited and the collector's account
                        // debited, and either side falls back to the shared cash account. For
                        // example, a staff member with account A and a collector without an
                        // account gives a credit to A and a debit to the cash account.
                        evacuation.Journal.Ledgers.Add(new Ledger { Credit = amount, Debit = decimal.Zero, AccountId = staff.StaffAccount == null ? Shared.CashAccountId : staff.StaffAccount.AccountId });
                        evacuation.Journal.Ledgers.Add(new Ledger { Credit = decimal.Zero, Debit = amount, AccountId = collector.Staff.StaffAccount == null ? Shared.CashAccountId : collector.Staff.StaffAccount.AccountId });
                    }
                }
                context.Evacuations.InsertOnSubmit(evacuation);
                context.SubmitChanges();
                if (app.PrintEvacuation)
                {
                    // The evacuation is read back by its new id so the printout uses the stored
                    // row.
                    Shared.PrintEvacuation(context.Evacuations.First(x => x.Id == evacuation.Id), printer);
                }
            }
        }

        /// <summary>
        /// Records an expense paid out of a staff member's cash as an evacuation, together with an
        /// expense journal, a negative cash payment and the expense line.
        /// </summary>
        public void Evacuate(Expense model, string remarks, int staffId, int collectorId, DateTime date, int storeId, User user, PointOfSale pos, PrintSettings printer)
        {
            var now = Shared.Now;
            using (var context = Shared.DataContext)
            {
                var app = context.AppConfigs.First();
                var staff = context.Staffs.First(x => x.StaffId == staffId);
                var collector = context.Users.First(x => x.UserId == collectorId);
                var evacuation = new Evacuation
                {
                    Amount = model.Amount,
                    PurposeId = (int)EvacuationPurpose.General,
                    StaffId = staffId,
                    EnteredBy = user.Username,
                    EnteredOn = now,
                    Date = date,
                    CollectedBy = collector.Username
                };
                // The journal is dated now and has an empty receipt number, while the evacuation
                // itself keeps the date that was passed in.
                evacuation.Journal = new Journal
                {
                    StaffId = user.UserId,
                    ReceiptNo = String.Empty,
                    EnteredBy = user.Username,
                    EnteredOn = now,
                    Date = now,
                    TransactorId = ValbeVan.Common.Configuration.Defaults.Transactors.Expenses,
                    PointOfSaleId = pos.PointOfSaleId,
                    OutletId = storeId,
                    Remarks = remarks,
                    TypeId = (int)JournalTypes.Expense
                };

                // The expense is debited to operational expenses and paid from Cash. When the staff member
                // has a staff account, the credit line is moved to that account.
                evacuation.Journal.Ledgers.Add(new Ledger { AccountId = (int)Accounts.OperationalExpenses, Credit = decimal.Zero, Debit = model.Amount });
                evacuation.Journal.Ledgers.Add(new Ledger { AccountId = (int)Accounts.Cash, Credit = model.Amount, Debit = decimal.Zero });
                if (app.EnableStaffAccount && staff.StaffAccount != null)
                {
                    // The credit line is found as the first line with Credit above zero. If the
                    // amount is zero there is no such line, and First throws.
                    evacuation.Journal.Ledgers.First(x => x.Credit > decimal.Zero).AccountId = staff.StaffAccount == null ? Shared.CashAccountId : staff.StaffAccount.AccountId;
                }
                // The payment is stored negative, as money going out. For example, an expense of
                // 40 gives an Amount and Cash of -40.
                evacuation.Journal.Payments.Add(new Payment { Amount = model.Amount * decimal.MinusOne, Cash = model.Amount * decimal.MinusOne, Date = now, Description = $"Cash payment: {model.Amount:N2}", TypeId = (int)PaymentMode.Cash });
                evacuation.Journal.Expenses.Add(model);

                context.Evacuations.InsertOnSubmit(evacuation);
                context.SubmitChanges();
                if (app.PrintEvacuation)
                {
                    Shared.PrintEvacuation(context.Evacuations.First(x => x.Id == evacuation.Id), printer);
                }
            }
        }

        /// <summary>
        /// Records a wage payout as an evacuation around a journal supplied by the caller. The
        /// caller is expected to give the journal its ledger lines already.
        /// </summary>
        public void Evacuate(Journal model, int staffId, int collectorId, DateTime date, User user, PointOfSale pos, PrintSettings printer)
        {
            var now = Shared.Now;
            using (var context = Shared.DataContext)
            {
                var app = context.AppConfigs.First();
                var staff = context.Staffs.First(x => x.StaffId == staffId);
                var collector = context.Users.First(x => x.UserId == collectorId);
                var evacuation = new Evacuation
                {
                    Amount    = model.Amount,
                    PurposeId = (int)EvacuationPurpose.Wages,
                    StaffId   = staffId,
                    EnteredBy = user.Username,
                    EnteredOn = now,
                    Date      = date,
                    CollectedBy = collector.Username
                };

                if (app.EnableStaffAccount && staff.StaffAccount != null)
                {
                    // The caller's first credit line is moved to the staff member's account. If
                    // the journal has no line with Credit above zero, First throws before anything
                    // is saved.
                    model.Ledgers.First(x => x.Credit > decimal.Zero).AccountId = staff.StaffAccount == null ? Shared.CashAccountId : staff.StaffAccount.AccountId;
                }
                evacuation.Journal = model;
                context.Evacuations.InsertOnSubmit(evacuation);
                context.SubmitChanges();
                if (app.PrintEvacuation)
                {
                    Shared.PrintEvacuation(context.Evacuations.First(x => x.Id == evacuation.Id), printer);
                }
            }
        }

        /// <summary>
        /// The range covers EnteredOn from date up to one day later. For example, a midnight value
        /// covers that whole calendar day, while a value with a time of day shifts the window. Only
        /// sales journals with a positive cash amount are returned.
        /// </summary>
        public IEnumerable<Journal> GetDailySales(int staffId, DateTime date)
        {
            var context = Shared.DataContext;
            return context.Journals.Where(x => x.StaffId == staffId &&
                                    x.EnteredOn >= date && 
                                    x.EnteredOn < date.AddDays(1) &&
                                    ((x.TypeId == (int)JournalTypes.Sales && x.CashAmount > 0)));
        }

        public IEnumerable<Evacuation> GetDailyEvacuations(int staffId, DateTime date)
        {
            // Compares only the date parts, so any time of day on either side is ignored.
            return Shared.DataContext.Evacuations.Where(x => x.StaffId == staffId && x.Date.Date == date.Date);
        }

        public IEnumerable<EvacuationSummary> GetEvacuationSummary(DateTime? startDate = null, DateTime? endDate = null)
        {
            // The SQL comes from SqlFactory. Either bound left null is passed on as null.
            return Shared.DataContext.ExecuteQuery<EvacuationSummary>(SqlFactory.GetEvacuationSummaryScripts(startDate, endDate));
        }
        #endregion

        #region Chart of Account

        public Entities.Account GetAccount(int id)
        {
            // First throws when no account has this id.
            return Shared.DataContext.Accounts.First(x => x.AccountId == id);
        }

        public AccountView GetAccountView(int id)
        {
            return Shared.DataContext.AccountViews.First(x => x.AccountId == id);
        }

        public IEnumerable<AccountView> GetAccounts()
        {
            return Shared.DataContext.ExecuteQuery<AccountView>("SELECT * FROM vw_Accounts ORDER BY Description").ToList();
        }

        public List<AccountView> GetAccounts(params AccountType[] types)
        {
            // Each requested type is written into the IN list as its numeric value.
            return Shared.DataContext.ExecuteQuery<AccountView>("SELECT * FROM vw_Accounts WHERE TypeId IN (" +
                    string.Join(",", types.Select(type => (int)type)) +
                    ") ORDER BY Description").ToList();
        }

        public IEnumerable<AccountView> GetAccountsPosting()
        {
            // Every account except the payables and receivables accounts is returned, sorted by
            // description.
            return Shared.DataContext.ExecuteQuery<AccountView>("SELECT * FROM vw_Accounts WHERE AccountId NOT IN " + $"({(int)Accounts.Payables},{(int)Accounts.Receivables}) ORDER BY Description").ToList();
        }

        public List<AccountView> GetAssetAccounts()
        {
            // Reads from the Accounts table directly rather than the view, filtered by a fixed
            // nominal id.
            return Shared.DataContext.ExecuteQuery<AccountView>("SELECT * FROM Accounts WHERE (NominalId = 4)").ToList();
        }

        public List<AccountView> GetFixedAssetAccounts()
        {
            return Shared.DataContext.ExecuteQuery<AccountView>("SELECT * FROM Accounts WHERE (NominalId = 7)").ToList();
        }

        public List<AccountView> GetExpenseAccounts()
        {
            return Shared.DataContext.ExecuteQuery<AccountView>("SELECT * FROM Accounts WHERE (NominalId IN (9,10,11))").ToList();
        }

        public List<AccountView> GetDepreciationAccounts()
        {
            return Shared.DataContext.ExecuteQuery<AccountView>("SELECT * FROM Accounts WHERE (NominalId IN (9,10,11))").ToList();
        }

        public IEnumerable<AccountBalance> GetAccountBalances()
        {
            return Shared.DataContext.ExecuteQuery<AccountBalance>("SELECT * FROM vw_AccountBalances ORDER BY Description").ToList();
        }

        /// <summary>
        /// Posts a general ledger journal dated now that holds a single debit line for the account.
        /// No credit line is added.
        /// </summary>
        public void PostOpeningBalance(decimal amount, string remarks, int account, int storeId, User user, PointOfSale pos)
        {
            var date = Shared.Now;
            var journalTotal = new Journal
            {
                EnteredBy = user.Username,
                EnteredOn = date,
                Date = date,
                PointOfSaleId = pos.PointOfSaleId,
                ReceiptNo = Shared.GenerateJournalRef(),
                TypeId = (int)JournalTypes.GeneralLedgerJournal,
                StaffId = user.UserId,
                OutletId = storeId,
                TransactorId = (int)TransactorIds.NoTransactor,
                Remarks = remarks
            };
            journalTotal.Ledgers.Add(new Ledger { AccountId = account, Credit = decimal.Zero, Debit = amount });
            using (var context = Shared.DataContext)
            {
                context.Journals.InsertOnSubmit(journalTotal);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Moves an amount between two accounts by crediting the origin and debiting the
        /// destination, using the caller's voucher as the receipt number.
        /// </summary>
        public void PostCashTransfer(decimal amount, string remarks, AccountView originatingAccount, 
            AccountView destinationAccount, DateTime date, 
            string voucher, int storeId, User user, PointOfSale pos)
        {
            var journalTotal = new Journal
            {
                EnteredBy = user.Username,
                EnteredOn = Shared.Now,
                Date = date,
                PointOfSaleId = pos.PointOfSaleId,
                ReceiptNo = voucher,
                TypeId = (int)JournalTypes.TransferJournal,
                StaffId = user.UserId,
                OutletId = storeId,
                TransactorId = (int)TransactorIds.NoTransactor,
                Remarks = remarks
            };
            journalTotal.Ledgers.Add(new Ledger { AccountId = originatingAccount.AccountId, Credit = amount, Debit = decimal.Zero });
            journalTotal.Ledgers.Add(new Ledger { AccountId = destinationAccount.AccountId, Credit = decimal.Zero, Debit = amount });
            // A transfer from a cash account to a bank account is flagged for a cash audit and
            // stays unresolved until ResolveCashAudit confirms it.
            if (originatingAccount.Type == AccountType.Cash && destinationAccount.Type == AccountType.Bank)
            {
                journalTotal.CashAudit = new CashAudit { Resolved = false, Description = remarks };
            }
            using (var context = Shared.DataContext)
            {
                context.Journals.InsertOnSubmit(journalTotal);
                context.SubmitChanges();
            }
        }

        public void PostToLedger(decimal amount, string remarks, int accountToDebit, int accountToCredit, DateTime date, string voucher, int transactorId, int outletId, User user, PointOfSale pos)
        {
            // Posts with no payment attached.
            PostToLedger(amount, remarks, accountToDebit, accountToCredit, date, voucher, transactorId, outletId, user, pos, null);
        }
        public void PostToLedger(decimal amount, string remarks, int accountToDebit, int accountToCredit, DateTime date, 
                    string voucher, int transactorId, int storeId, User user, PointOfSale pos, Payment payment)
        {
            using (var context = Shared.DataContext)
            {
                // JournalFactory builds the journal. A payment tied to a bank deposit clears that
                // deposit in the same commit.
                var journalTotal = JournalFactory.GetPostToLedger(amount, remarks, accountToDebit, accountToCredit, date, voucher, transactorId, storeId, user, pos, payment);
                if (payment != null && payment.DepositId > 0)
                {
                    var deposit = context.BankDeposits.First(x => x.Id == payment.DepositId);
                    deposit.Status = BankDepositStatus.Cleared;
                }
                context.Journals.InsertOnSubmit(journalTotal);
                context.SubmitChanges();
            }
        }


        #endregion

        #region Nominal Ledger

        public IEnumerable<NominalLedger> GetNominalLedgers()
        {
            // Read with raw SQL and sorted by description.
            return Shared.DataContext.ExecuteQuery<NominalLedger>("SELECT * FROM NominalLedgers ORDER BY Description").ToList();
        }

        #endregion

        public List<ListItem> GetAccountItemTypes()
        {
            // A fixed list of item types with ids 0, 1 and 2.
            return new List<ListItem>
            {
                new ListItem { Description = "Expenses", Id = 0 },
                new ListItem { Description = "Cost of Sales", Id = 1 },
                new ListItem { Description = "Service Charge", Id = 2 }
            };
        }

        public IEnumerable<TransactorView> SearchTransactors(string query)
        {
            // The search text is bound as a parameter and wrapped in % signs, so it matches
            // anywhere in Tags. A null query becomes "%%", which matches every row whose Tags is
            // not null.
            return Shared.DataContext.ExecuteQuery<TransactorView>(
                "SELECT * FROM vw_Transactors " +
                "WHERE Tags LIKE {0}", "%" + query + "%"
            ).ToList();
        }

        public List<Transaction> GetPaymentJournals()
        {
            // Lists invoice payments, supplier payments and general payments, newest first.
            return Shared.DataContext.ExecuteQuery<Transaction>(
                $"SELECT * FROM vw_Transactions " +
                $"WHERE (TypeId IN ({(int)JournalTypes.InvoicePayment}, {(int)JournalTypes.SupplierPayment}, {(int)JournalTypes.GeneralPaymentJournal})) " +
                $"ORDER BY EnteredOn DESC"
            ).ToList();
        }

        public void ReversePayment(int journalId, User user, PointOfSale pos)
        {
            using (var context = Shared.DataContext)
            {
                // The reversal is built by JournalFactory from the stored journal and the
                // database's current date. First throws when the journal id is unknown.
                context.Journals.InsertOnSubmit(JournalFactory.GetReversePayment(context.Journals.First(x => x.JournalId == journalId), context.CurrentDate().Value, user, pos));
                context.SubmitChanges();
            }
        }

        public List<StaffView> GetStaffs()
        {
            // Leaves out staff ids 3 and below, as well as staff who already have a staff account.
            return Shared.DataContext.ExecuteQuery<StaffView>("SELECT * FROM vw_Staffs WHERE (StaffId > 3) AND (StaffId NOT IN (SELECT StaffId FROM StaffAccounts))").ToList();
        }

        public List<CashAuditView> GetCashAuditViews(bool resolved)
        {
            // The script from GetUpdateJournalPaymentsScripts runs in the same batch just before
            // the select, so the audit view is read after that update.
            return Shared.DataContext.ExecuteQuery<CashAuditView>(SqlFactory.GetUpdateJournalPaymentsScripts() + "\n SELECT * FROM vw_CashAudits WHERE (Resolved = " + resolved.SQLSerialize() + ")").ToList();
        }

        /// <summary>
        /// Marks a cash audit as resolved, recording who resolved it, when and the comment given.
        /// An audit that is already resolved throws instead of being overwritten.
        /// </summary>
        public void ResolveCashAudit(int id, string comment, User user)
        {
            using (var context = Shared.DataContext)
            {
                var cashAudit = context.CashAudits.First(x => x.Id == id);
                if (cashAudit.Resolved) throw new InvalidOperationException("transaction is already confirmed.");
                cashAudit.Resolved = true;
                cashAudit.ResolvedBy = user.Username;
                cashAudit.ResolvedOn = Shared.Now;
                cashAudit.Comment = comment;
                context.SubmitChanges();
            }
        }

        public void AuthorizeAmortizationSchedule(int journalId, string username)
        {
            using (var context = Shared.DataContext)
            {
                // The id passed in is matched against the amortization's own Id.
                var amortization = context.Amortizations.FirstOrDefault(x => x.Id == journalId);
                if (amortization == null) throw new InvalidOperationException("The schedule could not be found");
                if (amortization.Approved) throw new InvalidOperationException("The schedule is already approved");
                amortization.Approved = true;
                amortization.ApprovedOn = Shared.Now;
                amortization.ApprovedBy = username;
                context.SubmitChanges();
                // Shared.Amortize is called only after the approval has been committed.
                Shared.Amortize();
            }
        }

        public MonthlySalesTaxModel GetMonthlySalesTax(string month, int mode)
        {
            using (var context = Shared.DataContext)
            {
                // The stock cost update script runs first in the same batch, then the month's tax
                // rows are selected. The month is quoted by doubling its single quotes, and a null
                // month gives Month = ''.
                var sql = SqlFactory.GetUpdateStockCostScript() + "\n" + 
                        $"SELECT * FROM vw_MonthlySalesTaxes WHERE (Month = '{month?.Replace("'", "''")}') AND (ModeId = {mode})";
                var result = context.ExecuteQuery<MonthlySalesTax>(sql).ToList();
                // Inside the interpolated string, {{0}} becomes {0}, which ExecuteQuery binds to
                // the month. The month counts as remitted when a sales tax payable journal has the
                // month as its ReceiptNo.
                var isRemitted = context.ExecuteQuery<int>($"SELECT COUNT(*) FROM Journals WHERE (ReceiptNo = {{0}}) AND (TypeId = {(int)JournalTypes.SalesTaxPayable})", month ?? string.Empty).FirstOrDefault() > 0;
                return new MonthlySalesTaxModel(result, isRemitted);
            }
        }

        public void RemitTax(decimal tax, DateTime monthDate, User user, PointOfSale pos, int outletId)
        {
            using (var context = Shared.DataContext)
            {
                // JournalFactory builds the tax journal, which is saved in its own commit.
                context.Journals.InsertOnSubmit(JournalFactory.GetTaxJournal(tax, monthDate, outletId, user, pos.PointOfSaleId));
                context.SubmitChanges();
            }
        }

        public List<ListItem> GetDepreciationTypes()
        {
            // Linear calculation is the only depreciation type offered.
            return new List<ListItem>
            {
                new ListItem { Id = (int)DepreciationType.Linear, Description = "Linear Calculation" },
            };
        }

        public Journal FindJournal(string receipt, JournalTypes type)
        {
            // ReceiptNo is compared without regard to case and must also match the journal type.
            // Null is returned when nothing matches.
            return Shared.DataContext.Journals.FirstOrDefault(x => x.ReceiptNo.ToLower() == receipt.ToLower() && x.TypeId == (int)type);
        }

        #region Assets

        /// <summary>
        /// Checks run in order and the first one to fail throws. Purchase must not be in the
        /// future, must not be after the start date, the value must be above zero, and scrap must
        /// not exceed the value. For example, a value of 1,000 with scrap of 1,200 fails the last
        /// check.
        /// </summary>
        private void Validate(AssetModel model, DateTime currentDate)
        {
            if (model.PurchaseDate > currentDate) throw new InvalidOperationException("You cannot purchase and asset in the future");
            if (model.PurchaseDate > model.StartDate) throw new InvalidOperationException("Start date cannot be earlier than the purchase date");
            if (model.CurrentValue <= decimal.Zero) throw new InvalidOperationException("Asset value cannot be zero");
            if (model.ScrapValue > model.CurrentValue) throw new InvalidOperationException("Scrap value cannot be greater than the asset value");
        }

        /// <summary>
        /// Registers a fixed asset: a journal carrying the asset, its ledgers and a daily
        /// depreciation schedule. For a new purchase with an amount paid, it also saves a supplier
        /// payment journal.
        /// </summary>
        public void Save(AssetModel model, User user, int posId, int storeId)
        {
            var now = Shared.Now;
            Validate(model, now);
            using (var context = Shared.DataContext)
            {
                // The tag number must not match any journal's ReceiptNo in any case. The check
                // covers every journal type, not only asset journals.
                if (context.Journals.Count(x => x.ReceiptNo.ToLower() == model.TagNo.ToLower()) > 0) throw new InvalidOperationException("Asset tag number must be unique");
                var journalAsset = new Journal
                {
                    StaffId = user.UserId,
                    ReceiptNo = model.TagNo,
                    EnteredBy = user.Username,
                    EnteredOn = now,
                    Date = model.Existing ? model.StartDate : model.PurchaseDate,
                    TransactorId = model.SupplierId,
                    PointOfSaleId = posId,
                    OutletId = storeId,
                    Remarks = model.Remarks,
                    TypeId = (int)JournalTypes.NewAssetJournal
                };
                journalAsset.Ledgers.Add(new Ledger { AccountId = model.AssetAccountId, Credit = decimal.Zero, Debit = model.CurrentValue });
                // A purchase is credited to the Creditor nominal id, and an asset that already
                // existed is credited to account id 0.
                journalAsset.Ledgers.Add(new Ledger { AccountId = !model.Existing ? (int)Nominals.Creditor : 0, Credit = model.CurrentValue, Debit = decimal.Zero });
                journalAsset.Asset = new Asset
                {
                    Description = model.Description,
                    ScrapValue = model.ScrapValue,
                    PurchaseDate = model.PurchaseDate,
                    StartDate = model.StartDate,
                    CategoryId = model.CategoryId,
                    Existing = model.Existing
                };
                journalAsset.Amortization = new Amortization
                {
                    CreditId = model.AssetAccountId,
                    DebitId = model.DepreciationAccountId
                };
                // Only the value above scrap is depreciated. For example, 1,000 with scrap of 100
                // over 900 days gives 1 per day. Zero days makes the division throw before
                // anything is saved.
                var usefullLifeValue = model.CurrentValue - model.ScrapValue;
                var days = model.UsefulLife.GetActualDays(model.StartDate);
                var rate = usefullLifeValue / days;
                for (var i = 0; i < days; i++)
                {
                    journalAsset.Amortization.AmortizationSchedules.Add(new AmortizationSchedule { Amount = usefullLifeValue > rate ? rate : usefullLifeValue, Date = model.StartDate.AddDays(i) });
                    usefullLifeValue -= rate;
                }
                context.Journals.InsertOnSubmit(journalAsset);

                int depositId = 0;
                Journal journalPayment = null;
                if (!model.Existing && model.AmountPaid > decimal.Zero)
                {
                    // The payment journal's ReceiptNo is the tag number, which is how Update and
                    // DeleteAsset find it later.
                    journalPayment = JournalFactory.GetSupplierPaymentJournal(model.AmountPaid, model.SupplierId, false, model.TagNo, model.Remarks + " Payment", model.Payment, model.PaymentDate, storeId, user, posId, false);
                    context.Journals.InsertOnSubmit(journalPayment);
                    if (model.Payment != null && model.Payment.Type == PaymentMode.Bank && model.Payment.DepositId > 0)
                    {
                        depositId = model.Payment.DepositId;
                        var deposit = context.BankDeposits.First(x => x.Id == model.Payment.DepositId);
                        deposit.Status = BankDepositStatus.Cleared;
                    }
                }
                context.SubmitChanges();
                // The deposit is linked to the payment journal only after SubmitChanges has given
                // that journal its id.
                if(depositId > 0 && journalPayment?.JournalId > 0)
                {
                    context.ExecuteCommand(SqlFactory.GetBankDepositJournalUpdateScript(journalPayment.JournalId, depositId));
                }
            }
        }

        /// <summary>
        /// Rewrites an asset that has not been approved yet: its fields, journal, ledgers and
        /// schedule, and its supplier payment journal. The payment journal is created, updated or
        /// removed to match the model.
        /// </summary>
        public void Update(int id, AssetModel model, User user, int posId, int storeId)
        {
            var now = Shared.Now;
            Validate(model, now);
            using (var context = Shared.DataContext)
            {
                var asset = context.Assets.FirstOrDefault(x => x.Id == id);
                if (asset == null) throw new InvalidOperationException("Asset was not found");
                // Once its amortization is approved, an asset is locked, and the error names the
                // approver and the time of approval.
                if (asset.Journal.Amortization.Approved) throw new InvalidOperationException("Asset already approved by " + asset.Journal.Amortization.ApprovedBy + " \n" + $"at {asset.Journal.Amortization.ApprovedOn:dd-MMM-yyy HH:mm} and cannot be modified");
                // Uniqueness is checked only when the tag changes, so keeping the same tag does
                // not collide with the asset's own journal.
                if (model.TagNo.ToLower() != asset.Journal.ReceiptNo.ToLower())
                {
                    if (context.Journals.Count(x => x.ReceiptNo.ToLower() == model.TagNo.ToLower()) > 0) throw new InvalidOperationException("Asset tag number must be unique");
                }
                asset.Description = model.Description;
                asset.ScrapValue = model.ScrapValue;
                asset.PurchaseDate = model.PurchaseDate;
                asset.StartDate = model.StartDate;
                asset.CategoryId = model.CategoryId;
                asset.Existing = model.Existing;
                asset.Journal.StaffId = user.UserId;
                asset.Journal.Date = model.Existing ? model.StartDate : model.PurchaseDate;
                asset.Journal.TransactorId = model.SupplierId;
                asset.Journal.Remarks = model.Remarks;
                foreach (var ledger in asset.Journal.Ledgers)
                {
                    // Ledger lines are told apart by which side is above zero. A line holding zero
                    // on both sides is left unchanged.
                    if (ledger.Credit > decimal.Zero)
                    {
                        ledger.Credit = model.CurrentValue;
                        // As in Save, a purchase is owed to creditors and an existing asset credits account id 0.
                        ledger.AccountId = !model.Existing ? (int)Nominals.Creditor : 0;
                    }
                    else if (ledger.Debit > decimal.Zero)
                    {
                        ledger.Debit = model.CurrentValue;
                        // The debit line is moved to the new asset account.
                        ledger.AccountId = model.AssetAccountId;
                    }
                }
                asset.Journal.Amortization.CreditId = model.AssetAccountId;
                asset.Journal.Amortization.DebitId = model.DepreciationAccountId;

                var usefullLifeValue = model.CurrentValue - model.ScrapValue;
                var days = model.UsefulLife.GetActualDays(model.StartDate);
                var rate = usefullLifeValue / days;
                // The old schedule rows are queued for deletion and a full new schedule is built
                // from the model. A change of dates or values therefore replaces every entry.
                context.AmortizationSchedules.DeleteAllOnSubmit(asset.Journal.Amortization.AmortizationSchedules);
                for (var i = 0; i < days; i++)
                {
                    asset.Journal.Amortization.AmortizationSchedules.Add(new AmortizationSchedule { Amount = usefullLifeValue > rate ? rate : usefullLifeValue, Date = model.StartDate.AddDays(i) });
                    usefullLifeValue -= rate;
                }

                // The payment journal is looked up by the current ReceiptNo, before that number is
                // changed to the new tag further down.
                var journalPayment = context.Journals.FirstOrDefault(x => x.ReceiptNo.ToLower() == asset.Journal.ReceiptNo.ToLower() && x.TypeId == (int)JournalTypes.SupplierPayment);

                int depositId = 0;
                var sb = new StringBuilder();
                if (!model.Existing && model.AmountPaid > decimal.Zero)
                {
                    if(journalPayment == null)
                    {
                        journalPayment = JournalFactory.GetSupplierPaymentJournal(model.AmountPaid, model.SupplierId, false, model.TagNo, model.Remarks + " Payment", model.Payment, model.PaymentDate, storeId, user, posId, false);
                        context.Journals.InsertOnSubmit(journalPayment);
                        if (model.Payment != null && model.Payment.Type == PaymentMode.Bank && model.Payment.DepositId > 0)
                        {
                            depositId = model.Payment.DepositId;
                            var deposit = context.BankDeposits.First(x => x.Id == model.Payment.DepositId);
                            deposit.Status = BankDepositStatus.Cleared;
                        }
                    } else
                    {
                        // The existing payment journal is updated in place. Payments[0] assumes it
                        // holds at least one payment, and the model's amounts are negated as for
                        // outgoing payments.
                        journalPayment.ReceiptNo = model.TagNo;
                        journalPayment.Date = model.PaymentDate;
                        journalPayment.TransactorId = model.SupplierId;
                        journalPayment.Remarks = model.Remarks + " Payment";
                        journalPayment.Payments[0].TypeId = model.Payment.TypeId;
                        journalPayment.Payments[0].Amount = model.Payment.Amount * decimal.MinusOne;
                        journalPayment.Payments[0].Cash = model.Payment.Cash * decimal.MinusOne;
                        journalPayment.Payments[0].Description = model.Payment.Description;
                        journalPayment.Payments[0].Ref = model.Payment.Ref;

                        // Both ledger sides take the new amount paid. For example, changing the
                        // payment from 500 to 600 sets the debit and the credit to 600.
                        journalPayment.Ledgers.First(x => x.Debit > decimal.Zero).Debit = model.AmountPaid;
                        journalPayment.Ledgers.First(x => x.Credit > decimal.Zero).Credit = model.AmountPaid;
                        // A different payment account is applied with raw SQL after the commit, by
                        // the ledger row's Id. No deposit is linked on this path.
                        if(journalPayment.Ledgers.First(x => x.Credit > decimal.Zero).AccountId != model.Payment.AccountId)
                        {
                            sb.AppendLine($"UPDATE Ledgers SET AccountId = {model.Payment.AccountId} " +
                                    $"WHERE (Id = {journalPayment.Ledgers.First(x => x.Credit > decimal.Zero).Id})");
                        }
                        
                    }
                } 
                else
                {
                    // If the asset now counts as existing, or nothing was paid, any payment
                    // journal is deleted together with its ledgers and payments.
                    if (journalPayment != null)
                    {
                        foreach (var item in journalPayment.Ledgers)
                        {
                            context.Ledgers.DeleteOnSubmit(item);
                        }
                        foreach (var item in journalPayment.Payments)
                        {
                            context.Payments.DeleteOnSubmit(item);
                        }
                        context.Journals.DeleteOnSubmit(journalPayment);
                    }
                }
                
                // The tag is renamed only after the payment lookup above, so that lookup could
                // still find the journal under its old number.
                asset.Journal.ReceiptNo = model.TagNo;
                context.SubmitChanges();
                // The deposit link and any account change both run after SubmitChanges, in one
                // batch.
                if (depositId > 0 && journalPayment?.JournalId > 0)
                {
                    sb.AppendLine(SqlFactory.GetBankDepositJournalUpdateScript(journalPayment.JournalId, depositId));
                }
                if(sb.Length > 0)
                {
                    context.ExecuteCommand(sb.ToString());
                }
            }
        }

        /// <summary>
        /// Deletes an unapproved asset with its journal, ledgers, payments, amortization and
        /// schedule, along with its supplier payment journal if there is one.
        /// </summary>
        public void DeleteAsset(int id)
        {
            using (var context = Shared.DataContext)
            {
                var asset = context.Assets.FirstOrDefault(x => x.Id == id);
                if (asset == null) throw new InvalidOperationException("Asset was not found");
                if (asset.Journal.Amortization.Approved) throw new InvalidOperationException("Asset already approved by " + asset.Journal.Amortization.ApprovedBy + " \n" + $"at {asset.Journal.Amortization.ApprovedOn:dd-MMM-yyy HH:mm} and cannot be deleted");
                context.AmortizationSchedules.DeleteAllOnSubmit(asset.Journal.Amortization.AmortizationSchedules);
                context.Amortizations.DeleteOnSubmit(asset.Journal.Amortization);
                context.Ledgers.DeleteAllOnSubmit(asset.Journal.Ledgers);
                context.Payments.DeleteAllOnSubmit(asset.Journal.Payments);
                context.Assets.DeleteOnSubmit(asset);
                context.Journals.DeleteOnSubmit(asset.Journal);
                var sb = new StringBuilder();
                // The JournalPayments row keyed by this id is removed, and bank deposits pointing
                // at it are unlinked rather than deleted.
                sb.AppendLine($"DELETE FROM JournalPayments WHERE (Id = {asset.Id})");
                // These statements use the asset's id, which is its journal's id.
                sb.AppendLine($"UPDATE BankDeposits SET JournalId = NULL WHERE (JournalId = {asset.Id})");
                
                // The payment journal is found by the asset journal's ReceiptNo, which is the tag
                // number.
                var journalPayment = context.Journals.FirstOrDefault(x => x.ReceiptNo.ToLower() == asset.Journal.ReceiptNo.ToLower() && x.TypeId == (int)JournalTypes.SupplierPayment);
                if(journalPayment != null)
                {
                    context.Ledgers.DeleteAllOnSubmit(journalPayment.Ledgers);
                    context.Payments.DeleteAllOnSubmit(journalPayment.Payments);
                    context.Journals.DeleteOnSubmit(journalPayment);
                    sb.AppendLine($"DELETE FROM JournalPayments WHERE (Id = {journalPayment.JournalId})");
                    sb.AppendLine($"UPDATE BankDeposits SET JournalId = NULL WHERE (JournalId = {journalPayment.JournalId})");
                }

                // The raw SQL runs before the queued entity deletions are submitted, and outside
                // their commit.
                context.ExecuteCommand(sb.ToString());
                context.SubmitChanges();
            }
        }

        #endregion

        public bool IsCustomer(int transactorId)
        {
            // Counts customer rows with this id, and any count above zero means the transactor is
            // a customer.
            return Shared.DataContext.ExecuteQuery<int>($"SELECT COUNT(*) AS Count FROM Customers WHERE (CustomerId = { transactorId })").FirstOrDefault() > 0;
        }

        public bool IsSupplier(int transactorId)
        {
            // The same count test, against the suppliers table.
            return Shared.DataContext.ExecuteQuery<int>($"SELECT COUNT(*) AS Count FROM Suppliers WHERE (SupplierId = { transactorId })").FirstOrDefault() > 0;
        }

        /// <summary>
        /// Asks the payment API to move a payment from this outlet to another one. When the API
        /// agrees, it deletes the local bank deposit with that reference.
        /// </summary>
        public async Task<bool> RedirectBankPayment(string paymentReference, int targetOutletId, AppConfig config, ProxyServerSettings proxyServerSettings)
        {
            try
            {
                var sourceOutletId = config.OutletId;
                var result = await Shared.GetPaymentApiService(proxyServerSettings)
                                .RedirectPayment(sourceOutletId, paymentReference, targetOutletId,config.BusinessId);
                // True is returned only when the API reports success and a local deposit with the
                // reference was found and deleted. In every other case, false is returned.
                if (result)
                {
                    using (var context = Shared.DataContext)
                    {
                        var dep = context.BankDeposits.FirstOrDefault(x => x.Reference == paymentReference);
                        if (dep != null)
                        {
                            context.BankDeposits.DeleteOnSubmit(dep);
                            context.SubmitChanges();
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any exception, whether from the API or the database, is logged and reported as
                // false instead of being thrown.
                Shared.Log(ex);
                return false;
            }
        }
    }
}
