/*
 * Holds pricing-manipulation results for a date range: a list of suspicious price changes, two
 * product counts and an average change frequency. The range comes from the base class, where
 * EndDate falls back to StartDate when no end date is given, so a single-day report needs only a
 * start date. RiskInsight takes only ProductsWithMultipleDailyChanges from this object when it
 * builds its prompt.
 */
namespace ValbeVan.Common.AIModels.Data
{
    using ValbeVan.Common.Abstractions;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class PricingManipulationSummaryData : AbstractBusinessInsightDataWhithDate<PricingManipulationSummaryData>
    {
        public PricingManipulationSummaryData(DateTime startDate, DateTime? endDate = null, DateTime? currentDate = null)
        : base(startDate, endDate, currentDate)
        {
        }

        /// <summary>
        /// Starts as an empty list rather than null, so it can be enumerated or counted before
        /// anything is added.
        /// </summary>
        public List<PriceManipulationItem> SuspiciousPriceChanges { get; set; } = [];

        /// <summary>
        /// Stays at zero until something assigns it; the constructor and Create leave it unset.
        /// </summary>
        public int ProductsWithTemporaryPriceChanges { get; set; }

        /// <summary>
        /// This is the only figure from this class that RiskInsight puts into its prompt, as the
        /// whole PricingManipulation section.
        /// </summary>
        public int ProductsWithMultipleDailyChanges { get; set; }

        public decimal AveragePriceChangeFrequency { get; set; }

        /// <summary>
        /// Factory method to create a new PricingManipulationSummaryData instance with empty data lists.
        /// </summary>
        public static PricingManipulationSummaryData Create(
        DateTime startDate, DateTime? endDate = null)
        => new(startDate, endDate, endDate);

        /// <summary>
        /// Describes one price change of a product with its before and after prices.
        /// PriceChangePercentage is a stored value and is not derived here from OldPrice and
        /// NewPrice.
        /// </summary>
        public class PriceManipulationItem
        {
            public string ProductName { get; set; }
            public decimal OldPrice { get; set; }
            public decimal NewPrice { get; set; }
            public DateTime ChangeDate { get; set; }
            public string ChangedBy { get; set; }
            public string ChangeReason { get; set; }
            public decimal PriceChangePercentage { get; set; }
        }

        /// <summary>
        /// Overrides the base loader and completes with this same instance, so the object the
        /// caller already holds is the one it gets back.
        /// </summary>
        public override async Task<PricingManipulationSummaryData> LoadFromDb(IDataContext db)
        {
            var sql = FormattableString.Invariant($@"
            DECLARE @StartDate DATETIME = '{this.StartDate:dd-MMM-yyy}';                 -- report start date
            DECLARE @EndDate   DATETIME = '{this.EndDate.AddDays(1):dd-MMM-yyy}';        -- exclusive upper bound

            WITH Ranked AS
            (
                SELECT 
                    CAST(Date AS date) AS ChangeDay, 
                    *, 
                    ROW_NUMBER() OVER (
                        PARTITION BY ProductId, CAST(Date AS DATE)
                        ORDER BY Date ASC
                    ) AS rn_first,

                    ROW_NUMBER() OVER (
                        PARTITION BY ProductId, CAST(Date AS DATE)
                        ORDER BY Date DESC
                    ) AS rn_last
                FROM vw_PriceLogs
                WHERE TypeId = 1 AND Date >= @StartDate AND Date < @EndDate
            )
            SELECT 
                ChangeDay,
                ProductId,
                ProductUId,
                Code,
                Product,
                CurrentPrice,
                COUNT(*) AS PriceChangeCount,
                MAX(CASE WHEN rn_first = 1 THEN OldPrice END) AS FirstPriceOfDay,
                MAX(CASE WHEN rn_last = 1 THEN NewPrice END) AS LastPriceOfDay,
                MIN(Date) AS MinDate,
                MAX(Date) AS MaxDate
            FROM Ranked
            GROUP BY ProductId, ProductUId, Code, Product, CurrentPrice, ChangeDay
            HAVING (COUNT(*) > 1)
            ORDER BY ChangeDay DESC
            ;
            ");

            return this;
        }
    }
}
