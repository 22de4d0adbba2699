/*
 * Payroll data access for a staff and wage system. It covers read queries, upserts and deletes for
 * payroll staff, banks, attendance groups, premiums, adjustments, exemptions, free days, shifts
 * and loans, all through Shared.DataContext. Some writes use LINQ to SQL change tracking
 * (InsertOnSubmit then SubmitChanges). Others build raw SQL batches whose user-supplied values are
 * collected by AddParameter and passed as ExecuteCommand arguments. The payroll cycle runs in
 * order: GeneratePayroll builds an unsaved Payroll with one Wage per eligible staff, Save(Payroll)
 * writes it, ApprovePayroll marks it approved, and UpdatePayrollPayment posts the journals and
 * marks it paid. DeletePayroll removes a payroll together with every row hanging off its wage
 * items.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ValbeVan.Common.Extensions;

namespace ValbeVan.Repository
{
    public partial class Payrolls
	{
		#region List
		/// <summary>
		/// An outletId of zero or below returns staff from every outlet, and any positive value
		/// filters to that outlet; the other outlet-filtered lists below follow the same
		/// convention.
		/// </summary>
		public List<Staff> GetStaffs(int outletId)
		{
			if(outletId <= 0) return Shared.DataContext.Staffs.ToList();
			return Shared.DataContext.Staffs.Where(x => x.OutletId == outletId).ToList();
		}
		/// <summary>
		/// Lists active, engaged staff that have no PayrollStaff record yet. Staff whose transactor
		/// first name is "host" in any letter case are left out.
		/// </summary>
		public List<Staff> GetNonePayrollStaffs(int outletId)
		{
			if (outletId <= 0) return Shared.DataContext.Staffs.Where(x => x.Active && !x.Disengaged && x.PayrollStaff == null && x.Transactor.FirstName.ToLower() != "host").ToList();
			return Shared.DataContext.Staffs.Where(x => x.Active && !x.Disengaged && x.PayrollStaff == null && x.Transactor.FirstName.ToLower() != "host" &&
				x.OutletId == outletId).ToList();
		}
		/// <summary>
		/// Only payroll staff whose underlying staff record is still active and not disengaged are
		/// returned.
		/// </summary>
		public List<PayrollStaff> GetPayrollStaffs(int outletId)
		{
			if(outletId <= 0) return Shared.DataContext.PayrollStaffs.Where(x => x.Staff.Active && !x.Staff.Disengaged).ToList();
			return Shared.DataContext.PayrollStaffs.Where(x => x.Staff.Active && !x.Staff.Disengaged && 
				x.Staff.OutletId == outletId).ToList();
		}
		public List<PayrollBank> GetBanks()
		{
			return Shared.DataContext.PayrollBanks.ToList();
		}
		public List<AttendanceGroup> GetAttendanceGroups()
		{
			return Shared.DataContext.AttendanceGroups.ToList();
		}
		public List<Premium> GetPremiums()
		{
			// Ordered by TypeId, so premiums come grouped by the type ids listed in
			// GetPremiumTypes.
			return Shared.DataContext.Premiums.OrderBy(x => x.TypeId).ToList();
		}
		public List<FreeDaysSummary> GetFreeSummary()
		{
			return Shared.DataContext.FreeDaysSummaries.OrderByDescending(x => x.FullName).ToList();
		}
		public List<FreeDay> GetFreeDays(int staffId)
		{
			return Shared.DataContext.FreeDays.Where(x => x.StaffId == staffId).OrderByDescending(x => x.EnteredOn).ToList();
		}
		public List<StaffScore> GetAnalysisDeductions(int outletId)
		{
			// Staff scores with the newest date first.
			if(outletId <= 0) return Shared.DataContext.StaffScores.OrderByDescending(x => x.Date).ToList();
			return Shared.DataContext.StaffScores.Where(x => x.Staff.OutletId == outletId).OrderByDescending(x => x.Date).ToList();
		}
		public List<PayrollAdjustment> GetPayrollAdjustments()
		{
			return Shared.DataContext.PayrollAdjustments.OrderByDescending(x => x.EnteredOn).ToList();
		}
		/// <summary>
		/// An adjustment is pending while no WageAdjustments row links it to a payroll. pending =
		/// true returns those; false returns the ones already used by a payroll.
		/// </summary>
		public List<PayrollAdjustment> GetPayrollAdjustments(bool pending)
		{
			var db = Shared.DataContext;
			if(!pending) return db.PayrollAdjustments.Where(x => x.WageAdjustments.Count() > 0).OrderByDescending(x => x.EnteredOn).ToList();
			return db.PayrollAdjustments.Where(x => x.WageAdjustments.Count() == 0).OrderByDescending(x => x.EnteredOn).ToList();
		}
		public List<PayrollExemption> GetPayrollExemptions()
		{
			return Shared.DataContext.PayrollExemptions.OrderByDescending(x => x.EnteredOn).ToList();
		}
		/// <summary>
		/// Returns at most count shifts, newest date first; the default caps the list at 1000 rows.
		/// </summary>
		public List<StaffShift> GetStaffShifts(int count = 1000)
		{
			return Shared.DataContext.StaffShifts.OrderByDescending(x => x.Date).Take(count).ToList();
		}
		/// <summary>
		/// Same pending rule as the adjustments, using WageExemptions links.
		/// </summary>
		public List<PayrollExemption> GetPayrollExemptions(bool pending)
		{
			var db = Shared.DataContext;
			if(!pending) return db.PayrollExemptions.Where(x => x.WageExemptions.Count() > 0).OrderByDescending(x => x.EnteredOn).ToList();
			return db.PayrollExemptions.Where(x => x.WageExemptions.Count() == 0).OrderByDescending(x => x.EnteredOn).ToList();
		}
		/// <summary>
		/// A fixed in-code list, not read from the database: 0 Basic, 1 Allowance, 2 Deduction.
		/// </summary>
		public List<ListItem> GetPremiumTypes()
		{
			return new List<ListItem> { new ListItem() { Id = 0, Description = "Basic" }, new ListItem() { Id = 1, Description = "Allowance" }, new ListItem() { Id = 2, Description = "Deduction" } };
		}
		public List<StaffPremium> GetStaffPremiums(int staffId)
		{
			return Shared.DataContext.StaffPremiums.Where(x => x.StaffId == staffId).ToList();
		}
		/// <summary>
		/// Non-deleted loans. AmountPaid is filled for each loan by calling GetAmountPaidOnLoan
		/// with its LoanId, and .Value expects that call to return a non-null result.
		/// </summary>
		public List<Loan> GetLoans()
		{
            var db = Shared.DataContext;
            var result = db.Loans.Where(x => !x.IsDeleted);
            foreach(var loan in result)
            {
                loan.AmountPaid = db.GetAmountPaidOnLoan(loan.LoanId).Value;
            }
            return result.ToList();
		}
		/// <summary>
		/// Removes one shift by its Id with a raw SQL delete, so no tracked entity is needed.
		/// </summary>
		public void Delete(StaffShift model)
		{
			Shared.DataContext.ExecuteCommand(string.Format("DELETE FROM StaffShifts WHERE (Id = {0})", model.Id));
		}
		/// <summary>
		/// Fills AmountPaid the same way as GetLoans(), but filters on status instead of the
		/// deleted flag, so a deleted loan with a matching status is included.
		/// </summary>
		public List<Loan> GetLoans(LoanStatus status)
		{
            var db = Shared.DataContext;
            var result = db.Loans.Where(x => x.StatusId == (int)status);
            foreach (var loan in result)
            {
                loan.AmountPaid = db.GetAmountPaidOnLoan(loan.LoanId).Value;
            }
            return result.ToList();
		}
        /// <summary>
        /// All loans of one staff, deleted ones included, without AmountPaid filled.
        /// </summary>
        public List<Loan> GetLoans(int staffId)
		{
			return Shared.DataContext.Loans.Where(x => x.StaffId == staffId).ToList();
		}
		public List<PayrollView> GetPayrolls()
		{
			return Shared.DataContext.PayrollViews.ToList();
		}
		public List<PayrollView> GetRecentPayrolls()
		{
			// Keeps payrolls whose value date falls within the two years before the current time.
			return Shared.DataContext.PayrollViews.Where(x => x.ValueDate > DateTime.Now.AddYears(-2)).ToList();
		}
		public Payroll GetPayroll(int payrollId)
		{
			// First throws when no payroll has that id.
			return Shared.DataContext.Payrolls.First(x => x.PayrollId == payrollId);
		}
		public List<DateTime> GetLastPayrollDate()
		{
			// Returns a list holding the latest ValueDate among payrolls with StatusId above zero,
			// or an empty list when there is none.
			return Shared.DataContext.ExecuteQuery<DateTime>("SELECT TOP (1) ValueDate FROM Payrolls WHERE (StatusId > 0) ORDER BY ValueDate DESC").ToList();
		}
		#endregion
		#region Save/Approve
		/// <summary>
		/// Rewrites a staff member's payroll setup in one SQL batch. It first deletes all the
		/// staff's premiums, then updates or inserts the PayrollStaffs row, then reinserts only
		/// premiums with a non-zero Credit or Debit. Because the delete runs first, premiums left
		/// at zero in the model are dropped rather than kept. AccountNo and the premium amounts go
		/// through AddParameter, while ids are formatted into the text.
		/// </summary>
		public void Save(PayrollStaff model)
		{
			var db = Shared.DataContext;
			var sql = new StringBuilder();
			var args = new List<object>();
			/// clear old ones ///
			sql.Append(string.Format("DELETE FROM StaffPremiums WHERE StaffId = {0};\n", model.StaffId));
			/// insert paysstaff ///
			if(db.PayrollStaffs.Count(x => x.StaffId == model.StaffId) > 0)
				sql.Append(string.Format("UPDATE PayrollStaffs SET GroupId = {0}, AccountNo = ", model.GroupId) + AddParameter(args, model.AccountNo ?? string.Empty) + ", " +
					string.Format("BankId = {0} WHERE (StaffId = {1});\n", model.BankId, model.StaffId));
			else 
				sql.Append("INSERT INTO PayrollStaffs (StaffId, BankId, AccountNo, GroupId) " +
					string.Format("VALUES ({0}, {1}, ", model.StaffId, model.BankId) + AddParameter(args, model.AccountNo ?? string.Empty) +
					string.Format(", {0});\n", model.GroupId));
			/// insert premiums => only inputted value ///
			sql.Append(string.Join("", model.StaffPremiums.Where(x => x.Credit > 0 || x.Debit > 0).Select(x => {
				// Each premium line adds two parameters, and their placeholders continue after
				// AccountNo. With one premium, the batch uses {0} for AccountNo, {1} for Credit
				// and {2} for Debit.
				return "INSERT INTO StaffPremiums (StaffId, PremiumId, Credit, Debit) " +
					 string.Format("VALUES ({0}, {1}, ", model.StaffId, x.PremiumId) + AddParameter(args, x.Credit) + ", " + AddParameter(args, x.Debit) + ");\n";
			}).ToArray()));
			// The whole batch runs as one command, with the arguments in the same order
			// AddParameter handed out the placeholder numbers.
			db.ExecuteCommand(sql.ToString(), args.ToArray());
		}
		public void Save(AttendanceGroup model)
		{
			var db = Shared.DataContext;
			var sql = new StringBuilder();
			var args = new List<object>();
			sql.Append("DECLARE @groupid int;\n");
			/// insert payrollgroup ///
			if (model.GroupId > 0)
			{
				// GroupId > 0 means an existing group. Its id is used directly, and its old
				// schedules are deleted so the insert loop below replaces them instead of adding
				// duplicates.
				sql.Append(string.Format("SET @groupid = {0};\n", model.GroupId));
				sql.Append("UPDATE AttendanceGroups SET Description = " + AddParameter(args, model.Description ?? string.Empty) + ", " +
					string.Format("MinutesOfGrace = {0}, NoOfSundays = {1}, ", model.MinutesOfGrace, model.NoOfSundays) +
					string.Format("NoOfSaturdays = {0}, UpdatedBy = ", model.NoOfSaturdays) + AddParameter(args, model.UpdatedBy ?? string.Empty) + ", " +
					"UpdatedOn = GETDATE() WHERE (GroupId = @groupid);\n");
				sql.Append("DELETE FROM AttendanceSchedules WHERE (GroupId = @groupid);\n");
			}
			else
			{
				sql.Append("INSERT INTO AttendanceGroups (Description, MinutesOfGrace, NoOfSundays, NoOfSaturdays, UpdatedBy, UpdatedOn) " +
					"VALUES (" + AddParameter(args, model.Description ?? string.Empty) +
					string.Format(", {0}, {1}, {2}, ", model.MinutesOfGrace, model.NoOfSundays, model.NoOfSaturdays) +
					AddParameter(args, model.UpdatedBy ?? string.Empty) + ", GETDATE());\n");
				// For a new group, the id comes from IDENT_CURRENT on AttendanceGroups, read right
				// after the insert in the same batch.
				sql.Append("SET @groupid = IDENT_CURRENT('AttendanceGroups');\n");
			}
			/// insert schedules ///
			sql.Append(string.Join("", model.AttendanceSchedules.Select(x => {
				// TimeIn and TimeOut are turned into strings with "{0}" formatting and sent as
				// parameters; ShiftId and WeedDayId are formatted into the text.
				return "INSERT INTO AttendanceSchedules (GroupId, ShiftId, WeedDayId, TimeIn, TimeOut) " +
					string.Format("VALUES (@groupid, {0}, {1}, ", x.ShiftId, x.WeedDayId) +
					AddParameter(args, string.Format("{0}", x.TimeIn)) + ", " + AddParameter(args, string.Format("{0}", x.TimeOut)) + ");\n";
			}).ToArray()));
			db.ExecuteCommand(sql.ToString(), args.ToArray());
		}
		/// <summary>
		/// Replaces a staff member's shifts dated after lastDate. The staff id comes from the first
		/// model, so all models are expected to belong to one staff. An empty sequence makes First
		/// throw before anything is deleted.
		/// </summary>
		public void Save(IEnumerable<StaffShift> models, DateTime lastDate, User user)
		{
			var db = Shared.DataContext;
			/// clear old ones ///
			db.ExecuteCommand(string.Format("DELETE FROM StaffShifts WHERE (StaffId = {0}) AND (Date > '{1}');",
				models.First().StaffId, Utils.SQLSerialize(lastDate)));
			// Only shifts with a ShiftId of zero or above are inserted, so a negative ShiftId
			// leaves that day with no shift after the delete above.
			db.StaffShifts.InsertAllOnSubmit(models.Where(x => x.ShiftId >= 0));
			db.SubmitChanges();
		}
		public void Save(FreeDay model)
		{
			var db = Shared.DataContext;
			db.FreeDays.InsertOnSubmit(model);
			db.SubmitChanges();
		}
		public void Save(IEnumerable<FreeDay> models)
		{
			var db = Shared.DataContext;
			db.FreeDays.InsertAllOnSubmit(models);
			db.SubmitChanges();
		}
		/// <summary>
		/// Inserts all scores with one SubmitChanges; Approve(List&lt;StaffScore&gt;, User) flags
		/// them approved later.
		/// </summary>
		public void Save(IEnumerable<StaffScore> models)
		{
			var db = Shared.DataContext;
			db.StaffScores.InsertAllOnSubmit(models);
			db.SubmitChanges();
		}
		/// <summary>
		/// An AdjustmentId above zero edits the stored row; anything else inserts the model as new.
		/// </summary>
		public void Save(PayrollAdjustment model)
		{
			var db = Shared.DataContext;
			if (model.AdjustmentId > 0)
			{
				var old_value = db.PayrollAdjustments.First(x => x.AdjustmentId == model.AdjustmentId);
				// Editing is refused once any WageAdjustments row ties the adjustment to a
				// payroll.
				if (old_value.WageAdjustments.Count() > 0) throw new InvalidOperationException("The selected payroll adjustment cannot be modified because it is attached to a payroll");
				// Fields are copied onto the tracked entity, so SubmitChanges issues an UPDATE.
				old_value.Remarks = model.Remarks;
				old_value.Date = model.Date;
				old_value.Credit = model.Credit;
				old_value.Debit = model.Debit;
				old_value.EnteredBy = model.EnteredBy;
				old_value.EnteredOn = model.EnteredOn;
			}
			else db.PayrollAdjustments.InsertOnSubmit(model);
			db.SubmitChanges();
		}
		/// <summary>
		/// The edit path applies only to a single model with an id above zero. Every other call
		/// inserts the whole set, including a single new model or several models.
		/// </summary>
		public void Save(IEnumerable<PayrollAdjustment> models)
		{
			var db = Shared.DataContext;
			if (models.Count() == 1 && models.First().AdjustmentId > 0)
			{
				var model = models.First();
				var old_value = db.PayrollAdjustments.First(x => x.AdjustmentId == model.AdjustmentId);
				if (old_value.WageAdjustments.Count() > 0) throw new InvalidOperationException("The selected payroll adjustment cannot be modified because it is attached to a payroll");
				old_value.Remarks = model.Remarks;
				old_value.Date = model.Date;
				old_value.Credit = model.Credit;
				old_value.Debit = model.Debit;
				old_value.EnteredBy = model.EnteredBy;
				old_value.EnteredOn = model.EnteredOn;
			}
			else db.PayrollAdjustments.InsertAllOnSubmit(models);
			db.SubmitChanges();
		}
		public void Save(PayrollExemption model)
		{
			var db = Shared.DataContext;
			// An Id above zero updates the stored exemption's fields; otherwise the model is
			// inserted.
			if (model.Id > 0)
			{
				var old_value = db.PayrollExemptions.First(x => x.Id == model.Id);
				old_value.Description = model.Description;
				old_value.Date = model.Date;
				old_value.TypeId = model.TypeId;
				old_value.EnteredBy = model.EnteredBy;
				old_value.EnteredOn = model.EnteredOn;
			}
			else db.PayrollExemptions.InsertOnSubmit(model);
			db.SubmitChanges();
		}
		public void Save(IEnumerable<PayrollExemption> models)
		{
			var db = Shared.DataContext;
			// Same single-edit-or-bulk-insert rule as the adjustment batch overload. The edit is
			// refused when WageExemptions rows link the exemption to a payroll.
			if (models.Count() == 1 && models.First().Id > 0)
			{
				var model = models.First();
				var old_value = db.PayrollExemptions.First(x => x.Id == model.Id);
				if (old_value.WageExemptions.Count() > 0) throw new InvalidOperationException("The selected payroll exemption cannot be modified because it is attached to a payroll");
				old_value.Description = model.Description;
				old_value.Date = model.Date;
				old_value.TypeId = model.TypeId;
				old_value.EnteredBy = model.EnteredBy;
				old_value.EnteredOn = model.EnteredOn;
			}
			else db.PayrollExemptions.InsertAllOnSubmit(models);
			db.SubmitChanges();
		}
		public void Save(PayrollBank model)
		{
			var db = Shared.DataContext;
			// An existing bank keeps its id and gets UpdatedOn from Shared.Now, not from the
			// model.
			if (model.BankId > 0)
			{
				var old_value = db.PayrollBanks.First(x => x.BankId == model.BankId);
				old_value.Name = model.Name;
				old_value.Code = model.Code;
				old_value.UpdatedBy = model.UpdatedBy;
				old_value.UpdatedOn = Shared.Now;
			}
			else db.PayrollBanks.InsertOnSubmit(model);
			db.SubmitChanges();
		}
		public void Save(StaffPremium model)
		{
			var db = Shared.DataContext;
			// Upsert keyed on the StaffId and PremiumId pair. An existing pair gets the new Credit
			// and Debit; a new pair is inserted.
			if (db.StaffPremiums.Count(x => x.StaffId == model.StaffId && x.PremiumId == model.PremiumId) > 0)
			{
				var old_value = db.StaffPremiums.First(x => x.StaffId == model.StaffId && x.PremiumId == model.PremiumId);
				old_value.Credit = model.Credit;
				old_value.Debit = model.Debit;
			}
			else db.StaffPremiums.InsertOnSubmit(model);
			db.SubmitChanges();
		}
        /// <summary>
        /// Only new loans (LoanId zero or below) are added. For an existing loan, the call just
        /// submits whatever changes the context already tracks.
        /// </summary>
        public void Save(Loan model)
        {
            var db = Shared.DataContext;
            if (model.LoanId <= 0) db.Loans.InsertOnSubmit(model);
            db.SubmitChanges();
        }
		/// <summary>
		/// Sets the loan to Approved and stamps ApprovedOn from Shared.Now, whatever its current
		/// status.
		/// </summary>
		public void Approve(Loan model)
		{
			var db = Shared.DataContext;
			var old_value = db.Loans.First(x => x.LoanId == model.LoanId);
			old_value.StatusId = (int)LoanStatus.Approved;
			old_value.ApprovedBy = model.ApprovedBy;
			old_value.ApprovedOn = Shared.Now;
			db.SubmitChanges();
        }
        /// <summary>
        /// Records the cash payout of a loan. It sets the status to Paid and attaches a StaffLoan
        /// journal whose two ledger lines carry the same amount. A LoanId of zero or below changes
        /// nothing before SubmitChanges.
        /// </summary>
        public void UpdatePayment(Loan model, int storeId, User user, PointOfSale pos)
        {
            var db = Shared.DataContext;
            if (model.LoanId > 0)
            {
                var data = db.Loans.First(x => x.LoanId == model.LoanId);
                var now = Shared.Now;
                data.StatusId = (int)LoanStatus.Paid;
                // The journal's StaffId is the acting user, while TransactorId is the staff member
                // who receives the loan.
                data.Journal = new Journal()
                {
                    StaffId = user.UserId,
                    ReceiptNo = string.Empty,
                    EnteredBy = user.Username,
                    EnteredOn = now,
                    Date = now,
                    TransactorId = data.StaffId,
                    PointOfSaleId = pos.PointOfSaleId,
                    OutletId = storeId,
                    Remarks = string.Format("Staff loan to {0}", data.PayrollStaff.FullName),
                    TypeId = (int)JournalTypes.StaffLoan,
                };
                // The Receivables debit and the Cash credit both equal the loan Amount, so the
                // entry balances; a loan of 500 gives a debit of 500 and a credit of 500.
                data.Journal.Ledgers.Add(new Ledger()
                {
                    AccountId = (int)Accounts.Receivables,
                    Credit = 0,
                    Debit = data.Amount,
                });
                data.Journal.Ledgers.Add(new Ledger()
                {
                    AccountId = (int)Accounts.Cash,
                    Credit = data.Amount,
                    Debit = 0,
                });
            }
            db.SubmitChanges();
        }
		/// <summary>
		/// Approves many scores with one command. Each UPDATE uses "{{0}}", which string.Format
		/// turns into "{0}", so every statement shares the single username argument. The Approved =
		/// 0 condition keeps already approved scores from being restamped.
		/// </summary>
		public void Approve(List<StaffScore> scores, User user)
		{
			var db = Shared.DataContext;
			db.ExecuteCommand(string.Join("\n", scores.Select(x => {
				return string.Format("UPDATE StaffScores SET Approved = 1, ApprovedBy = {{0}}, ApprovedOn = GETDATE() WHERE (Id = {0}) AND Approved = 0", x.Id);
			})), user.Username ?? string.Empty);
		}
		/// <summary>
		/// Appends value to args and returns its ExecuteCommand placeholder, built from its
		/// zero-based index. With two values already in args, the third call returns "{2}". Callers
		/// must pass the same list to ExecuteCommand so the placeholder numbers match the argument
		/// positions.
		/// </summary>
		private static string AddParameter(List<object> args, object value)
		{
			args.Add(value);
			return "{" + (args.Count - 1) + "}";
		}
		#endregion

		#region Delete
		/// <summary>
		/// Refused while any Wages row exists for the staff; otherwise the PayrollStaffs row is
		/// deleted directly.
		/// </summary>
		public void Delete(PayrollStaff model)
		{
			var db = Shared.DataContext;
			if(db.Wages.Count(x => x.StaffId == model.StaffId) > 0) throw new InvalidOperationException("the select payroll Staff cannot be deleted");
			db.ExecuteCommand("DELETE FROM PayrollStaffs WHERE StaffId = " + model.StaffId);
		}
		/// <summary>
		/// A bank used by any payroll staff cannot be deleted.
		/// </summary>
		public void Delete(PayrollBank model)
		{
			var db = Shared.DataContext;
			if(db.PayrollStaffs.Count(x => x.BankId == model.BankId) > 0) throw new InvalidOperationException("the select payroll bank cannot be deleted");
			db.ExecuteCommand("DELETE FROM PayrollBanks WHERE BankId = " + model.BankId);
		}
		/// <summary>
		/// Uses Shared.DataContext; the two-argument form lets a caller run the check and the
		/// delete on a context it already holds.
		/// </summary>
		public void Delete(AttendanceGroup model) => Delete(model, Shared.DataContext);
		public void Delete(AttendanceGroup model, StoreDataContext db)
		{
			// A group assigned to any payroll staff cannot be deleted. The id is passed to
			// ExecuteCommand as parameter {0}.
			if(db.PayrollStaffs.Count(x => x.GroupId == model.GroupId) > 0) throw new InvalidOperationException("the select attendance group cannot be deleted");
			db.ExecuteCommand("DELETE FROM AttendanceGroups WHERE GroupId = {0}", model.GroupId);
		}
		public void Delete(StaffPremium model)
		{
			Shared.DataContext.ExecuteCommand(string.Format("DELETE FROM StaffPremiums WHERE PremiumId = {0} AND StaffId = {1}", model.PremiumId, model.StaffId));
		}
		/// <summary>
		/// The count check gives a readable error. The NOT IN clause repeats the same rule inside
		/// the DELETE itself, so a link created between the two steps still keeps the row.
		/// </summary>
		public void Delete(PayrollAdjustment model)
		{
			var db = Shared.DataContext;
			if (db.WageAdjustments.Count(x => x.AdjustmentId == model.AdjustmentId) > 0) throw new InvalidOperationException("The selected adjustment cannot be deleted because it is attached to a payroll");
			db.ExecuteCommand(string.Format("DELETE FROM PayrollAdjustments WHERE (AdjustmentId = {0}) AND (NOT (AdjustmentId IN (SELECT AdjustmentId FROM WageAdjustments)))", model.AdjustmentId));
		}
		/// <summary>
		/// Same two-step rule as adjustments, checked against WageExemptions.ExemptionId.
		/// </summary>
		public void Delete(PayrollExemption model)
		{
			var db = Shared.DataContext;
			if (db.WageExemptions.Count(x => x.ExemptionId == model.Id) > 0) throw new InvalidOperationException("The selected exemption cannot be deleted because it is attached to a payroll");
			db.ExecuteCommand(string.Format("DELETE FROM PayrollExemptions WHERE (Id = {0}) AND (NOT (Id IN (SELECT ExemptionId FROM WageExemptions)))", model.Id));
		}
		/// <summary>
		/// A loan with StatusId above zero cannot be deleted. Others are soft-deleted: IsDeleted is
		/// set along with who deleted it and when, the row stays in the table, and GetLoans() no
		/// longer lists it.
		/// </summary>
		public void Delete(Loan model)
		{
            var db = Shared.DataContext;
            if (db.Loans.Count(x => x.LoanId == model.LoanId && x.StatusId > 0) > 0) throw new InvalidOperationException("the select loan has been approve and therefore cannot be deleted");
            var data = db.Loans.First(x => x.LoanId == model.LoanId);
            data.IsDeleted = true;
            data.DeletedBy = model.DeletedBy;
            data.DeletedOn = Shared.Now;
            db.SubmitChanges();
		}
		#endregion

		#region Payrolls
		public bool PayrollExists(int payrollId)
		{
			// .Value expects the database function to return a non-null result.
			return Shared.DataContext.PayrollExists(payrollId).Value;
		}
		/// <summary>
		/// True when any payroll has a StatusId below PayrollStatus.Paid.
		/// </summary>
		public bool CheckIncompletePayroll() { return Shared.DataContext.Payrolls.Count(x => x.StatusId < (int)PayrollStatus.Paid) > 0; }
		/// <summary>
		/// Imports clock-in logs from a tab-separated export file. Each device layout has its own
		/// count of header lines to skip and its own columns for the staff number and the time, and
		/// each row becomes a pair of staff id and raw time text. All rows are parsed by ToList
		/// before the first insert, so a line with too few cells or a non-numeric id throws with
		/// nothing written.
		/// </summary>
		public void UploadAttendanceLogs(string filePath, AttendanceDevices device)
		{
			List<object[]> rows;
			var now = Shared.Now;
			// Every row of one upload shares this EnteredOn text, taken once from Shared.Now.
			var enteredOn = string.Format("{0:dd/MMM/yyy HH:mm:ss}", now);
			var fileLines = System.IO.File.ReadAllLines(filePath).ToList();

			switch (device)
			{
				// AT511 files have no header lines: staff id in column 0, time in column 1.
				case AttendanceDevices.AT511:
					rows = fileLines.Select(x => {
						var cells = x.Split('\t');
						return new object[] { Convert.ToInt32(cells[0]), cells[1] };
					}).ToList();
					break;
				// Two header lines are skipped; staff id in column 2, time in column 8.
				case AttendanceDevices.ZKTecoSerial:
					rows = fileLines.Skip(2).Select(x => {
						var cells = x.Split('\t');
						return new object[] { Convert.ToInt32(cells[2]), cells[8] };
					}).ToList();
					break;
				// Same layout as ZKTecoSerial, except the time is in column 6.
				case AttendanceDevices.ZKTecoPin:
					rows = fileLines.Skip(2).Select(x => {
						var cells = x.Split('\t');
						return new object[] { Convert.ToInt32(cells[2]), cells[6] };
					}).ToList();
					break;
				// One header line; staff id in column 2, time in column 6.
				case AttendanceDevices.Fingertec:
					rows = fileLines.Skip(1).Select(x => {
						var cells = x.Split('\t');
						return new object[] { Convert.ToInt32(cells[2]), cells[6] };
					}).ToList();
					break;
				// One header line; staff id in column 0, time in column 3.
				case AttendanceDevices.FingertecMultiple:
					rows = fileLines.Skip(1).Select(x => {
						var cells = x.Split('\t');
						return new object[] { Convert.ToInt32(cells[0]), cells[3] };
					}).ToList();
					break;
				// One header line; staff id in column 3, time in column 6.
				case AttendanceDevices.Fingertec2:
					rows = fileLines.Skip(1).Select(x => {
						var cells = x.Split('\t');
						return new object[] { Convert.ToInt32(cells[3]), cells[6] };
					}).ToList();
					break;
				// Any other device value throws after the file is read but before any row is
				// inserted.
				default:
					throw new InvalidOperationException("This device is not yet supported. Kindly visit http://support.example for support with this device.");

			}
			var db = Shared.DataContext;
			// One parameterised INSERT per row; the time text is passed as it is, for the database
			// to convert.
			foreach (var row in rows)
				db.ExecuteCommand("INSERT Into AttendanceLogs (StaffId, Time, EnteredOn) VALUES ({0}, {1}, {2});", row[0], row[1], enteredOn);
		}
		/// <summary>
		/// Builds, but does not save, the payroll for valueDate's month; the result must be passed
		/// to Save(Payroll) to be written. The flags switch on computed tax, computed pension and
		/// attendance items. Premiums, adjustments dated before the month's end that no payroll has
		/// used yet, and loan instalments are always applied.
		/// </summary>
		public Payroll GeneratePayroll(DateTime valueDate, bool calculateTax, bool calculatePension, bool calculateAttendance, User user)
		{
			/// date compensations ///
			var cdate = Shared.Now;
			// The payroll id is derived from the value date, so a second payroll for a date that
			// maps to the same id is refused just below.
			var payrollId = Shared.GeneratePayrollId(valueDate);
			var db = Shared.DataContext;
			// The first AppConfigs row supplies AllowOvertime and AbsenceDeductionDays.
			var setting = db.AppConfigs.First();

			/// ensure no previous payroll date exists ///
			if (db.PayrollExists(payrollId).GetValueOrDefault()) throw new InvalidOperationException("Payroll exists for the selected date.");

			var payroll = new Payroll()
			{
				PayrollId = payrollId,
				ValueDate = valueDate,
				StatusId = (int)PayrollStatus.Pending,
				EnteredBy = user.Username,
				EnteredOn = DateTime.Now,
			};
			// Eligible staff are payroll staff with at least one premium whose staff record is
			// active and not disengaged. An empty set throws.
			var staffs = db.PayrollStaffs.Where(x => x.StaffPremiums.Any() && !x.Staff.Disengaged && x.Staff.Active).ToList();
			if (staffs.Count == 0) throw new InvalidOperationException("There are no staffs with salary details to generate payroll, please setup staff information first.");
			// Start and end of valueDate's month. For a value date in a 30-day month, startDate is
			// day 1 at midnight and endDate is day 30 at 23:59:59.
			var startDate = Convert.ToDateTime(string.Format("01/{0:MMM/yyyy}", valueDate)).Date; // start of month
			var endDate = Convert.ToDateTime(string.Format("01/{0:MMM/yyyy}", valueDate)).AddMonths(1).AddSeconds(-1); // end of month

			foreach (var staff in staffs)
			{
				var wage = new Wage { PayrollStaff = staff, };
				var premiums = staff.StaffPremiums;
				/// replace fixed tax and pension premiums with calculated ones ///
				if (calculateTax)
				{
					// Any fixed tax premium is removed from the staff's premium collection before
					// tax is calculated from the remaining premiums. The premium loop below then
					// does not add it as well.
					if (premiums.Any(x => x.PremiumId == (int)Premiums.TaxDeduction)) premiums.Remove(premiums.First(x => x.PremiumId == (int)Premiums.TaxDeduction));
					wage.WageItems.Add(new WageItem()
					{
						Credit = 0,
						Debit = Shared.CalculateTax(staff.StaffPremiums.ToArray()),// tax
						ValueDate = valueDate,
						Remarks = "Tax deduction",
						EnteredBy = user.Username,
						EnteredOn = cdate,
						WagePremium = new WagePremium() { PremiumId = (int)Premiums.TaxDeduction },
					});
				}
				if (calculatePension)
				{
					// The same swap for pension: the fixed pension premium is removed and a
					// calculated pension debit added. When tax is also on, pension is calculated
					// after the tax premium is gone.
					if (premiums.Any(x => x.PremiumId == (int)Premiums.PensionDeduction)) premiums.Remove(premiums.First(x => x.PremiumId == (int)Premiums.PensionDeduction));
					wage.WageItems.Add(new WageItem()
					{
						Credit = 0,
						Debit = Shared.CalculatePension(staff.StaffPremiums.ToArray()), // pension
						ValueDate = valueDate,
						Remarks = "Pension deduction",
						EnteredBy = user.Username,
						EnteredOn = cdate,
						WagePremium = new WagePremium() { PremiumId = (int)Premiums.PensionDeduction }
					});
				}
				// Premium items are added only when at least one premium has an Amount above zero.
				// Then every premium, zero ones included, becomes an item with its Credit and
				// Debit copied and its premium linked.
				if (premiums.Count(x => x.Amount > 0) > 0) foreach (var sp in premiums) wage.WageItems.Add(new WageItem()
				{
					Credit = sp.Credit,
					Debit = sp.Debit,
					ValueDate = valueDate,
					Remarks = sp.Premium.Description,
					EnteredBy = user.Username,
					EnteredOn = cdate,
					WagePremium = new WagePremium() { PremiumId = sp.PremiumId }
				});

				/// adjustments ///
				foreach (var adj in db.PayrollAdjustments.Where(x => x.StaffId == staff.StaffId && x.Date < endDate && !x.WageAdjustments.Any()))
					wage.WageItems.Add(new WageItem()
					{
						Credit = adj.Credit,
						Debit = adj.Debit,
						ValueDate = valueDate,
						Remarks = adj.Remarks,
						EnteredBy = user.Username,
						EnteredOn = cdate,
						WageAdjustment = new WageAdjustment() { AdjustmentId = adj.AdjustmentId }
					});
				// Attendance is only charged for staff in a group (GroupId not zero). Logs reach
				// one day past endDate so a night shift starting on the last day keeps its morning
				// logs. Free days are taken from startDate onward, with no upper bound.
				if (calculateAttendance && staff.GroupId != 0)
				{
                    wage.WageItems.AddRange(GetAttendanceDeductions(
                        staff.StaffId,
                        staff.AttendanceGroup,
                        db.StaffShifts.Where(x => x.StaffId == staff.StaffId && x.Date >= startDate && x.Date <= endDate).ToList(),
                        db.AttendanceLogViews.Where(x => x.StaffId == staff.StaffId && x.Time >= startDate && x.Time <= endDate.AddDays(1)).ToList(),
                        db.AvailableFreeDays.Where(x => x.StaffId == staff.StaffId && x.Date >= startDate).ToList(),
                        db.PayrollExemptions.Where(x => x.StaffId == staff.StaffId && x.Date >= startDate && x.Date <= endDate).ToList(),
                        staff.Salary, valueDate, setting.AllowOvertime,
						user.Username, cdate, endDate, setting.AbsenceDeductionDays, true));
				}

                /// loans ///
                var loans = db.Loans.Where(x => x.Active && x.StaffId == staff.StaffId && !x.IsDeleted && x.StatusId == (int)LoanStatus.Paid && x.StartOffDate <= endDate).ToList();
                // Loans used are active, not deleted, already paid out (StatusId Paid) and with a
                // StartOffDate on or before the month's end.
                if (loans.Count > 0) wage.WageItems.AddRange(GetLoanDeductions(loans, valueDate, user.Username, cdate, db));

                /// add staff wage to the list ///
                payroll.Wages.Add(wage);
            }

			// The payroll and its wages exist only in memory at this point.
			return payroll;
		}
		/// <summary>
		/// Deletes children before parents in one command, with the id as parameter {0}. The
		/// exemption, adjustment, premium, free-day and loan-payment links go first, then wage
		/// items, wages and the payroll. Removing the links makes the freed adjustments and
		/// exemptions count as pending again.
		/// </summary>
		public void DeletePayroll(int payrollId)
		{
			Shared.DataContext.ExecuteCommand(@"delete from WageExemptions where WageItemId in (select ItemId from WageItems where WageId in (select WageId from Wages where PayrollId in (select PayrollId from Payrolls where PayrollId = {0})));
delete from WageAdjustments where ItemId in (select ItemId from WageItems where WageId in (select WageId from Wages where PayrollId in (select PayrollId from Payrolls where PayrollId = {0})));
delete from WagePremiums where ItemId in (select ItemId from WageItems where WageId in (select WageId from Wages where PayrollId in (select PayrollId from Payrolls where PayrollId = {0})));
delete from WageFreeDays where WageItemId in (select ItemId from WageItems where WageId in (select WageId from Wages where PayrollId in (select PayrollId from Payrolls where PayrollId = {0})));
delete from LoanPayments where ItemId in (select ItemId from WageItems where WageId in (select WageId from Wages where PayrollId in (select PayrollId from Payrolls where PayrollId = {0})));
delete from WageItems where WageId in (select WageId from Wages where PayrollId in (select PayrollId from Payrolls where PayrollId = {0}));
delete from Wages where PayrollId in (select PayrollId from Payrolls where PayrollId = {0});
delete from Payrolls where PayrollId = {0}", payrollId);
		}
        /// <summary>
        /// Adds one instalment item per loan that still has AmountLeft above zero, after refreshing
        /// AmountPaid through GetAmountPaidOnLoan. The debit is the smaller of AmountLeft and
        /// Installments: AmountLeft 300 with Installments 500 gives 300, and AmountLeft 1200 gives
        /// 500.
        /// </summary>
        private List<WageItem> GetLoanDeductions(List<Loan> loans, DateTime valueDate, string user, DateTime cdate, StoreDataContext db)
        {
            var items = new List<WageItem>();
            if (loans.Count > 0)
                foreach (var loan in loans)
                {
                    loan.AmountPaid = db.GetAmountPaidOnLoan(loan.LoanId).Value;
                    if (loan.AmountLeft > 0) items.Add(new WageItem
                    {
                        ValueDate = valueDate,
                        Credit = 0,
                        Debit = loan.AmountLeft < loan.Installments ? loan.AmountLeft : loan.Installments,
                        Remarks = string.Format("Staff Loan of {0:N2} on {1:MMM dd yyy}", loan.Amount, loan.ValueDate),
                        EnteredBy = user,
                        EnteredOn = cdate,
                        LoanPayment = new LoanPayment()
                        {
                            LoanId = loan.LoanId
                        }
                    });
                }
            return items;
        }
		/// <summary>
		/// Computes per-day attendance items for one staff, from day 1 up to valueDate's day. A day
		/// with a Casual shift is skipped. A day with logs may give a lateness debit or an overtime
		/// credit. A day without logs gives an absence debit, unless weekend quotas or free days
		/// cancel it.
		/// </summary>
		private List<WageItem> GetAttendanceDeductions(int staffId, AttendanceGroup group, List<StaffShift> staffShifts, List<AttendanceLogView> logs,
			List<AvailableFreeDay> freeDays, List<PayrollExemption> exemptions, decimal netAllowance, DateTime valueDate, 
			bool calculateOvertime, string user, DateTime cdate, DateTime enddate, int absenceDeductionDays, bool applySanitaton)
        {
			var wageItems = new List<WageItem>();
			/// loop through each day of month ///
			var noOfSundays = logs.Select(x => x.Time.Date).Distinct().Count(x => x.DayOfWeek == DayOfWeek.Sunday);
			var noOfSats = logs.Select(x => x.Time.Date).Distinct().Count(x => x.DayOfWeek == DayOfWeek.Saturday);
			// Running counts of worked Saturdays and Sundays reached so far in the loop, compared
			// with the group's NoOfSaturdays and NoOfSundays.
			var instanceSunday = 0;
			var instanceSat = 0;
			// Hourly rate the group returns for this salary; every amount below is a number of
			// whole hours times this value.
			var extraCharge = group.GetChargesPerHour(netAllowance);
			// Only days up to valueDate.Day are checked. For each day, a Night shift looks at logs
			// from 17:00 on the date to 11:00 the next morning; other days use logs on the same
			// calendar date.
			for (var day = 1; day <= valueDate.Day; day++)
			{
				/// get the absent compensation base on/off the group ///
				decimal compensation = 0;
				/// get current date time and schedules ///
				var currentDate = Convert.ToDateTime(string.Format("{0}/{1:MMM/yyy}", day, valueDate));
				/// check if staff is a casual shift - ignore other deductions if causal ///
				if (!staffShifts.Any(x => x.Date.Date == currentDate.Date && x.ShiftId == (int)Shifts.Casual))
				{
					/// normal altenative shift staffs ///
					var schedules = group.AttendanceSchedules.Where(x => x.WeedDayId == (int)currentDate.DayOfWeek).ToList();
					/// normal staffs ///
					var currentLogs = staffShifts.Any(x => x.Date.Date == currentDate.Date) && staffShifts.First(x => x.Date.Date == currentDate.Date).Shift == Shifts.Night ?
						logs.Where(x => x.Time > currentDate.Date.AddHours(17) && x.Time < currentDate.Date.AddDays(1).AddHours(11)).ToList() :
						logs.Where(x => x.Time.Date == currentDate.Date).ToList();
					// Set when a worked Saturday or Sunday is beyond the group's quota; such a day
					// earns overtime for all its hours instead of a lateness charge.
					var isExtraDay = false;
					if (currentLogs.Any())
					{
						/// check if we're talking about a saturday/sunday ///
						if (currentDate.DayOfWeek == DayOfWeek.Saturday) instanceSat++;
						// The weekend counters advance before the quota check below. With
						// NoOfSaturdays 2, the second worked Saturday is still a normal day, and
						// the third becomes an extra day.
						if (currentDate.DayOfWeek == DayOfWeek.Sunday) instanceSunday++;
						/// first log and last log ///
						var firstLog = currentLogs.OrderBy(x => x.Time).First().Time;
						// The earliest and latest logs of the day bound the worked span; logs
						// between them are ignored.
						var lastLog = currentLogs.OrderBy(x => x.Time).Last().Time;

						/// set acctual times to current shift's boundaries ///
						foreach (var sch in schedules) sch.SetActualLogs(currentDate, firstLog, lastLog);

						/// select shift ///
						AttendanceSchedule currentSchedule;
						// An assigned shift must exist among the group's schedules for that
						// weekday, otherwise generation stops with a message naming the staff and
						// date. Without an assigned shift, the schedule with the smallest
						// TimeInDifference is used, read after SetActualLogs has been given the
						// day's logs.
						if (staffShifts.Any(x => x.Date.Date == currentDate.Date))
						{
							var staffShift = staffShifts.First(o => o.Date.Date == currentDate.Date);
							if (schedules.Any(x => x.Shift == staffShift.Shift)) currentSchedule = schedules.First(x => x.Shift == staffShift.Shift); /// shift exists in group
							else throw new InvalidOperationException(string.Format("{0} shift is not allowed for {1} group ", staffShift.Shift.GetName(), group.Description) +
								string.Format("but has been set for {0} on {1:dd-MMM-yyy}.\n\n", staffShift.PayrollStaff.FullName, currentDate) +
								string.Format("Please remove {0} for {1} ", staffShift.Shift.GetName(), staffShift.PayrollStaff.FullName) + 
								string.Format(" on {0:dd-MMM-yyy} to continue.", currentDate));
						}
						else currentSchedule = schedules.OrderBy(x => x.TimeInDifference).First();

						var expectedTimeIn = currentSchedule.ExpectedTimeIn;
						// On a Saturday after endDate minus 8 days, an expected start earlier than
						// Shared.SanitationSaturdayTimeIn moves to that time. In a 30-day month
						// this covers Saturdays from day 23 to day 30.
						if (applySanitaton)
						{
							if (currentDate.DayOfWeek == DayOfWeek.Saturday && currentDate > enddate.AddDays(-8))
							{
								if (currentSchedule.ExpectedTimeIn < Convert.ToDateTime(string.Format("{0:dd/MMM/yyy} {1}", currentDate, Shared.SanitationSaturdayTimeIn)))
									expectedTimeIn = Convert.ToDateTime(string.Format("{0:dd/MMM/yyy} {1}", expectedTimeIn, Shared.SanitationSaturdayTimeIn));
							}
						}
						var expectedTimeOut = currentSchedule.ExpectedTimeOut;
						// Worked from the possibly moved start: an expected span of 08:00 to 17:00
						// gives 540 minutes.
						var expectedMinutes = (int)expectedTimeOut.Subtract(expectedTimeIn).TotalMinutes;

						/// correct intimeout ///
						if (firstLog <= expectedTimeIn.AddMinutes(group.MinutesOfGrace)) firstLog = expectedTimeIn;
						// An arrival within MinutesOfGrace of the expected start counts as on
						// time, and a departure after the expected end is capped at it. As a
						// result, actualMinutes never exceeds expectedMinutes.
						if (lastLog >= expectedTimeOut) lastLog = expectedTimeOut;
						// With an expected span of 08:00–17:00 (540 minutes) and 10 minutes of
						// grace, logs at 08:25 and 16:00 give 455 actual minutes. The 85 missing
						// minutes round up to 2 hours, so compensation is 2 × extraCharge.
						var actualMinutes = (int)lastLog.Subtract(firstLog).TotalMinutes;

						/// calculate time difference ///
						if (expectedMinutes > actualMinutes) compensation = Math.Ceiling((decimal)(expectedMinutes - actualMinutes) / 60) * extraCharge;

						/// check if maximum Saturdays or Sundays have been reached ///
						if (currentDate.DayOfWeek == DayOfWeek.Saturday && instanceSat > group.NoOfSaturdays ||
							currentDate.DayOfWeek == DayOfWeek.Sunday && instanceSunday > group.NoOfSundays)
						{
							// Worked weekend days beyond the quota are not charged for lateness
							// and are flagged as extra days.
							compensation = 0;
							isExtraDay = true;
						}

						// A lateness item is added even when a Lateness exemption exists for the
						// date. It then has a zero debit, " exempted" in the remark and a
						// WageExemption link naming the exemption used.
						if (compensation > 0)
						{
							var exempId = 0;
							if (exemptions.Any(x => x.TypeId == (int)PayrollExemptionTypes.Lateness && x.Date.Date == currentDate.Date))
								exempId = exemptions.First(x => x.TypeId == (int)PayrollExemptionTypes.Lateness && x.Date.Date == currentDate.Date).Id;
							wageItems.Add(new WageItem()
							{
								Credit = 0,
								Debit = exempId > 0 ? 0 : compensation,
								ValueDate = valueDate,
								Remarks = string.Format("lateness of {0}hr - {1:MMM dd HH:mm} / {2:HH:mm}{3}", Math.Ceiling((expectedMinutes - actualMinutes) / 60.0), firstLog, lastLog, exempId > 0 ? " exempted" : ""),
								EnteredBy = user,
								EnteredOn = cdate,
								WageExemption = exempId <= 0 ? null : new WageExemption() { ExemptionId = exempId }
							});
						}
						else
						{
							// Overtime is only considered on days without a lateness charge, and
							// only when the config allows overtime.
							if (calculateOvertime)
							{
								if (isExtraDay)
								{
									// On an extra weekend day, every whole hour of the schedule's
									// ActualMinutes is paid, rounded down.
									var overtime = (decimal)Math.Floor(currentSchedule.ActualMinutes / 60) * extraCharge;
									if (overtime > 0) wageItems.Add(GetOvertimeWage(overtime, exemptions, valueDate, currentDate, user, cdate,
										string.Format("Overtime due to extra {0}", currentDate.DayOfWeek)));
								}
								else
								{
									decimal overtime = 0;
									// On a normal day, overtime needs the schedule's actual logs
									// to cover the whole expected span, and only whole hours
									// beyond expectedMinutes count. 600 actual minutes against 540
									// expected pay 1 hour; 590 pay nothing and add no item.
									if(currentSchedule.ActualTimeIn <= expectedTimeIn && currentSchedule.ActualTimeOut >= expectedTimeOut) /// fuly attended
									{
										var minutes = currentSchedule.ActualMinutes;
										overtime = Math.Floor((decimal)(minutes - expectedMinutes) / 60) * extraCharge;
										if(overtime > 0) wageItems.Add(GetOvertimeWage(overtime, exemptions, valueDate, currentDate, user, cdate,
											string.Format("Overtime of {0}hr - ", Math.Floor((decimal)(minutes - expectedMinutes) / 60)) +
											string.Format("{0:MMM dd HH:mm} / {1:HH:mm}", currentSchedule.ActualTimeIn, currentSchedule.ActualTimeOut)));
									}
								}
							}
						}
					}
					else
					{
					/// absence compensation ///
					/// hours * extra charges ///
						compensation = Math.Ceiling((decimal)schedules.OrderBy(x => x.ShiftId).First().Hours) * extraCharge;
						// The absence charge is the rounded-up Hours of the lowest-ShiftId
						// schedule times the hourly rate, multiplied by AbsenceDeductionDays when
						// that is above 1. For example, 8.5 hours, a rate of 10 and 2 days give 9
						// × 10 × 2 = 180. A weekday with no schedule makes First throw.
						if (absenceDeductionDays > 1) compensation = compensation * absenceDeductionDays;
						
						// A group allowing no Saturdays never charges an absent Saturday.
						// Otherwise an absence is charged only while worked plus charged Saturdays
						// stay below NoOfSaturdays. With a quota of 2 and one Saturday worked, the
						// first absent Saturday is charged and later ones are not. A negative
						// quota skips both branches, so the charge stays.
						if (currentDate.DayOfWeek == DayOfWeek.Saturday)
						{
							if (group.NoOfSaturdays == 0) compensation = 0;
							else if (group.NoOfSaturdays > 0)
							{
								if(noOfSats < group.NoOfSaturdays) noOfSats++;
								else compensation = 0;
							}
						}
						// Sundays follow the same quota rule, using noOfSundays and NoOfSundays.
						if (currentDate.DayOfWeek == DayOfWeek.Sunday)
						{
							if (group.NoOfSundays == 0) compensation = 0;
							else if (group.NoOfSundays > 0)
							{
								if (noOfSundays < group.NoOfSundays) noOfSundays++;
								else compensation = 0;
							}
						}
						// A free day turns a charge into a zero-debit item with " - free" in the
						// remark and a link to that free day. A free day tied to this exact date
						// wins. Otherwise the first general free day with Balance left is used,
						// and its Balance is lowered in memory so later absences in this run see
						// the reduced balance.
						if (compensation > 0)
						{
							var dayId = 0;
							var freeDayRemark = "";
							if (freeDays.Any(x => x.IsSpecific && x.Date.Date == currentDate.Date))
							{
								freeDayRemark = " - free";
								compensation = 0;
								dayId = freeDays.First(x => x.IsSpecific && x.Date.Date == currentDate.Date).Id;
							}
							else if (freeDays.Any(x => !x.IsSpecific && x.Balance > 0))
							{
								var freeDay = freeDays.First(x => !x.IsSpecific && x.Balance > 0);
								freeDayRemark = " - free";
								freeDay.Balance--;
								compensation = 0; /// no charges apply
								dayId = freeDay.Id;
							}

							var wageItem = new WageItem()
							{
								Credit = 0,
								Debit = compensation,
								ValueDate = valueDate,
								Remarks = string.Format("Absence from work on {0:MMM dd}{1}", currentDate, freeDayRemark),
								EnteredBy = user,
								EnteredOn = cdate
							};
							// Records which free day covered the absence; Save(Payroll) writes
							// this link to WageFreeDays.
							if(dayId > 0) wageItem.WageFreeDay = new WageFreeDay() { FreeDayId = dayId };
							wageItems.Add(wageItem);
						}
					}
				}
			}
			// Items come out in day order, since each day adds at most one item.
			return wageItems;
        }
		/// <summary>
		/// Builds one overtime credit item and throws for an amount of zero or below. An Overtime
		/// exemption on the date zeroes the credit, adds " exempted" to the remark and links the
		/// exemption.
		/// </summary>
		public WageItem GetOvertimeWage(decimal overtime, List<PayrollExemption> exemptions, DateTime valueDate, DateTime currentDate,
			string user, DateTime cdate, string remarks)
		{
			if (overtime <= 0) throw new InvalidOperationException("Overtime can't be zero");
			var exempId = 0;
			if (exemptions.Count(x => x.TypeId == (int)PayrollExemptionTypes.Overtime && x.Date.Date == currentDate.Date) > 0)
				exempId = exemptions.First(x => x.TypeId == (int)PayrollExemptionTypes.Overtime && x.Date.Date == currentDate.Date).Id;
			var item = new WageItem()
			{
				Credit = exempId > 0 ? 0 : overtime,
				Debit = 0,
				ValueDate = valueDate,
				Remarks = remarks + (exempId > 0 ? " exempted" : ""),
				EnteredBy = user,
				EnteredOn = cdate
			};
			if (exempId > 0) item.WageExemption = new WageExemption() { ExemptionId = exempId };
			return item;
		}
		/// <summary>
		/// Writes a generated payroll with raw SQL. The Payrolls row is inserted as Pending. When
		/// approveToo is set, the same command updates it to Approved, using EnteredBy and
		/// EnteredOn as approver and approval time. Each wage is then written by its own command.
		/// </summary>
		public void Save(Payroll payroll, bool approveToo = false)
		{
			var db = Shared.DataContext;
			var args = new List<object>();
			/// add payroll ///
			var sql = string.Format("INSERT INTO Payrolls (PayrollId, ValueDate, EnteredBy, EnteredOn, StatusId) VALUES ({0}, ", payroll.PayrollId) +
				AddParameter(args, Utils.SQLSerialize(payroll.ValueDate)) + ", " + AddParameter(args, payroll.EnteredBy ?? string.Empty) + ", " +
				AddParameter(args, Utils.SQLSerialize(payroll.EnteredOn)) + string.Format(", {0});\n", (int)PayrollStatus.Pending);
			if (approveToo)
			{
				sql += string.Format("UPDATE Payrolls SET StatusId = {0}, ApprovedBy = ", (int)PayrollStatus.Approved) +
					AddParameter(args, payroll.EnteredBy ?? string.Empty) + ", ApprovedOn = " + AddParameter(args, Utils.SQLSerialize(payroll.EnteredOn)) +
					string.Format(" WHERE (PayrollId = {0});\n", payroll.PayrollId);
			}
			// Dates are serialised with Utils.SQLSerialize and passed as parameters along with the
			// user name.
			db.ExecuteCommand(sql, args.ToArray());
			/// add wages ///
			foreach (var wage in payroll.Wages)
			{
				var wageArgs = new List<object>();
				// @wageid holds the new wage's identity for all of its items within this batch.
				var wageSql = "DECLARE @wageid int;\n";
				wageSql += string.Format("INSERT INTO Wages (StaffId, PayrollId) VALUES ({0}, {1});\n", wage.StaffId, payroll.PayrollId);
				// IDENT_CURRENT reads the latest identity of the Wages table right after the
				// insert.
				wageSql += "SET @wageid = IDENT_CURRENT('Wages');\n";
				/// add wage items ///
				wageSql += string.Join("", wage.WageItems.Select(x =>
				{
					// Each item's link inserts come straight after the item's own INSERT because
					// they read IDENT_CURRENT('WageItems') for its id; moving them would attach
					// them to another item. An item can carry any of the five link kinds.
					return "INSERT INTO WageItems (Credit, Debit, Remarks, WageId, ValueDate, EnteredBy, EnteredOn) VALUES (" +
						AddParameter(wageArgs, x.Credit) + ", " + AddParameter(wageArgs, x.Debit) + ", " + AddParameter(wageArgs, x.Remarks ?? string.Empty) + ", @wageid, " +
						AddParameter(wageArgs, Utils.SQLSerialize(x.ValueDate)) + ", " + AddParameter(wageArgs, x.EnteredBy ?? string.Empty) + ", " +
						AddParameter(wageArgs, Utils.SQLSerialize(x.EnteredOn)) + ");\n" + string.Concat(
						x.WagePremium == null ? string.Empty : string.Format("INSERT INTO WagePremiums (ItemId, PremiumId) VALUES (IDENT_CURRENT('WageItems'), {0});\n", x.WagePremium.PremiumId),
						x.WageAdjustment == null ? string.Empty : string.Format("INSERT INTO WageAdjustments (ItemId, AdjustmentId) VALUES (IDENT_CURRENT('WageItems'), {0});\n", x.WageAdjustment.AdjustmentId),
						x.WageFreeDay == null ? string.Empty : string.Format("INSERT INTO WageFreeDays (WageItemId, FreeDayId) VALUES (IDENT_CURRENT('WageItems'), {0});\n", x.WageFreeDay.FreeDayId),
						x.LoanPayment == null ? string.Empty : string.Format("INSERT INTO LoanPayments (ItemId, LoanId) VALUES (IDENT_CURRENT('WageItems'), {0});\n", x.LoanPayment.LoanId),
						x.WageExemption == null ? string.Empty : string.Format("INSERT INTO WageExemptions (WageItemId, ExemptionId) VALUES (IDENT_CURRENT('WageItems'), {0});\n", x.WageExemption.ExemptionId));
				}).ToArray());
				// wageArgs starts empty for each wage, so placeholder numbers restart at {0} in
				// every command.
				db.ExecuteCommand(wageSql, wageArgs.ToArray());
			}
			
		}
		/// <summary>
		/// Disposes the context it opened after saving. The status becomes Approved whatever it was
		/// before.
		/// </summary>
		public void ApprovePayroll(int id, string username)
		{
			using (var db = Shared.DataContext)
			{
				var data = db.Payrolls.First(x => x.PayrollId == id);
				data.StatusId = (int)PayrollStatus.Approved;
				data.ApprovedBy = username;
				data.ApprovedOn = Shared.Now;
				db.SubmitChanges();
			}
		}
		/// <summary>
		/// Pays a payroll: marks it Paid and attaches a Payroll journal, saved together with any
		/// loan journals by one SubmitChanges. A payroll that is not Approved is refused.
		/// </summary>
		public void UpdatePayrollPayment(PayrollPaymentModel model, int storeId, User user, PointOfSale pos)
		{
			var db = Shared.DataContext;
			var payroll = db.Payrolls.First(x => x.PayrollId == model.Id);
			if (payroll.Status != PayrollStatus.Approved) throw new InvalidOperationException("The select payroll is either still pending or already paid");
			/// update payroll status ///
			var now = Shared.Now;
			payroll.StatusId = (int)PayrollStatus.Paid;
			payroll.Journal = new Journal()
			{
				StaffId = user.UserId,
				ReceiptNo = payroll.PayrollId.ToString(),
				EnteredBy = user.Username,
				EnteredOn = now,
				Date = now,
				TransactorId = (int)TransactorIds.NoTransactor,
				PointOfSaleId = pos.PointOfSaleId,
				OutletId = storeId,
				Remarks = payroll.Description,
				TypeId = (int)JournalTypes.Payroll,
			};
			/// get paid loans ///
			var paidLoans = payroll.Wages.SelectMany(x => x.WageItems).Where(x => x.LoanPayment != null).ToList();
			/// credit cash for total payroll ///
			payroll.Journal.Ledgers.Add(new Ledger { AccountId = (int)AccountIds.Payroll, Credit = 0, Debit = payroll.NetPayWithLoan });
			/// debit cash for bank disbursement ///
			foreach (var item in model.Items) {
				// Each cash account is credited with the sum of NetPayWithLoan over wages whose
				// staff bank equals the item's PayrollBankId. The journal balances against the
				// single NetPayWithLoan debit only when model.Items names each bank in use exactly
				// once.
				var amount = payroll.Wages.Where(x => x.PayrollStaff.BankId == item.PayrollBankId).Sum(x => x.NetPayWithLoan);
				payroll.Journal.Ledgers.Add(new Ledger { AccountId = item.CashAccountId, Credit = amount, Debit = 0 });
			}
			/// debit all paid loans ///
			if (paidLoans.Any()) foreach (var wageItem in paidLoans) {
				// One StaffLoan journal per loan instalment item, with the staff as transactor. It
				// holds a LoanRecievable debit and a NegativePayroll credit, both equal to the
				// item's Debit.
				var loanJournal = new Journal()
				{
					StaffId = user.UserId,
					ReceiptNo = payroll.PayrollId.ToString(),
					EnteredBy = user.Username,
					EnteredOn = now,
					Date = now,
					TransactorId = wageItem.Wage.StaffId,
					PointOfSaleId = pos.PointOfSaleId,
					OutletId = storeId,
					Remarks = string.Format("Pay back on loan from payroll for {0:MMMM yyy}", payroll.ValueDate),
					TypeId = (int)JournalTypes.StaffLoan,
				};
				loanJournal.Ledgers.Add(new Ledger { AccountId = (int)AccountIds.LoanRecievable, Credit = 0, Debit = wageItem.Debit });
				loanJournal.Ledgers.Add(new Ledger { AccountId = (int)AccountIds.NegativePayroll, Credit = wageItem.Debit, Debit = 0 });
				db.Journals.InsertOnSubmit(loanJournal);
			}
			db.SubmitChanges();
		}
		/// <summary>
		/// Keeps the item but sets Credit and Debit to zero and appends " - IGNORED" to its remark.
		/// A missing id throws KeyNotFoundException.
		/// </summary>
		public void IgnoreWageItem(int id)
		{
			using (var db = Shared.DataContext) {
				var query = db.WageItems.Where(x => x.ItemId == id);
				if (!query.Any()) throw new KeyNotFoundException("The wage item does not exists");
				query.First().Credit = 0;
				query.First().Debit = 0;
				query.First().Remarks += " - IGNORED";
				db.SubmitChanges();
			}
		}
		/// <summary>
		/// All items belonging to one wage.
		/// </summary>
		public List<WageItem> GetWageItems(int wageId) {
			return Shared.DataContext.WageItems.Where(x => x.WageId == wageId).ToList();
		}
		#endregion
	}
}
