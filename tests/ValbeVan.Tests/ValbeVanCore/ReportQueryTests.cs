/*
 * Checks the SQL text that Report builds for the RP summary and the pension wages by searching it
 * for the exact clauses the tests expect. It also reads three Report source files from the
 * solution folder and checks that every ROW_NUMBER() column's SQL type equals the type of the
 * entity property that ExecuteQuery<T> fills with it.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class ReportQueryTests
    {
        [Fact]
        public void RPSummaryByMonth_GroupsTheAccountsLedgerByMonthOfTheRange()
        {
            // Month grouping with GroupId -1: the date range is half-open, with {0} inclusive and
            // {1} exclusive, and the account is {2}.
            var sql = Report.GetRPSummaryQuery(new ListItem { Id = (int)RPSummaryKeys.Month, GroupId = -1 });

            Assert.Contains("FROM vw_Ledgers WHERE vw_Ledgers.AccountId = {2} AND vw_Ledgers.Date >= {0} AND vw_Ledgers.Date < {1} ", sql);
            Assert.Contains("GROUP BY DATEPART(YEAR, vw_Ledgers.Date), DATEPART(MONTH, vw_Ledgers.Date)", sql);
        }

        [Fact]
        public void RPSummaryByTransactorTag_JoinsTheTagsItemsAndFiltersOnTheTag()
        {
            // A GroupId of the Transactors tag type makes the query join TransactorTags and take
            // the tag id from placeholder {3}.
            var sql = Report.GetRPSummaryQuery(new ListItem { Id = 4, GroupId = (int)CustomTagType.Transactors });

            Assert.Contains("INNER JOIN TransactorTags ON vw_Ledgers.TransactorId = TransactorTags.TransactorId", sql);
            Assert.Contains("AND CustomTagItems.TagId = {3} GROUP BY CustomTagItems.Id", sql);
        }

        [Fact]
        public void PensionWages_AreThoseOfThePayrollWithTheEmployersShareAtItsRate()
        {
            var sql = Report.GetPensionWagesQuery();

            Assert.EndsWith("WHERE W.PayrollId = {0} ORDER BY S.FullName", sql);
            // The employer's share is the pensionable amount times the rate over 100, so 2000 at
            // rate 5 gives 100; ISNULL turns a wage with no pensionable amount into 0.
            Assert.Contains("ISNULL(B.PensionableAmount, 0) * {2} / 100 AS EmployerContribution", sql);
            Assert.Contains("SUM(CASE WHEN WP.PremiumId = {3} THEN I.Debit ELSE 0 END) AS Pension", sql);
        }

        [Fact]
        public void RowNumberIds_AreOfTheTypeOfTheMemberTheyFill()
        {
            // The account, transaction and stock reports number their rows with ROW_NUMBER() (a
            // bigint unless cast); ExecuteQuery<T> reads each into T's member of that name and throws
            // "Specified cast is not valid" when the types differ.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "ValbeVan.sln"))) dir = dir.Parent;
            var ids = 0;
            foreach (var file in new[] { "Report.Accounts.cs", "Report.Transactions.cs", "Report.Stocks.cs" })
                foreach (var method in Regex.Split(File.ReadAllText(Path.Combine(dir.FullName, "008_ValbeVan", "src", "Repository", file)), @"\n        public static "))
                    foreach (Match id in Regex.Matches(method, @"(CAST\()?ROW_NUMBER\(\) OVER \((?:[^()]|\([^()]*\))*\)(?: AS (\w+)\))? AS (\w+)"))
                    {
                        // throwOnError is true, so an entity name that does not resolve fails the
                        // test instead of yielding null.
                        var entity = typeof(Cart).Assembly.GetType("ValbeVan.Entities." + Regex.Match(method, @"ExecuteQuery<(\w+)>").Groups[1].Value, true);
                        // An uncast number is bigint, so it needs long; CAST(... AS INT) needs
                        // int; any other cast gives object, which no property type equals.
                        var sqlType = !id.Groups[1].Success ? typeof(long) : id.Groups[2].Value.ToUpper() == "INT" ? typeof(int) : typeof(object);
                        Assert.Equal(entity.GetProperty(id.Groups[3].Value).PropertyType, sqlType);
                        ids++;
                    }
            // The fixed count keeps the test from passing silently when a regex stops matching.
            Assert.Equal(12, ids);
        }
    }
}
