/*
 * Supplies report data and filter choices for the reporting screens. The ListItem methods that
 * read from the database put an 'All ...' entry with Id -1 ahead of the sorted rows. Other methods
 * run SQL text built from date ranges and optional filters against views such as vw_Infractions,
 * vw_StaffLogs, vw_Ledgers and vw_LabResults. GetMonthlySalesForChart keeps a ChartItems table of
 * stored monthly and department sales and fills gaps through GetSalesSummary. It then adds live
 * figures for the current month and for today before returning the rows.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        public static List<ListItem> GetTransactors()
        {

            var list = Shared.DataContext.TransactorViews
                .Select(x => new ListItem() { Description = x.FullName, Id = x.TransactorId, Key = x.Tags })
                .OrderBy(x => x.Description)
                .ToList();

            // The 'All Transactors' entry is inserted after sorting so it stays first; Key carries
            // the transactor's tags and is empty for this entry.
            list.Insert(0, new ListItem() { Id = -1, Description = "All Transactors", Key = "" });
            return list;
        }

        public static List<ListItem> GetPointOfSales()
        {
            var list =  Shared.DataContext.PointOfSales
                .Select(x => new ListItem() { Description = x.Description, Id = x.PointOfSaleId })
                .OrderBy(x => x.Description)
                .ToList();

            // Inserted after sorting so the 'All Point of Sales' entry stays first.
            list.Insert(0, new ListItem() { Id = -1, Description = "All Point of Sales" });
            return list;
        }

        public static List<InfractionView> GetInfractions(DateTime from, DateTime to, int staffId)
        {
            // The end bound appends 23:59, so the whole last day counts up to that minute; e.g.
            // from 1 Mar to 3 Mar covers 1 Mar 00:00 through 3 Mar 23:59.
            var sb = new StringBuilder(string.Format("SELECT * FROM vw_Infractions WHERE EnteredOn BETWEEN '{0:dd-MMM-yyy}' AND '{1:dd-MMM-yyy} 23:59' ",from,to));
            // A staffId of zero or less leaves the staff filter off, so entries for all staff are
            // returned.
            if(staffId>0)
            {
                sb.AppendLine(string.Format("AND StaffId = {0} ", staffId));
            }

            return Shared.DataContext.ExecuteQuery<InfractionView>(sb.ToString()).ToList();
        }

        public static List<StaffLogView> GetStaffLogs(DateTime from, DateTime to, int staffId)
        {
            // Uses the same date range and staff rule as GetInfractions, but against vw_StaffLogs.
            var sb = new StringBuilder("SELECT * FROM vw_StaffLogs WHERE EnteredOn " +
                string.Format("BETWEEN '{0:dd-MMM-yyy}' AND '{1:dd-MMM-yyy} 23:59' ", from, to));

            if (staffId > 0)
            {
                sb.AppendLine(string.Format("AND StaffId = {0} ", staffId));
            }

            return Shared.DataContext.ExecuteQuery<StaffLogView>(sb.ToString()).ToList();
        }

        /// <summary>
        /// Returns chart rows of three kinds. Invoice rows cover the twelve completed months plus
        /// the running current month, department rows hold month-to-date sales, and POS-typed rows
        /// are built from today's department sales. Stored rows from the last 365 days are read
        /// from ChartItems, and only missing months or out-of-date department figures are
        /// recomputed and saved.
        /// </summary>
        public static List <ChartItem> GetMonthlySalesForChart()
        {
            var now = Shared.Now;
            // endDt is midnight on the first of the current month, made by formatting the day as
            // 01 and parsing the text back; e.g. now 15 Mar 2024 gives 1 Mar 2024 00:00.
            var endDt = Convert.ToDateTime(now.ToString("01/MMM/yyy"));
            var end = endDt.AddSeconds(-1);
            var dataContext = Shared.DataContext;

            var items = dataContext.ExecuteQuery<ChartItem>($"SELECT * FROM ChartItems WHERE (Date BETWEEN GETDATE()-365 AND GETDATE()) ").ToList();
            // Fewer than twelve invoice rows triggers a check of each of the last twelve months,
            // and only absent months are computed.
            if (items.Count(x=>x.Type == ChartItemType.Invoice) < 12)
            {
                var newItems = new List<ChartItem>();
                for (int i = -11; i < 1; i++)
                {
                    // dt is the last second of a completed month. For now in March 2024, i = -11
                    // gives 31 Mar 2023 23:59:59 and i = 0 gives 29 Feb 2024 23:59:59, so the
                    // current month is never included here.
                    var dt = endDt.AddMonths(i).AddSeconds(-1);
                    
                    var mid = Convert.ToInt32(dt.ToString("yyyyMM"));
                    // mid, e.g. 202402 for February 2024, is matched against No of every stored
                    // row, whatever its type.
                    if (!items.Any(x => x.No == mid))
                    {
                        // Sums invoices from the first of that month to dt, grouped by month; only
                        // the first row is used, and its Id becomes No.
                        var result = GetSalesSummary(Convert.ToDateTime(dt.ToString("01-MMM-yyy")), dt, SalesSummaryKeys.Month, SalesTranx.Invoices).ToList();
                        if (result.Any())
                        {
                            var row = result.First();
                            newItems.Add(new ChartItem() { No = row.Id, Type = ChartItemType.Invoice, Cost = Shared.CleanUpForChart(row.TotalCost), Net = Shared.CleanUpForChart(row.Net), Profit  = Shared.CleanUpForChart(row.Profit), Description = dt.ToString("MMM"), Date = dt });
                        }
                        else
                        {
                            // Months without sales still get a zero row, so later calls find the
                            // month by its No.
                            newItems.Add(new ChartItem() { No = mid, Type = ChartItemType.Invoice, Cost = 0, Net = 0, Profit  = 0, Description = dt.ToString("MMM"), Date = dt });
                        }
                    }
                }

                // New month rows are saved before they are merged into the returned list.
                dataContext.ChartItems.InsertAllOnSubmit(newItems);
                dataContext.SubmitChanges();
                items.AddRange(newItems);
            }

            var today = now.Date; 
            var yesterday = today.AddSeconds(-1);
            // Department figures are refreshed only when no department row is dated yesterday or
            // later; yesterday is 23:59:59 of the previous day, the last moment of finished sales.
            if (!items.Any(x => x.Type == ChartItemType.Department && x.Date.Date >= yesterday.Date))
            {
                // The range runs from the first of the current month, so department figures are
                // month-to-date.
                var result = GetSalesSummary(Convert.ToDateTime(today.ToString("01-MMM-yyy")), yesterday, SalesSummaryKeys.Department, SalesTranx.Invoices).ToList();
                var newItems = new List<ChartItem>();
                // Existing department rows are zeroed first, so a department with no sales this
                // month shows zero instead of an older total.
                foreach (var dept in items.Where(x => x.Type == ChartItemType.Department))
                {
                    dept.Cost = 0;
                    dept.Net = 0;
                    dept.Profit = 0;
                    dept.Date = yesterday;
                }
                if (result.Any())
                {
                    foreach(var item in result)
                    {
                        // Departments already in the list are updated in place; departments seen
                        // for the first time become new rows.
                        if (items.Any(x => x.Type == ChartItemType.Department && x.No == item.Id))
                        {
                            items.First(x => x.Type == ChartItemType.Department && x.No == item.Id).Cost = Shared.CleanUpForChart(item.TotalCost);
                            items.First(x => x.Type == ChartItemType.Department && x.No == item.Id).Net = Shared.CleanUpForChart(item.Net);
                            items.First(x => x.Type == ChartItemType.Department && x.No == item.Id).Profit = Shared.CleanUpForChart(item.Profit);
                            items.First(x => x.Type == ChartItemType.Department && x.No == item.Id).Description = item.Description;
                            items.First(x => x.Type == ChartItemType.Department && x.No == item.Id).Date = yesterday;
                        }
                        else
                        {
                            newItems.Add(new ChartItem() { No = item.Id, Type = ChartItemType.Department, Cost = Shared.CleanUpForChart(item.TotalCost), Net = Shared.CleanUpForChart(item.Net), Profit  = Shared.CleanUpForChart(item.Profit), Description = item.Description, Date = yesterday });
                        }
                    }
                }
                else if (!items.Any(x => x.Type == ChartItemType.Department))
                {
                    // add all departments;
                    var depts = dataContext.Departments.ToList();
                    // With no sales and no stored departments, every department is seeded with
                    // zero figures so the chart still lists them.
                    newItems.AddRange(depts.Select(x => new ChartItem() { No = x.DepartmentId, Type = ChartItemType.Department, Cost = 0, Net = 0, Profit  = 0, Description = x.Description, Date = yesterday }));
                }

                if (newItems.Any())
                {
                    dataContext.ChartItems.InsertAllOnSubmit(newItems);
                }
                dataContext.SubmitChanges();
                items.AddRange(newItems);
            }

            // The current month's invoice row is only added to the returned list and never saved.
            // Its figures are the sum of the department rows at this point, that is month-to-date
            // up to yesterday, before today's sales are added below.
            items.Add(new ChartItem() { No = Convert.ToInt32(now.ToString("yyyyMM")), Type = ChartItemType.Invoice, Cost = items.Where(x => x.Type == ChartItemType.Department).Sum(x=>x.Cost), Net = items.Where(x => x.Type == ChartItemType.Department).Sum(x => x.Net), Profit = items.Where(x => x.Type == ChartItemType.Department).Sum(x => x.Profit), Description = now.ToString("MMM"), Date = now });
            // Today's sales run from midnight to now, grouped by department.
            var todaySales = GetSalesSummary(now.Date, now, SalesSummaryKeys.Department, SalesTranx.Invoices).ToList();
            foreach (var item in todaySales)
            {
                // Today's amounts are added on top of the month-to-date department rows; a
                // department without a row gets only the POS-typed entry below.
                if (items.Any(x => x.Type == ChartItemType.Department && x.No == item.Id))
                {
                    items.First(x => x.Type == ChartItemType.Department && x.No == item.Id).Cost += Shared.CleanUpForChart(item.TotalCost);
                    items.First(x => x.Type == ChartItemType.Department && x.No == item.Id).Net += Shared.CleanUpForChart(item.Net);
                    items.First(x => x.Type == ChartItemType.Department && x.No == item.Id).Profit += Shared.CleanUpForChart(item.Profit);
                    items.First(x => x.Type == ChartItemType.Department && x.No == item.Id).Description = item.Description;
                    items.First(x => x.Type == ChartItemType.Department && x.No == item.Id).Date = now;
                }
                // Each of today's department rows is also returned as a POS-typed item that holds
                // only today's figures.
                items.Add(new ChartItem() { No = item.Id, Type = ChartItemType.POS, Cost = Shared.CleanUpForChart(item.TotalCost), Net = Shared.CleanUpForChart(item.Net), Profit  = Shared.CleanUpForChart(item.Profit), Description = item.Description, Date = now});
            }

            return items;
        }

        public static List<ListItem> GetPaymentType()
        {
            // Ids 0 to 5 name payment kinds and -1 stands for all of them.
            return new List<ListItem>
            {
                new ListItem(){ Id = -1, Description = "All Payment Types" },
                new ListItem(){ Id = 0, Description = "Cash Payments" },
                new ListItem(){ Id = 1, Description = "Cheque Payments" },
                new ListItem(){ Id = 2, Description = "POS Payments" },
                new ListItem(){ Id = 3, Description = "Credit Payments" },
                new ListItem(){ Id = 4, Description = "Bank Payment" },
                new ListItem(){ Id = 5, Description = "Web Payments" },
            };
        }

        public static List<TransactorAccountSummary> GetReceivables(DateTime? from, DateTime? to)
        {
            // Receivables and payables differ only in the ledger account id passed on.
            return GetAccountSummary((int)Accounts.Receivables, from, to);
        }

        public static List<TransactorAccountSummary> GetPayables(DateTime? from, DateTime? to)
        {
            return GetAccountSummary((int)Accounts.Payables, from, to);
        }

        /// <summary>
        /// Groups one account's ledger entries per transactor. Balance is credits minus debits,
        /// Count is the number of entries, and StartDate and EndDate are the first and last entry
        /// dates. Either bound may be null to leave that side open.
        /// </summary>
        public static List<TransactorAccountSummary> GetAccountSummary(int accountId, DateTime? from, DateTime? to)
        {
            var sb = new StringBuilder("SELECT AccountId, Account, TransactorId, Transactor, SUM(Credit) AS TotalCredit, SUM(Debit) AS TotalDebit, SUM(Credit - Debit) AS Balance, COUNT(Id) AS Count, MIN(Date) AS StartDate, MAX(Date) AS EndDate " +
                $"FROM dbo.vw_Ledgers WHERE AccountId = {accountId} ");

            // Both bounds are strict, so entries dated exactly at from or at to are left out; e.g.
            // to = 31 Jan stops before 31 Jan 00:00.
            if (from.HasValue)
            {
                sb.Append($"AND Date > '{from:dd/MMM/yyy}' ");
            }

            if (to.HasValue)
            {
                sb.Append($"AND Date < '{to:dd/MMM/yyy}' ");
            }

            sb.Append($"GROUP BY TransactorId, Transactor, AccountId, Account ");
            sb.Append($"ORDER BY Transactor");
            return Shared.DataContext.ExecuteQuery<TransactorAccountSummary>(sb.ToString()).ToList();
        }

        public static List<LabResultView> GetTestResults(DateTime from, DateTime to)
        {
            // Covers from through 23:59 on the to day.
            return Shared.DataContext.ExecuteQuery<LabResultView>($"SELECT * FROM vw_LabResults WHERE (Date BETWEEN '{from:dd/MMM/yyy}' AND '{to:dd/MMM/yyy 23:59}')").ToList();
        }

        public static List<ListItem> GetOutletTransferStatus()
        {
            // Id -1 means all statuses, and 0 to 2 are the transfer states.
            return new List<ListItem>
            {
                new ListItem(){ Id = -1, Description = "All Status" },
                new ListItem(){ Id = 0, Description = "Pending" },
                new ListItem(){ Id = 1, Description = "Sent" },
                new ListItem(){ Id = 2, Description = "Downloaded" }
            };
        }

        public static List<LabResultItem> GetTestResultItems(int id)
        {
            // Returns the items of one lab result by ResultId; an id with no items gives an empty
            // list.
            return Shared.DataContext.LabResultItems.Where(x => x.ResultId == id).ToList();
        }

        public static List<ListItem> GetJournalTypes()
        {

            var list = Shared.DataContext.JournalTypes
                .Select(x => new ListItem() { Description = x.Description, Id = x.TypeId })
                .OrderBy(x => x.Description)
                .ToList();

            // Inserted after sorting so the 'All Journal Types' entry stays first.
            list.Insert(0, new ListItem() { Id = -1, Description = "All Journal Types"});
            return list;
        }

        public static List<ListItem> GetTransactionSummaryKeys()
        {
            // Sorting by Description makes the list order differ from Id order, so callers must
            // read Id rather than position.
            return new List<ListItem>()
            {
                new ListItem(){ Id = 0, Description = "Summarize by Transaction Types" },
                new ListItem(){ Id = 1, Description = "Summarize by Point of Sales" },
                new ListItem(){ Id = 2, Description = "Summarize by Transactors" }, 
                new ListItem(){ Id = 3, Description = "Summarize by Staff" }, 
            }.OrderBy(x => x.Description).ToList();
        }
    }
}
