/*
 * Gathers loyalty figures for a date range: member counts, coupons issued and redeemed, and sales
 * made with no loyalty member linked. LoadFromDb formats the range into one SQL batch of three
 * single-row aggregates that are cross joined into one row. It stores that row in Data and returns
 * this instance. Summary then derives the share of sales made to unregistered customers.
 */
using Clear.Common;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Linq;
using ValbeVan.Common.Abstractions;
using ValbeVan.Common;

namespace ValbeVan.Common.AIModels.Data
{
    public class LoyaltySummaryData : AbstractBusinessInsightDataWhithDate<LoyaltySummaryData>
    {
        public LoyaltySummaryData(DateTime startDate, DateTime? endDate = null, DateTime? currentDate = null)
            : base(startDate, endDate, currentDate) { }

        /// <summary>
        /// Passes endDate as both the end date and the current date.
        /// </summary>
        public static LoyaltySummaryData Create(DateTime startDate, DateTime? endDate = null)
        {
            return new LoyaltySummaryData(startDate, endDate, endDate);
        }

        public Summary Data { get; set; }

        /// <summary>
        /// Both dates are written into the SQL as day-month-year text with invariant culture, so
        /// any time of day is dropped. The end bound is EndDate plus one day and is exclusive, so
        /// the whole end day is included. Active member count ignores the range, while new members,
        /// coupons and sales are counted only inside it. The averages use CASE without ELSE, so
        /// rows outside the range give NULL and are skipped; a range with no coupons yields NULL,
        /// which ISNULL turns into 0.
        /// </summary>
        public override async Task<LoyaltySummaryData> LoadFromDb(IDataContext db)
        {
            /* NOTES 

            Unregistered Customer Sales = Transactions where TransactorId = 0 (no loyalty member linked)

            */
            var sql = string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
            DECLARE @StartDate DATETIME = '{0:dd-MMM-yyy}';   -- report start date
            DECLARE @EndDate   DATETIME = '{1:dd-MMM-yyy}';  -- exclusive upper bound

            ;WITH
            -- Get Customers counts
            CustomerStats AS (
                SELECT
                    COUNT(1) AS ActiveLoyaltyMembersCount,
                    SUM(CASE WHEN CreatedOn >= @StartDate AND CreatedOn < @EndDate THEN 1 ELSE 0 END) AS NewMembersCount
                FROM Customers
                WHERE Active = 1
            ),

            -- Get Coupon stats
            CouponStats AS (
                SELECT
                    SUM(CASE WHEN EnteredOn >= @StartDate AND EnteredOn < @EndDate THEN 1 ELSE 0 END) AS CouponIssuedCount,
                    SUM(CASE WHEN EnteredOn >= @StartDate AND EnteredOn < @EndDate THEN Value ELSE 0 END) AS CouponIssuedTotalValue,
                    AVG(CASE WHEN EnteredOn >= @StartDate AND EnteredOn < @EndDate THEN Value END) AS CouponIssuedAverageValue,
                    SUM(CASE WHEN RedeemedOn >= @StartDate AND RedeemedOn < @EndDate THEN 1 ELSE 0 END) AS CouponRedeemedCount,
                    SUM(CASE WHEN RedeemedOn >= @StartDate AND RedeemedOn < @EndDate THEN Value ELSE 0 END) AS CouponRedeemedTotalValue,
                    AVG(CASE WHEN RedeemedOn >= @StartDate AND RedeemedOn < @EndDate THEN Value END) AS CouponRedeemedAverageValue
                FROM Coupons
            ),

            -- Get Transaction stats (from Journals + vw_Transactions)
            SalesStats AS (
                SELECT
                    SUM(CASE WHEN Date >= @StartDate AND Date < @EndDate AND TypeId = 1 THEN 1 ELSE 0 END) AS SalesTransactionCount,
                    SUM(CASE WHEN Date >= @StartDate AND Date < @EndDate AND TypeId = 1 THEN Amount ELSE 0 END) AS SalesTransactionTotalAmount,
                    SUM(CASE WHEN Date >= @StartDate AND Date < @EndDate AND TypeId = 1 AND TransactorId = 0 THEN 1 ELSE 0 END) AS CashCustomerSalesTransactionCount,
                    SUM(CASE WHEN Date >= @StartDate AND Date < @EndDate AND TypeId = 1 AND TransactorId = 0 THEN Amount ELSE 0 END) AS CashCustomerSalesTransactionTotalAmount
                FROM vw_Transactions
            )

            SELECT
                c.ActiveLoyaltyMembersCount,
                c.NewMembersCount,
                co.CouponIssuedCount,
                ISNULL(co.CouponIssuedTotalValue, 0) AS CouponIssuedTotalValue,
                ISNULL(co.CouponIssuedAverageValue, 0) AS CouponIssuedAverageValue,
                co.CouponRedeemedCount,
                ISNULL(co.CouponRedeemedTotalValue, 0) AS CouponRedeemedTotalValue,
                ISNULL(co.CouponRedeemedAverageValue, 0) AS CouponRedeemedAverageValue,
                s.SalesTransactionCount,
                ISNULL(s.SalesTransactionTotalAmount, 0) AS SalesTransactionTotalAmount,
                s.CashCustomerSalesTransactionCount AS UnregisteredCustomerSalesTransactionCount,
                ISNULL(s.CashCustomerSalesTransactionTotalAmount, 0) AS UnregisteredCustomerSalesTransactionTotalAmount
            FROM CustomerStats c
            CROSS JOIN CouponStats co
            CROSS JOIN SalesStats s;
            ", this.StartDate, this.EndDate.AddDays(1));

            // Each of the three CTEs aggregates to exactly one row, so the cross join always
            // yields one row for Summary.
            this.Data = await db.QueryFirstOfDefaultAsync<Summary>(sql);
            return this;
        }

        /// <summary>
        /// The query's column aliases match these property names; the unregistered figures are
        /// sales with TransactorId 0.
        /// </summary>
        public sealed class Summary
        {
            /// <summary>
            /// Counts every active customer, not only those created in the range.
            /// </summary>
            public int ActiveLoyaltyMembersCount { get; set; }
            public int NewMembersCount { get; set; }
            public int CouponIssuedCount { get; set; }
            public decimal CouponIssuedTotalValue { get; set; }
            public decimal CouponIssuedAverageValue { get; set; }
            public int CouponRedeemedCount { get; set; }
            public decimal CouponRedeemedTotalValue { get; set; }
            public decimal CouponRedeemedAverageValue { get; set; }

            public int SalesTransactionCount { get; set; }
            public decimal SalesTransactionTotalAmount { get; set; }

            public int UnregisteredCustomerSalesTransactionCount { get; set; }
            public decimal UnregisteredCustomerSalesTransactionTotalAmount { get; set; }

            /// <summary>
            /// Gives unregistered sales as a percent of sales transactions by count, not amount: 5
            /// of 20 sales gives 25. With no sales it returns 0 rather than dividing by zero.
            /// </summary>
            public decimal PercentageOfSalesToUnregisteredCustomers => SalesTransactionCount > 0 ? ((decimal)UnregisteredCustomerSalesTransactionCount / SalesTransactionCount) * 100 : 0;
        }
    }
}
