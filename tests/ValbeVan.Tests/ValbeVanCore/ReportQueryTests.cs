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
            var sql = Report.GetRPSummaryQuery(new ListItem { Id = (int)RPSummaryKeys.Month, GroupId = -1 });

            Assert.Contains("FROM vw_Ledgers WHERE vw_Ledgers.AccountId = {2} AND vw_Ledgers.Date >= {0} AND vw_Ledgers.Date < {1} ", sql);
            Assert.Contains("GROUP BY DATEPART(YEAR, vw_Ledgers.Date), DATEPART(MONTH, vw_Ledgers.Date)", sql);
        }

        [Fact]
        public void RPSummaryByTransactorTag_JoinsTheTagsItemsAndFiltersOnTheTag()
        {
            var sql = Report.GetRPSummaryQuery(new ListItem { Id = 4, GroupId = (int)CustomTagType.Transactors });

            Assert.Contains("INNER JOIN TransactorTags ON vw_Ledgers.TransactorId = TransactorTags.TransactorId", sql);
            Assert.Contains("AND CustomTagItems.TagId = {3} GROUP BY CustomTagItems.Id", sql);
        }

        [Fact]
        public void PensionWages_AreThoseOfThePayrollWithTheEmployersShareAtItsRate()
        {
            var sql = Report.GetPensionWagesQuery();

            Assert.EndsWith("WHERE W.PayrollId = {0} ORDER BY S.FullName", sql);
            Assert.Contains("ISNULL(B.PensionableAmount, 0) * {2} / 100 AS EmployerContribution", sql);
            Assert.Contains("SUM(CASE WHEN WP.PremiumId = {3} THEN I.Debit ELSE 0 END) AS Pension", sql);
        }
    }
}
