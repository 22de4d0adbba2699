/*
 * Builds the application's reports: staff attendance per day, invoice, customer, refund, patient,
 * consultation, product, stock-count, driving-job and bank-deposit lists, plus the data behind the
 * BI dashboard. Most methods read a database view in one of two ways. Some run a LINQ query on
 * Shared.DataContext. Others build SQL text from their filter arguments and run it through
 * ExecuteQuery or the generic repository. In the SQL-building methods a negative id means "no
 * filter", while zero or more adds an AND clause. Dates are formatted into the SQL as
 * day–month-name–year literals, and the end date is stretched to 23:59 or to the next day so that
 * the whole last day is included.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ValbeVan.Common.Desktop.Models;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        /// <summary>
        /// Returns one AttendanceModel per staff member per calendar day from LDate to UDate. A
        /// positive id selects that one staff record; otherwise every active, non-disengaged staff
        /// member with a GroupId above zero is included.
        /// </summary>
        public static List<AttendanceModel> GetStaffAttendanceReport(DateTime LDate, DateTime UDate, int id)
        {
            var db = Shared.DataContext;
            var result = new List<AttendanceModel>();
            foreach (var staff in (id > 0 ? db.PayrollStaffViews.Where(x => x.StaffId == id).ToList() : db.PayrollStaffViews.Where(x => x.Active && x.GroupId > 0 && !x.Disengaged).ToList()))
            {
                // The loop is a do-while, so each staff member gets at least one row, for LDate,
                // even when UDate comes before LDate.
                var currentDate = LDate.Date;
                var staffShifts = db.StaffShifts.Where(x => x.StaffId == staff.StaffId && x.Date >= LDate && x.Date <= UDate).ToList();
                // Logs are fetched up to one day past UDate so that the 17:00–11:00 window used
                // for the last day can reach into the following morning.
                var logs = db.AttendanceLogViews.Where(x => x.StaffId == staff.StaffId && x.Time >= LDate && x.Time <= UDate.AddDays(1)).ToList();
                do
                {
                    // These are the group's schedules for this weekday. Below, they are either
                    // matched by shift or ranked by how close they are to the actual clock-in.
                    var groupSchedules = db.AttendanceSchedules.Where(x => x.GroupId == staff.GroupId && x.WeedDayId == (int)currentDate.DayOfWeek).ToList();
                    List<AttendanceLogView> dayLogs;
                    // The calendar-day window is used when the date has no shift entry or its
                    // shift is anything other than DayOff. Only a DayOff entry switches to the
                    // evening-to-morning window.
                    if (!staffShifts.Any(x => x.Date.Date == currentDate.Date) || staffShifts.First(x => x.Date.Date == currentDate.Date).Shift != Shifts.DayOff)
                    {
                        dayLogs = logs.Where(x => x.Time.Date == currentDate.Date).ToList();
                    }
                    else
                    {
                        // On a night-shift date the logs are taken from 17:00 that evening to 11:00
                        // the next morning, so an overnight stint counts for the day it started
                        // on.
                        dayLogs = logs.Where(x => x.Time > currentDate.Date.AddHours(17) && x.Time < currentDate.Date.AddDays(1).AddHours(11)).ToList();
                    }

                    if (dayLogs.Any())
                    {
                        // Resume is the earliest log of the window and closing is the latest. With
                        // a single log the two are equal.
                        var resumeTime = dayLogs.OrderBy(x => x.Time).First().Time;
                        var closinTime = dayLogs.OrderBy(x => x.Time).Last().Time;
                        AttendanceSchedule theSchedule;
                        if (staffShifts.Any(x => x.Date.Date == currentDate.Date))
                        {
                            StaffShift theShift = staffShifts.First(o => o.Date.Date == currentDate.Date);
                            // A FullDay shift is given an in-memory schedule built from the shift
                            // itself rather than a row from the group's schedules.
                            if (theShift.Shift == Shifts.FullDay)
                            {
                                theSchedule = new AttendanceSchedule
                                {
                                    Shift = theShift.Shift,
                                    GroupId = staff.GroupId,
                                    WeedDayId = (int)currentDate.DayOfWeek
                                };
                            }
                            else
                            {
                                // Any other assigned shift must exist among the group's schedules
                                // for this weekday; First throws if none matches.
                                theSchedule = groupSchedules.First(x => x.Shift == theShift.Shift);
                            }
                        }
                        else
                        {
                            // With no assigned shift, each group schedule is first given the day's
                            // actual times. The one with the smallest TimeInDifference is then
                            // taken, and First throws if the group has no schedule for the
                            // weekday.
                            groupSchedules.ForEach(x => x.SetActualLogs(currentDate, resumeTime, closinTime));
                            theSchedule = groupSchedules.OrderBy(x => x.TimeInDifference).First();
                        }

                        result.Add(new AttendanceModel(currentDate, staff.FullName, staff.AttendanceGroup, theSchedule, resumeTime, closinTime));
                    }
                    else
                    {
                        // A day with no logs still produces a row, and it carries the assigned
                        // shift when there is one.
                        var attendance = new AttendanceModel(currentDate, staff.FullName, staff.AttendanceGroup);
                        if (staffShifts.Any(x => x.Date.Date == currentDate.Date))
                        {
                            attendance.Shift = staffShifts.First(o => o.Date.Date == currentDate.Date).Shift;
                        }

                        result.Add(attendance);
                    }

                    currentDate = currentDate.AddDays(1);
                }
                while (currentDate <= UDate);
            }

            return result;
        }

        /// <summary>
        /// The upper bound is the day after 'to', compared with '&lt;', so invoices entered at any
        /// time on 'to' are included.
        /// </summary>
        public static List<InvoiceView> GetProformaInvoices(DateTime from, DateTime to)
        {
            var repo = ValbeVan.Shared.GetGenericRepository();
            var res = repo.GetList<InvoiceView>("SELECT * FROM vw_Invoices " +
                                                $"WHERE (EnteredOn >= '{from:dd-MMM-yyy}') AND (EnteredOn < '{to.AddDays(1):dd-MMM-yyy}')");
            return res.ToList();
        }

        /// <summary>
        /// Ranks transactors whose net cash-account movement (Debit minus Credit) over the period
        /// reaches 'target'. They are ordered by the date on which they first reached it, and only
        /// the first 'count' are returned.
        /// </summary>
        public static List<CustomerRank> GetCustomerRanking(DateTime from, DateTime to, decimal target, int count)
        {
            var db = Shared.DataContext;
            var res = new List<CustomerRank>();
            // Only ledgers on the Cash account that belong to a journal with a transactor are
            // loaded. The end of the range is the start of the day after 'to'.
            List<Ledger> ledgers = db.Ledgers.Where(x => x.AccountId == (int)Accounts.Cash && x.Journal.TransactorId > 0 && x.Journal.EnteredOn >= from && x.Journal.EnteredOn < to.Date.AddDays(1)).ToList();
            if (ledgers.Any())
            {
                List<int> ids = ledgers.Select(x => x.Journal.TransactorId).Distinct().ToList();
                foreach (int id in ids)
                {
                    decimal acc = ledgers.Where(x => x.Journal.TransactorId == id).Sum(x => x.Debit - x.Credit);
                    // acc is the transactor's period total, and transactors below target are
                    // dropped.
                    if (acc >= target)
                    {
                        Transactor tx = ledgers.Where(x => x.Journal.TransactorId == id).Select(x => x.Journal.Transactor).First();
                        var rank = new CustomerRank
                        {
                            FullName = tx.FullName,
                            MobileNo = tx.MobileNo,
                            EmailAddress = tx.EmailAddress,
                            Journals = ledgers.Where(x => x.Journal.TransactorId == id).ToList()
                        };

                        rank.TotalAmount = rank.Journals.Sum(x => x.Debit - x.Credit);
                        rank.TransactionCount = rank.Journals.Count();
                        decimal l_total = 0;
                        // This walks the journals in date order with a running total and records
                        // the entry that first brings it to target. For example, with target 100
                        // and entries of 40 then 70, the running total goes 40 then 110, so Date
                        // is the second entry's date. Because the final running total equals acc,
                        // which is at least target, a date is always found.
                        foreach (Ledger journal in rank.Journals.OrderBy(x => x.Journal.EnteredOn))
                        {
                            l_total += journal.Debit - journal.Credit;
                            if (l_total >= target)
                            {
                                rank.Date = journal.Journal.EnteredOn;
                                break;
                            }
                        }

                        res.Add(rank);
                    }
                }
            }

            // Sorting by Date puts the customers who reached the target earliest first.
            return res.OrderBy(x => x.Date).Take(count).ToList();
        }

        /// <summary>
        /// Negative productId or staffId leaves that filter off, while zero or more adds an
        /// equality filter.
        /// </summary>
        public static List<RPTSupplyRefund> GetSupplyRefunds(DateTime from, DateTime to, int productId, int staffId)
        {
            string qry = string.Format("SELECT * FROM RPTSupplyRefunds WHERE (EnteredOn BETWEEN '{0:dd/MMM/yyy}' AND '{1:dd/MMM/yyy 23:59}') ",
                from, to);
            if (productId >= 0)
            {
                qry += string.Format("AND (ProductId = {0}) ", productId);
            }

            if (staffId >= 0)
            {
                qry += string.Format("AND (StaffId = {0}) ", staffId);
            }

            return Shared.DataContext.ExecuteQuery<RPTSupplyRefund>(qry).ToList();
        }

        /// <summary>
        /// An age bound of zero or less is ignored. The other ids add a filter only when they are
        /// zero or more. Sorting by name happens in memory after the query.
        /// </summary>
        public static List<PatientView> GetPatientList(int ageFrom, int ageTo, int genderId, int maritalId, int bloogGroupId, int genotypeId)
        {
            string qry = "SELECT * FROM vw_Patients WHERE PatientId > 0 ";
            if (ageFrom > 0)
            {
                // Age is compared against a quoted value, so the database converts the text for
                // the comparison.
                qry += string.Format("AND (Age >= '{0}') ", ageFrom);
            }

            if (ageTo > 0)
            {
                qry += string.Format("AND (Age <= '{0}') ", ageTo);
            }

            if (genderId >= 0)
            {
                qry += string.Format("AND (GenderId = {0}) ", genderId);
            }

            if (maritalId >= 0)
            {
                qry += string.Format("AND (MaritalId = {0}) ", maritalId);
            }

            if (bloogGroupId >= 0)
            {
                qry += string.Format("AND (BloodGroupId = {0}) ", bloogGroupId);
            }

            if (genotypeId >= 0)
            {
                qry += string.Format("AND (GenotypeId = {0}) ", genotypeId);
            }

            return Shared.DataContext.ExecuteQuery<PatientView>(qry).ToList().OrderBy(x => x.FullName).ToList();
        }

        /// <summary>
        /// The date range covers the whole of 'to' up to 23:59. Each id that is zero or more adds a
        /// filter, and statusId is matched against the IsClosed column.
        /// </summary>
        public static List<ConsultationView> GetMedicalAttendance(DateTime from, DateTime to, int typeId, int statusId, int genderId, int maritalId, int bloogGroupId, int genotypeId)
        {
            string qry = string.Format("SELECT * FROM vw_Consultations WHERE StartDate BETWEEN '{0:dd/MMM/yyy}' AND '{1:dd/MMM/yyy} 23:59' ", from, to);
            if (typeId >= 0)
            {
                qry += $"AND (TypeId = {typeId}) ";
            }

            if (statusId >= 0)
            {
                qry += $"AND (IsClosed = {statusId}) ";
            }

            if (genderId >= 0)
            {
                qry += $"AND (GenderId = {genderId}) ";
            }

            if (maritalId >= 0)
            {
                qry += $"AND (MaritalId = {maritalId}) ";
            }

            if (bloogGroupId >= 0)
            {
                qry += $"AND (BloodGroupId = {bloogGroupId}) ";
            }

            if (genotypeId >= 0)
            {
                qry += $"AND (GenotypeId = {genotypeId}) ";
            }

            qry += "ORDER BY StartDate ";
            return Shared.DataContext.ExecuteQuery<ConsultationView>(qry).ToList();
        }

        /// <summary>
        /// The SQL script is built with only the search text. The rows are then filtered again in
        /// memory, keeping those whose Tags contain the query regardless of case.
        /// </summary>
        public static List<ProductView> SearchProducts(string query)
        {
            var repo = Shared.GetGenericRepository();
            return repo.GetList<ProductView>(ValbeVan.Objects.SqlFactory.GetProductsScript(null, null, null, null, null, null, query)).Where(x => x.Tags.ToLower().Contains(query.ToLower())).ToList();
        }

        public static List<CustomTag> GetTags()
        {
            return Shared.DataContext.CustomTags.OrderBy(x => x.Description).ToList();
        }

        #region BI

        public static string GetBIDashboardJson()
        {
            return Shared.ObjectToString(GetBIDashboard());
        }

        /// <summary>
        /// All five parts share today's date and one data context, so every series is measured
        /// against the same day.
        /// </summary>
        public static ValbeVan.Common.Desktop.Models.Dashboard GetBIDashboard()
        {
            DateTime date = Shared.Now.Date;
            StoreDataContext db = Shared.DataContext;
            return new ValbeVan.Common.Desktop.Models.Dashboard(date, GetDailyTransactionCount(date, db), GetDailyExpenses(date, db),
                GetDailySales(date, db), GetMonthlySales(date, db), GetStockTotal(db));
        }

        private static List<TranxCount> GetDailyTransactionCount(DateTime date, StoreDataContext db)
        {
            // Range(-10, 11) yields d = -10 to 0, which builds one SELECT for each of the last
            // eleven days, today included, joined by UNION. Every row has a different Id, so UNION
            // does not merge any rows.
            return db.ExecuteQuery<TranxCount>(string.Join("\nUNION\n", Enumerable.Range(-10, 11)
                .Select(d => $"SELECT '{d}' AS Id, (SELECT COUNT(*) FROM vw_Transactions " +
                             $"WHERE CAST(EnteredOn AS DATE) = '{date.AddDays(d):dd/MMM/yyy}') AS Value"))).ToList();
        }

        private static List<SalesTotal> GetDailyExpenses(DateTime date, StoreDataContext db)
        {
            // IndexNo is 11 + d, giving 1 for ten days ago up to 11 for today. Only transactions
            // of type 6 are summed, and a day without any gives a null sum.
            return db.ExecuteQuery<SalesTotal>(string.Join("\nUNION\n", Enumerable.Range(-10, 11)
                .Select(d => $"SELECT {11 + d} AS IndexNo, '{d}' AS Id, (SELECT SUM(Amount) FROM vw_Transactions " +
                             $"WHERE CAST(EnteredOn AS DATE) = '{date.AddDays(d):dd/MMM/yyy}' AND TypeId = 6) AS NValue"))).ToList();
        }

        private static List<SalesTotal> GetDailySales(DateTime date, StoreDataContext db)
        {
            // Uses the same eleven-day layout as the expenses series, but sums Gross from the
            // sales view.
            return db.ExecuteQuery<SalesTotal>(string.Join("\nUNION\n", Enumerable.Range(-10, 11)
                .Select(d => $"SELECT {11 + d} AS IndexNo, '{d}' AS Id, (SELECT SUM(Gross) FROM vw_Sales " +
                             $"WHERE CAST(EnteredOn AS DATE) = '{date.AddDays(d):dd/MMM/yyy}') AS NValue"))).ToList();
        }

        /// <summary>
        /// Builds twelve rows, for d = -11 to 0. IndexNo is the month as yyMM, which sorts
        /// chronologically, and Id is the short month name. Each month runs from its first day to
        /// the last second before the next month. The end is found by moving to the first of the
        /// current month, adding d + 1 months and subtracting one second. For example, with d = -1
        /// on the 15th, this gives the first of last month to 23:59:59 on last month's final day.
        /// </summary>
        private static List<SalesTotal> GetMonthlySales(DateTime date, StoreDataContext db)
        {
            return db.ExecuteQuery<SalesTotal>(string.Join("\nUNION\n", Enumerable.Range(-11, 12)
                .Select(d => $"SELECT {date.AddMonths(d):yyMM} AS IndexNo, '{date.AddMonths(d):MMM}' AS Id, " +
                             $"(SELECT SUM(Gross) FROM vw_Sales WHERE EnteredOn BETWEEN '{date.AddMonths(d):01/MMM/yyy}'" +
                             $" AND '{date.AddDays(1 - date.Day).AddMonths(d + 1).AddSeconds(-1):dd/MMM/yyy HH:mm:ss}') AS NValue"))).ToList();
        }

        private static StockTotal GetStockTotal(StoreDataContext db)
        {
            // An aggregate query without GROUP BY always returns exactly one row, so First has a
            // row to read. The totals are valued at cost as Current and at selling price as
            // Projected.
            return db.ExecuteQuery<StockTotal>("SELECT COUNT(*) AS Count, " +
                                               "CAST(SUM(Quantity * Cost) AS money) AS [Current], " +
                                               "CAST(SUM(Quantity * Price) AS money) AS Projected " +
                                               "FROM vw_Stocks").First();
        }

        #endregion BI

        // Stock audit
        public static List<StockCountSessionView> GetStockCountSessions()
        {
            var repo = Shared.GetGenericRepository();
            return repo.GetList<StockCountSessionView>("SELECT * FROM vw_StockCountSessions");
        }

        /// <summary>
        /// When no session has the id, this throws NotImplementedException rather than returning
        /// null.
        /// </summary>
        public static StockCountSessionComboModel GetStockCountSession(int id)
        {
            var repo = Shared.GetGenericRepository();
            StockCountSessionView session = repo.Get<StockCountSessionView>($"SELECT TOP(1) * FROM vw_StockCountSessions WHERE Id = {id};");
            if (session != null)
            {
                // The session view is expanded into the combo model through the same repository
                // instance.
                return Shared.GetStockCountSessionCombo(session, repo);
            }

            throw new NotImplementedException("Stock count session nt found");
        }

        // Logistics
        public static List<DriveJobView> GetDriveJobsReport(DateTime from, DateTime to, int staffId)
        {
            // The date range covers the whole of 'to' up to 23:59. A staffId above zero restricts
            // the list to jobs driven by that staff member.
            var qry = new System.Text.StringBuilder($"SELECT * FROM vw_DriveJobs WHERE EnteredOn " +
                                                    $"BETWEEN '{from:dd-MMM-yyy}' AND '{to:dd-MMM-yyy} 23:59' ");
            if (staffId > 0)
            {
                qry.AppendLine($"AND DriverId = {staffId} ");
            }

            return Shared.DataContext.ExecuteQuery<DriveJobView>(qry.ToString()).ToList();
        }


        /// <summary>
        /// Totals distance, estimated and actual minutes, and odometer distance (OdoAfter minus
        /// OdoBefore) per driver over the date range.
        /// </summary>
        public static List<DriveJobSummaryItem> GetDriveJobSummaryReport(DateTime from, DateTime to)
        {
            return Shared.DataContext.ExecuteQuery<DriveJobSummaryItem>("SELECT DriverId, DriverUId, FullName, " +
                                                                        "SUM(Distance) AS TotalDistance, SUM(EstimatedMinutes) AS TotalEstimatedMinutes, " +
                                                                        "SUM(ActualMinutes) AS TotalActualMinutes, SUM(OdoAfter - OdoBefore) AS TotalOdometer " +
                                                                        "FROM dbo.vw_DriveJobs " +
                                                                        $"WHERE EnteredOn BETWEEN '{from:dd-MMM-yyy}' AND '{to:dd-MMM-yyy} 23:59' " +
                                                                        "GROUP BY DriverId, DriverUId, FullName ").ToList();
        }

        public static List<ValbeVan.Entities.ListItem> GetBankDepositStatus()
        {
            // These Ids match the statusId convention of GetBankDeposits: -1 adds no status
            // filter, while 0 and 1 filter on StatusId.
            return new List<ValbeVan.Entities.ListItem>
            {
                new ValbeVan.Entities.ListItem {Id = -1, Key = string.Empty, Description = "All Bank Deposits"},
                new ValbeVan.Entities.ListItem {Id = 0, Key = string.Empty, Description = "Available"},
                new ValbeVan.Entities.ListItem {Id = 1, Key = string.Empty, Description = "Used"}
            };
        }

        /// <summary>
        /// Gets list of  depossit between the dates specified for the given account
        /// </summary>
        public static List<BankDepositView> GetBankDeposits(DateTime from, DateTime to, int accountId, int statusId, string username, StockReportModes mode, decimal amount)
        {
            // Each filter argument adds an AND clause. accountId and statusId filter when they are
            // zero or more, and username filters when it is not empty.
            var qry = new System.Text.StringBuilder("SELECT * FROM vw_BankDeposits " +
                                                    $"WHERE (EnteredOn BETWEEN '{from:dd/MMM/yyy}' AND '{to:dd/MMM/yyy 23:59}') ");
            if (accountId >= 0)
            {
                qry.Append($"AND AccountId = {accountId} ");
            }

            if (statusId >= 0)
            {
                qry.Append($"AND StatusId = {statusId} ");
            }

            if (!string.IsNullOrEmpty(username))
            {
                // Single quotes in the username are doubled so that an apostrophe stays inside the
                // SQL string literal.
                qry.Append($"AND EnteredBy = '{username.Replace("'", "''")}' ");
            }

            // Only LessThan, EqualTo and GreaterThan compare against the amount. Any other mode
            // leaves Amount unfiltered.
            switch (mode)
            {
                case StockReportModes.LessThan:
                    qry.Append($"AND Amount < {amount} ");
                    break;
                case StockReportModes.EqualTo:
                    qry.Append($"AND Amount = {amount} ");
                    break;
                case StockReportModes.GreaterThan:
                    qry.Append($"AND Amount > {amount} ");
                    break;
            }

            return Shared.GetGenericRepository().GetList<BankDepositView>(qry.ToString()).ToList();
        }
    }
}
