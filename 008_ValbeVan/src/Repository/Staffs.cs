/*
 * Reads and writes staff-related records (staff, users and user groups, payroll profiles,
 * guarantors, qualifications, designations, log categories, drive jobs and infractions) through
 * Shared.DataContext, partly with LINQ and partly with raw SQL. Many writes follow one order:
 * apply changes, SubmitChanges, SetUniversalIds, then re-read the stored row and pass it to
 * Shared.SyncGenerator with Post, Update or Delete. Deletes instead pass the caller's model,
 * because the row is already gone. Infractions move from Pending, once notified, to Resolved
 * through ApplyInfraction, which posts a payroll debit or a score debit. ResolveInfraction then
 * moves them to Completed and posts a reversing entry when a charge was made. Reference data
 * cannot be deleted while other rows use it, and staff are never deleted, only toggled active or
 * disengaged.
 */
namespace ValbeVan.Repository
{
    using ValbeVan.Common.Enums;
    using ValbeVan.Common;
    using ValbeVan.Data;
    using ValbeVan.Entities;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Collections.Generic;
    using StaffView = ValbeVan.Entities.StaffView;
    using PayrollAdjustment = ValbeVan.Entities.PayrollAdjustment;

    /// <summary>
    /// Holds no fields. Every method reaches data through Shared, so an instance carries no state
    /// between calls.
    /// </summary>
    public class Staffs
    {
        /// <summary>
        /// Returns staff ordered by the linked transactor's first name, leaving out the staff whose
        /// id is 3 in both branches. An outletId of zero or below means no outlet filter: 0 returns
        /// staff of all outlets, while 2 returns only those with OutletId 2.
        /// </summary>
        public List<Staff> GetStaffs(int outletId)
        {
            if (outletId <= 0)
            {
                return (from x in Shared.DataContext.Staffs where x.StaffId != 3 select x).OrderBy<Staff, string>(x => x.Transactor.FirstName).ToList<Staff>();
            }
            return (from x in Shared.DataContext.Staffs
                where (x.StaffId != 3) && (x.OutletId == outletId)
                select x).OrderBy<Staff, string>(x => x.Transactor.FirstName).ToList<Staff>();
        }

        /// <summary>
        /// Same filtering as GetStaffs, applied to the view and ordered by FullName.
        /// </summary>
        public List<StaffView> GetStaffViews(int outletId)
        {
            if (outletId <= 0)
            {
                return (from x in Shared.DataContext.StaffViews where x.StaffId != 3 select x).OrderBy<StaffView, string>(x => x.FullName).ToList<StaffView>();
            }
            return (from x in Shared.DataContext.StaffViews
                where (x.StaffId != 3) && (x.OutletId == outletId)
                select x).OrderBy<StaffView, string>(x => x.FullName).ToList<StaffView>();
        }

        /// <summary>
        /// Selects staff views by designation alone. A designationId of zero or below returns every
        /// staff view, unordered, and unlike GetStaffViews it does not leave out id 3.
        /// </summary>
        public List<StaffView> GetDrivers(int designationId)
        {
            if (designationId <= 0)
            {
                return Shared.DataContext.StaffViews.ToList<StaffView>();
            }
            return (from x in Shared.DataContext.StaffViews
                where x.DesignationId == designationId
                select x).ToList<StaffView>();
        }

        /// <summary>
        /// The lookups by id in this class use First, so an id with no matching row raises
        /// InvalidOperationException instead of returning null.
        /// </summary>
        public Staff GetStaff(int staffId)
        {
            return Shared.DataContext.Staffs.First<Staff>(x => x.StaffId == staffId);
        }

        public StaffView GetStaffView(int staffId)
        {
            return Shared.DataContext.StaffViews.First<StaffView>(x => x.StaffId == staffId);
        }

        public DriveJob GetDriveJob(int id)
        {
            return Shared.DataContext.DriveJobs.First<DriveJob>(x => x.Id == id);
        }

        public List<Qualification> GetQualifications()
        {
            return Shared.DataContext.Qualifications.ToList<Qualification>();
        }

        /// <summary>
        /// The cutoff is one year before the local clock. A row counts as recent when either its
        /// infraction Date or its EnteredOn is later, so an old infraction entered recently is
        /// still listed. Newest entries come first.
        /// </summary>
        public List<InfractionView> GetRecentInfractions()
        {
            var date = DateTime.Now.AddYears(-1);
            var sql = $"SELECT * FROM vw_Infractions WHERE (Date > '{Utils.SQLSerialize(date)}' OR EnteredOn > '{Utils.SQLSerialize(date)}') ORDER BY EnteredOn DESC";
            return Shared.GetGenericRepository().GetList<InfractionView>(sql);
        }

        public User GetUser(int userId)
        {
            return Shared.DataContext.Users.First<User>(x => x.UserId == userId);
        }

        /// <summary>
        /// Closes a drive job once. The end must not precede the start, and a job whose EndDate is
        /// already set is refused. ActualTime is end minus start: a start of 08:00 and an end of
        /// 11:30 give 3:30.
        /// </summary>
        public void CompleteDriveJob(int id, DateTime endDate, string username)
        {
            using (var db = Shared.DataContext)
            {
                var model = db.DriveJobs.First<DriveJob>(x => x.Id == id);
                // Checked before the finalized check, so a bad end date is reported even for a job
                // that is already closed.
                if (model.StartDate > endDate)
                {
                    throw new InvalidOperationException("Please enter a valid end date");
                }
                if (model.EndDate != null)
                {
                    throw new InvalidOperationException("The drive job is already finalized");
                }
                model.EndDate = new DateTime?(endDate);
                DateTime? jobEndDate = model.EndDate;
                var startDate = model.StartDate;
                // EndDate was just set, so the null branch is not taken here and the span comes
                // from the stored end and start.
                model.ActualTime = jobEndDate != null ? new TimeSpan?(jobEndDate.GetValueOrDefault() - startDate) : null;
                model.UpdatedOn = new DateTime?(Shared.Now);
                model.UpdatedBy = username;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Inserts a new infraction only. After the submit assigns the id and SetUniversalIds runs,
        /// the row is re-read through vw_Infractions, so the sync receives the view shape.
        /// </summary>
        public void Save(Infraction model)
        {
            using (var db = Shared.DataContext)
            {
                db.Infractions.InsertOnSubmit(model);
                db.SubmitChanges();
                db.SetUniversalIds();

                Shared.SyncGenerator.Generate(this.GetInfractionView(model.Id), SyncFunctions.Post);
            }
        }

        /// <summary>
        /// Reads one row of vw_Infractions by id. The infraction writers use it so that the sync
        /// payload is the view, not the table entity.
        /// </summary>
        private InfractionView GetInfractionView(int id)
        {
            return Shared.GetGenericRepository().Get<InfractionView>($"SELECT * FROM vw_Infractions WHERE Id = {id}");
        }

        /// <summary>
        /// Users in the group are detached by nulling their GroupId in the same command batch,
        /// before the group row is deleted, so no user is left pointing to a removed group. The
        /// sync receives the passed model because the row no longer exists.
        /// </summary>
        public void Delete(UserGroup model)
        {
            using (var db = Shared.DataContext)
            {
                var command = $"UPDATE Users SET GroupId = NULL WHERE GroupId = {model.Id};\n " + $"DELETE FROM UserGroups WHERE Id = {model.Id};";
                db.ExecuteCommand(command);

                Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
            }
        }

        public List<StaffLogCategory> GetLogCategories()
        {
            return Shared.DataContext.StaffLogCategories.ToList<StaffLogCategory>();
        }

        /// <summary>
        /// A fixed list that is not read from the database. Sorting by Description puts the Cash
        /// entry (Id 0) before the Points entry (Id 1).
        /// </summary>
        public List<ListItem> GetInfractionTypes()
        {
            return (from x in new List<ListItem>
            { 
                new ListItem
                {
                    Id = 0,
                    Description = "Cash - Cash Shortage / Discrepancy"
                },
                new ListItem
                {
                    Id = 1,
                    Description = "Points - Other Infractions"
                }
            }
                orderby x.Description
                select x).ToList<ListItem>();
        }

        public List<Designation> GetDesignations()
        {
            return Shared.DataContext.Designations.ToList<Designation>();
        }

        public List<Guarantor> GetGuarantors(int staffId)
        {
            return (from x in Shared.DataContext.Guarantors where x.StaffId == staffId select x).ToList<Guarantor>();
        }

        public List<UserGroup> GetUserGroups()
        {
            return Shared.DataContext.UserGroups.OrderBy<UserGroup, string>(x => x.Description).ToList<UserGroup>();
        }

        /// <summary>
        /// The {0} placeholder is passed to ExecuteQuery as a parameter value. First throws when no
        /// drive job has that id.
        /// </summary>
        public DriveJobView GetDriveJobView(int id)
        {
            return Shared.DataContext.ExecuteQuery<DriveJobView>("SELECT * FROM vw_DriveJobs WHERE Id = {0}", id).First();
        }

        /// <summary>
        /// In SQL Server, GETDATE() minus an integer subtracts that many days. The default of 30
        /// therefore keeps jobs started in the last 30 days by the database clock, newest first.
        /// </summary>
        public List<DriveJobView> GetRecentDriveJobs(int days = 30)
        {
            var sql = $"SELECT * FROM vw_DriveJobs WHERE (StartDate > GETDATE() - {days}) ORDER BY StartDate DESC";
            return Shared.DataContext.ExecuteQuery<DriveJobView>(sql).ToList<DriveJobView>();
        }

        public List<DriveJobView> GetDriveJobViews()
        {
            return Shared.DataContext.DriveJobViews.ToList<DriveJobView>();
        }

        /// <summary>
        /// Inactive users are not filtered out, but disengaged users and user id 3 are excluded. An
        /// outletId of zero or below skips the outlet filter.
        /// </summary>
        public List<UserView> GetUserViews(int outletId)
        {
            if (outletId <= 0)
            {
                return (from x in Shared.DataContext.UserViews
                    where (x.UserId != 3) && !x.Disengaged
                    select x).ToList<UserView>();
            }
            return (from x in Shared.DataContext.UserViews
                where (x.UserId != 3) && !x.Disengaged && (x.OutletId == outletId)
                select x).ToList<UserView>();
        }

        /// <summary>
        /// Uses the same one-year window as GetRecentInfractions, evaluated in the LINQ query: a
        /// log counts when either its Date or its EnteredOn falls within the last year.
        /// </summary>
        public List<StaffLogView> GetRecentStaffLogs()
        {
            return (from x in Shared.DataContext.StaffLogViews
                where (x.Date > DateTime.Now.AddYears(-1)) || (x.EnteredOn > DateTime.Now.AddYears(-1))
                orderby x.EnteredOn descending
                select x).ToList<StaffLogView>();
        }

        /// <summary>
        /// Sets Notified, which ApplyInfraction requires before it will charge. A missing id raises
        /// InvalidOperationException with a message. This method syncs without calling
        /// SetUniversalIds first.
        /// </summary>
        public void UpdateInfractionNotified(InfractionView model)
        {
            var db = Shared.DataContext;
            (db.Infractions.FirstOrDefault(x => x.Id == model.Id) ?? throw new InvalidOperationException("This infraction was not found")).Notified = true;
            db.SubmitChanges();

            Shared.SyncGenerator.Generate(this.GetInfractionView(model.Id), SyncFunctions.Update);
        }

        /// <summary>
        /// Charges a pending infraction. The checks run in order (status, notification, payroll
        /// profile), and the first one that fails throws before anything is written. A payroll
        /// profile is required for both cash and points types. Type, Value, StaffId and Description
        /// come from the passed view, not from the stored row.
        /// </summary>
        public void ApplyInfraction(InfractionView model, User user)
        {
            var db = Shared.DataContext;
            var now = Shared.Now;

            var infraction = db.Infractions.First(x => x.Id == model.Id);
            if (infraction.Status != InfractionStatus.Pending)
            {
                throw new InvalidOperationException("You can only charge a pending infraction");
            }

            if (!infraction.Notified)
            {
                throw new InvalidOperationException($"{model.Staff} has not been notified of this infraction, therefore cannot be charged");
            }

            if (infraction.Staff.PayrollStaff == null)
            {
                throw new InvalidOperationException($"Please create payroll profile for {model.Staff} to continue");
            }

            int? transactionId = null;
            // Cash debits Value from payroll. A Value of 500 inserts an adjustment with Debit 500
            // and Credit 0.
            if (model.Type == InfractionType.Cash)
            {
                var adjustment = new PayrollAdjustment
                {
                    StaffId = model.StaffId,
                    Credit = 0,
                    Debit = model.Value,
                    Date = now,
                    EnteredBy = user.Username,
                    EnteredOn = now,
                    Remarks = model.Description
                };

                db.PayrollAdjustments.InsertOnSubmit(adjustment);
                // Submitted on its own so that the new adjustment's key is filled in before it is
                // stored on the infraction as ReviewedId.
                db.SubmitChanges();

                transactionId = adjustment.AdjustmentId;
            }
            else if (model.Type == InfractionType.Points)
            {
                // Points are recorded as an approved score whose DebitCount equals Value, with no
                // monetary value. For example, 3 points gives DebitCount 3 and DebitValue 0. Ref
                // takes a code from Shared.GenerateCode.
                var score = new StaffScore
                {
                    StaffId = model.StaffId,
                    Approved = true,
                    ApprovedBy = user.Username,
                    ApprovedOn = now,
                    CreditCount = 0,
                    CreditValue = 0,
                    DebitCount = model.Value,
                    DebitValue = 0,
                    Date = now,
                    Description = model.Description,
                    EnteredBy = user.Username,
                    Ref = Shared.GenerateCode()
                };

                db.StaffScores.InsertOnSubmit(score);
                db.SubmitChanges();

                transactionId = score.Id;
            }

            // ReviewedId stays null for any other type. ResolveInfraction later reads ReviewedId
            // to decide whether a reversal is needed.
            infraction.ReviewedId = transactionId;
            infraction.Status = InfractionStatus.Resolved;
            infraction.ReviewedBy = user.Username;
            infraction.ReviewedOn = now;

            db.SubmitChanges();
            db.SetUniversalIds();

            Shared.SyncGenerator.Generate(this.GetInfractionView(model.Id), SyncFunctions.Update);
        }

        /// <summary>
        /// Closes an infraction as Completed. Only an infraction that is already Completed is
        /// refused, so a Pending one can be closed without ever being charged.
        /// </summary>
        public void ResolveInfraction(InfractionView model, string remarks, User user)
        {
            var db = Shared.DataContext;
            var now = Shared.Now;

            var infraction = db.Infractions.First(x => x.Id == model.Id);
            if (infraction.Status == InfractionStatus.Completed)
            {
                throw new InvalidOperationException("The selected infraction is already resolved");
            }

            int? transactionId = null;
            // A reversal is posted only when ApplyInfraction stored a transaction id. A null or
            // zero ReviewedId means nothing was charged, and ResolveId stays null.
            if ((infraction.ReviewedId ?? 0) > 0)
            {
                if (model.Type == InfractionType.Cash)
                {
                    // Mirrors the charge with a credit. A cash infraction charged at 500 gets
                    // Credit 500 and Debit 0, with the description suffixed " - Reversed".
                    var cash = new PayrollAdjustment
                    {
                        StaffId = model.StaffId,
                        Credit = model.Value,
                        Debit = 0,
                        Date = now,
                        EnteredBy = user.Username,
                        EnteredOn = now,
                        Remarks = model.Description + " - Reversed"
                    };

                    db.PayrollAdjustments.InsertOnSubmit(cash);
                    db.SubmitChanges();

                    transactionId = cash.AdjustmentId;
                }
                else if (model.Type == InfractionType.Points)
                {
                    // Points are given back as a CreditCount equal to Value, cancelling the
                    // DebitCount written when the infraction was applied.
                    var points = new StaffScore
                    {
                        StaffId = model.StaffId,
                        Approved = true,
                        ApprovedBy = user.Username,
                        ApprovedOn = now,
                        CreditCount = model.Value,
                        CreditValue = 0,
                        DebitCount = 0,
                        DebitValue = 0,
                        Date = now,
                        Description = model.Description + " - Reversed",
                        EnteredBy = user.Username,
                        Ref = Shared.GenerateCode()
                    };

                    db.StaffScores.InsertOnSubmit(points);
                    db.SubmitChanges();

                    transactionId = points.Id;
                }
            }

            infraction.ResolveId = transactionId;
            infraction.Status = InfractionStatus.Completed;
            infraction.Remarks = remarks;
            infraction.ResolvedBy = user.Username;
            infraction.ResolvedOn = now;

            db.SubmitChanges();
            db.SetUniversalIds();

            Shared.SyncGenerator.Generate(this.GetInfractionView(model.Id), SyncFunctions.Update);
        }

        /// <summary>
        /// Chooses insert or update by whether a row with model.StaffId exists, not by whether the
        /// id is positive. On update, only the listed Transactor and staff fields are copied onto
        /// the tracked row, and other fields of the model are ignored.
        /// </summary>
        public void Save(Staff model)
        {
            using (var db = Shared.DataContext)
            {
                SyncFunctions syncFunction = SyncFunctions.Post;
                if (db.Staffs.Count<Staff>(x => x.StaffId == model.StaffId) > 0)
                {
                    syncFunction = SyncFunctions.Update;
                    var staff = db.Staffs.First<Staff>(x => x.StaffId == model.StaffId);
                    staff.Transactor.FirstName = model.Transactor.FirstName;
                    staff.Transactor.LastName = model.Transactor.LastName;
                    staff.Transactor.Address = model.Transactor.Address;
                    staff.Transactor.UpdatedBy = model.Transactor.UpdatedBy;
                    staff.Transactor.UpdatedOn = model.Transactor.UpdatedOn;
                    staff.Transactor.MobileNo = model.Transactor.MobileNo;
                    staff.Transactor.EmailAddress = model.Transactor.EmailAddress;
                    staff.AttendanceId = model.AttendanceId;

                    staff.ResumedOn = model.ResumedOn;
                    staff.DateOfBirth = model.DateOfBirth;
                    staff.QualificationId = model.QualificationId;
                    staff.DesignationId = model.DesignationId;
                    staff.OutletId = model.OutletId;
                    staff.Active = model.Active;

                    // A payroll profile is created or updated only when the model carries one. A
                    // null PayrollStaff leaves any stored profile untouched.
                    if (model.PayrollStaff != null)
                    {
                        if (staff.PayrollStaff == null)
                        {
                            staff.PayrollStaff = new PayrollStaff
                            {
                                AccountNo = model.PayrollStaff.AccountNo,
                                BankId = model.PayrollStaff.BankId
                            };
                        }
                        else
                        {
                            staff.PayrollStaff.AccountNo = model.PayrollStaff.AccountNo;
                            staff.PayrollStaff.BankId = model.PayrollStaff.BankId;
                        }
                    }

                    // Keeps the linked account's description in step with the staff name: FullName
                    // followed by "'s Account".
                    if (staff.StaffAccount != null)
                    {
                        staff.StaffAccount.Account.Description = staff.FullName + "'s Account";
                    }
                }
                else
                    db.Staffs.InsertOnSubmit(model);
                db.SubmitChanges();

                // For an inserted staff, the StaffId is assigned only by the first submit, so an
                // empty AttendanceId is filled from it afterwards and submitted again. For
                // example, a new id of 57 gives "57".
                if (string.IsNullOrEmpty(model.AttendanceId))
                {
                    model.AttendanceId = model.StaffId.ToString();
                    db.SubmitChanges();
                }

                db.SetUniversalIds();

                // Re-read from the context so that the sync receives the stored staff with its
                // ids, rather than the caller's model.
                var dbStaff = db.Staffs.First<Staff>(x => x.StaffId == model.StaffId);
                Shared.SyncGenerator.Generate(dbStaff, syncFunction);
            }
        }

        /// <summary>
        /// Inserts only. No sync is generated for drive jobs here.
        /// </summary>
        public void Save(DriveJob model)
        {
            using (var db = Shared.DataContext)
            {
                db.DriveJobs.InsertOnSubmit(model);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Unlike Save(Staff), insert versus update is chosen by Id &gt; 0, so an Id of zero or
        /// below always inserts. On update, only Description and RoleString are copied.
        /// </summary>
        public void Save(UserGroup model)
        {
            using (var db = Shared.DataContext)
            {
                var syncFunction = SyncFunctions.Post;
                if (model.Id > 0)
                {
                    syncFunction = SyncFunctions.Update;
                    var group = db.UserGroups.First<UserGroup>(x => x.Id == model.Id);
                    group.Description = model.Description;
                    group.RoleString = model.RoleString;
                }
                else
                    db.UserGroups.InsertOnSubmit(model);
                db.SubmitChanges();

                db.SetUniversalIds();

                // After an insert, model.Id holds the key assigned by the submit, so the same
                // lookup serves both paths.
                var dbGroup = db.UserGroups.First<UserGroup>(x => x.Id == model.Id);
                Shared.SyncGenerator.Generate(dbGroup, syncFunction);
            }
        }

        /// <summary>
        /// An upsert keyed by StaffId, giving at most one profile per staff through this method.
        /// Only BankId and AccountNo are updated, and no sync is generated.
        /// </summary>
        public void Save(PayrollStaff model)
        {
            using (var db = Shared.DataContext)
            {
                if (db.PayrollStaffs.Count<PayrollStaff>(x => x.StaffId == model.StaffId) > 0)
                {
                    var payrollStaff = db.PayrollStaffs.First<PayrollStaff>(x => x.StaffId == model.StaffId);
                    payrollStaff.BankId = model.BankId;
                    payrollStaff.AccountNo = model.AccountNo;
                }
                else
                    db.PayrollStaffs.InsertOnSubmit(model);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// UpdatedOn is stamped with Shared.Now on both paths, ignoring the model's value.
        /// UpdatedBy is copied only on update; on insert it keeps whatever the model carries.
        /// </summary>
        public void Save(Guarantor model)
        {
            using (var db = Shared.DataContext)
            {
                if (model.GuarantorId > 0)
                {
                    var guarantor = db.Guarantors.First<Guarantor>(x => x.GuarantorId == model.GuarantorId);
                    guarantor.EmailAddress = model.EmailAddress;
                    guarantor.MobileNo = model.MobileNo;
                    guarantor.FirstName = model.FirstName;
                    guarantor.LastName = model.LastName;
                    guarantor.Relationship = model.Relationship;
                    guarantor.UpdatedBy = model.UpdatedBy;
                    guarantor.UpdatedOn = Shared.Now;
                }
                else
                {
                    model.UpdatedOn = Shared.Now;
                    db.Guarantors.InsertOnSubmit(model);
                }
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Inserts when QualificationId is zero or below; otherwise only Description is copied onto
        /// the stored row. No sync.
        /// </summary>
        public void Save(Qualification model)
        {
            using (var db = Shared.DataContext)
            {
                if (model.QualificationId > 0)
                {
                    var qualification = db.Qualifications.First<Qualification>(x => x.QualificationId == model.QualificationId);
                    qualification.Description = model.Description;
                }
                else
                    db.Qualifications.InsertOnSubmit(model);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Same pattern as Save(Qualification), keyed by CategoryId, with no sync.
        /// </summary>
        public void Save(StaffLogCategory model)
        {
            using (var db = Shared.DataContext)
            {
                if (model.CategoryId > 0)
                {
                    var category = db.StaffLogCategories.First<StaffLogCategory>(x => x.CategoryId == model.CategoryId);
                    category.Description = model.Description;
                }
                else
                    db.StaffLogCategories.InsertOnSubmit(model);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Same pattern as Save(UserGroup): Id &gt; 0 updates Description only, otherwise the model
        /// is inserted. The stored row is then re-read for the sync.
        /// </summary>
        public void Save(Designation model)
        {
            using (var db = Shared.DataContext)
            {
                var syncFunction = SyncFunctions.Post;
                if (model.DesignationId > 0)
                {
                    syncFunction = SyncFunctions.Update;
                    var designation = db.Designations.First<Designation>(x => x.DesignationId == model.DesignationId);
                    designation.Description = model.Description;
                }
                else
                    db.Designations.InsertOnSubmit(model);

                db.SubmitChanges();
                db.SetUniversalIds();

                var dbDesignation = db.Designations.First<Designation>(x => x.DesignationId == model.DesignationId);
                Shared.SyncGenerator.Generate(dbDesignation, syncFunction);
            }
        }

        /// <summary>
        /// An existing user, matched by UserId, gets only Password, RoleString and GroupId updated;
        /// the username and other fields are not changed here. A new user is rejected if the
        /// username already exists, with a null username compared as an empty string.
        /// </summary>
        public void Save(User model)
        {
            using (var db = Shared.DataContext)
            {
                var syncFunction = SyncFunctions.Post;
                if (db.Users.Count<User>(x => x.UserId == model.UserId) > 0)
                {
                    syncFunction = SyncFunctions.Update;
                    var user = db.Users.First<User>(x => x.UserId == model.UserId);
                    user.Password = model.Password;
                    user.RoleString = model.RoleString;
                    user.GroupId = model.GroupId;
                }
                else if ((from x in db.ExecuteQuery<int>("SELECT Count(*) FROM Users WHERE Username = {0}", model.Username ?? string.Empty)
                    select x).First<int>() > 0)
                    throw new InvalidOperationException("A user with the username - " + model.Username + " already exists!");
                else
                {
                    // EnteredOn is set only on insert.
                    model.EnteredOn = Shared.Now;
                    db.Users.InsertOnSubmit(model);
                }
                db.SubmitChanges();

                db.SetUniversalIds();

                // The sync receives the UserView row, not the User entity.
                var dbUser = db.UserViews.First<UserView>(x => x.UserId == model.UserId);
                Shared.SyncGenerator.Generate(dbUser, syncFunction);
            }

        }

        /// <summary>
        /// Insert only, with no sync.
        /// </summary>
        public void Save(StaffLog model)
        {
            using (var db = Shared.DataContext)
            {
                db.StaffLogs.InsertOnSubmit(model);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Always throws. Staff are retired through ChangeActiveStatus or Disengage instead.
        /// </summary>
        public void Delete(Staff model)
        {
            throw new InvalidOperationException("This Staff cannot be deleted from the system, please consider disabling account instead");
        }

        /// <summary>
        /// Refused while any Wage row references the staff. Otherwise the profile is removed with a
        /// raw SQL delete, and no sync is generated.
        /// </summary>
        public void Delete(PayrollStaff model)
        {
            using (var db = Shared.DataContext)
            {
                if (db.Wages.Count<Wage>(x => x.StaffId == model.StaffId) > 0)
                {
                    throw new InvalidOperationException("the select payroll Staff cannot be deleted");
                }
                db.ExecuteCommand("DELETE FROM PayrollStaff WHERE StaffId = " + model.StaffId.ToString());
            }
        }

        /// <summary>
        /// Refused while any staff holds this qualification. No sync.
        /// </summary>
        public void Delete(Qualification model)
        {
            using (var db = Shared.DataContext)
            {
                if (db.Staffs.Count<Staff>(x => x.QualificationId == model.QualificationId) > 0)
                {
                    throw new InvalidOperationException("the select Qualification cannot be deleted");
                }
                db.ExecuteCommand("DELETE FROM Qualifications WHERE QualificationId = " + model.QualificationId.ToString());
            }
        }

        /// <summary>
        /// Deletes with neither a usage check nor a sync.
        /// </summary>
        public void Delete(Guarantor model)
        {
            Shared.DataContext.ExecuteCommand("DELETE FROM Guarantors WHERE GuarantorId = " + model.GuarantorId.ToString());
        }

        /// <summary>
        /// Refused while any staff holds this designation. After the delete, the passed model is
        /// synced as Delete because the row is gone.
        /// </summary>
        public void Delete(Designation model)
        {
            using (var db = Shared.DataContext)
            {
                if (db.Staffs.Count<Staff>(x => x.DesignationId == model.DesignationId) > 0)
                {
                    throw new InvalidOperationException("the selected designation cannot be deleted");
                }
                db.ExecuteCommand("DELETE FROM Designations WHERE DesignationId = " + model.DesignationId.ToString());

                Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
            }
        }

        /// <summary>
        /// Refused while any StaffLog uses the category. The delete statement targets the
        /// StaffCategories table.
        /// </summary>
        public void Delete(StaffLogCategory model)
        {
            using (var db = Shared.DataContext)
            {
                if (db.StaffLogs.Count<StaffLog>(x => x.CategoryId == model.CategoryId) > 0)
                {
                    throw new InvalidOperationException("This selected category cannot be deleted as it is currently in use");
                }
                db.ExecuteCommand($"DELETE FROM StaffCategories WHERE CategoryId = {model.CategoryId}");
            }
        }

        /// <summary>
        /// XOR with 1 flips the stored bit inside SQL, so the toggle works from the database value
        /// rather than the model's. A 1 becomes 0, and calling twice restores it.
        /// </summary>
        public void ChangeActiveStatus(StaffView model)
        {
            using (var db = Shared.DataContext)
            {
                db.ExecuteCommand($"UPDATE Staffs SET Active = Active ^ 1 WHERE StaffId = {model.StaffId}");

                db.SetUniversalIds();

                var dbStaff = db.Staffs.First<Staff>(x => x.StaffId == model.StaffId);
                Shared.SyncGenerator.Generate(dbStaff, SyncFunctions.Update);
            }
        }

        /// <summary>
        /// ExecuteCommand turns {0} and {1} into parameters, and null remarks are stored as an
        /// empty string. Disengaged is set independently of Active.
        /// </summary>
        public void Disengage(int staffId, string remarks)
        {
            using (var db = Shared.DataContext)
            {
                db.ExecuteCommand("UPDATE Staffs SET Disengaged = 1, DisengagementRemarks = {0} WHERE (StaffId = {1});", remarks ?? string.Empty, staffId);

                db.SetUniversalIds();

                var dbStaff = db.Staffs.First<Staff>(x => x.StaffId == staffId);
                Shared.SyncGenerator.Generate(dbStaff, SyncFunctions.Update);
            }
        }

        /// <summary>
        /// Clears the Disengaged flag and replaces the remarks with a note that carries the
        /// database server's current date, formatted dd/MM/yyyy.
        /// </summary>
        public void Reengage(int staffId)
        {
            using (var db = Shared.DataContext)
            {
                db.ExecuteCommand($"UPDATE Staffs SET Disengaged = 0, DisengagementRemarks = 'Staff was re-engaged on ' + FORMAT(GETDATE(), 'dd/MM/yyyy', 'en-US') WHERE StaffId = {staffId}");

                db.SetUniversalIds();

                var dbStaff = db.Staffs.First<Staff>(x => x.StaffId == staffId);
                Shared.SyncGenerator.Generate(dbStaff, SyncFunctions.Update);
            }
        }

        /// <summary>
        /// Same XOR toggle as the staff version, applied to Users. The sync receives the refreshed
        /// UserView.
        /// </summary>
        public void ChangeActiveStatus(UserView model)
        {
            using (var db = Shared.DataContext)
            {
                db.ExecuteCommand($"UPDATE Users SET Active = Active ^ 1 WHERE UserId = {model.UserId}");

                db.SetUniversalIds();

                var dbUser = db.UserViews.First<UserView>(x => x.UserId == model.UserId);
                Shared.SyncGenerator.Generate(dbUser, SyncFunctions.Update);
            }
        }

        /// <summary>
        /// The stored password is wrapped in a PasswordModel with HashService to check oldPassword.
        /// Only when that check passes is the new password encrypted with the current time and
        /// saved. A missing user or a wrong password throws before anything is written.
        /// </summary>
        public void ChangePassword(int userId, string oldPassword, string newPassword)
        {
            var db = Shared.DataContext;
            IHashService service = new HashService();
            var user = db.Users.FirstOrDefault(x => x.UserId == userId);
            if (user == null)
            {
                throw new InvalidOperationException("User not found");
            }

            var model = new PasswordModel(user.Password, 0, Shared.Now, service);
            if (!model.IsValid(oldPassword))
            {
                throw new InvalidOperationException("The password entered is incorrect");
            }

            user.Password = PasswordModel.Encrypt(newPassword, Shared.Now, service);
            db.SubmitChanges();
            db.SetUniversalIds();
            
            var updatedUser = db.UserViews.First(x => x.UserId == userId);
            Shared.SyncGenerator.Generate(updatedUser, SyncFunctions.Update);
        }

        /// <summary>
        /// Throws KeyNotFoundException, not the InvalidOperationException used elsewhere, when no
        /// staff matches. The image string is stored as given, with no sync.
        /// </summary>
        public void UpdateStaffImage(int staffId, string imageString)
        {
            using (var db = Shared.DataContext)
            {
                var staffs = (from x in db.Staffs where x.StaffId == staffId select x).ToList<Staff>();
                if ((staffs == null) || !staffs.Any<Staff>())
                {
                    throw new KeyNotFoundException("Staff was not found, please check and try again");
                }
                staffs.First<Staff>().Photo = imageString;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Only GroupId changes. A null or non-positive GroupId is stored as null, which detaches
        /// the user from any group: 0 gives null and 4 gives 4.
        /// </summary>
        public void UpdateUserGroup(User model)
        {
            using (var db = Shared.DataContext)
            {
                var syncFunction = SyncFunctions.Update;
                var user = db.Users.First<User>(x => x.UserId == model.UserId);
                user.GroupId = (model.GroupId ?? 0) <= 0 ? null : model.GroupId;
                db.SubmitChanges();

                db.SetUniversalIds();

                var dbUser = db.UserViews.First<UserView>(x => x.UserId == model.UserId);
                Shared.SyncGenerator.Generate(dbUser, syncFunction);
            }
        }
    }
}
